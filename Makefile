XBUILD = xbuild /nologo /verbosity:minimal

all: bin/libxWrapper.so
	$(XBUILD) ePodpis.sln

bin/libxWrapper.so: stubs/xWrapper/xWrapper.c
	mkdir -p bin
	gcc -shared -fPIC -O2 -Wall -Wno-deprecated-declarations -o $@ $< -lcrypto

test: all
	$(XBUILD) tests/ePodpis.Tests/ePodpis.Tests.csproj
	xvfb-run -a nunit-console -nologo -noshadow -noresult bin/ePodpis.Tests.dll

run: all
	mono bin/ePodpis.exe

.PHONY: all test run
