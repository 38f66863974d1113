XBUILD = xbuild /nologo /verbosity:minimal

all:
	$(XBUILD) ePodpis.sln

test: all
	$(XBUILD) tests/ePodpis.Tests/ePodpis.Tests.csproj
	xvfb-run -a nunit-console -nologo -noshadow -noresult bin/ePodpis.Tests.dll

run: all
	mono bin/ePodpis.exe

.PHONY: all test run
