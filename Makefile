XBUILD = xbuild /nologo /verbosity:minimal
# Mono's X input method crashes on typed keys under Xvfb in the C.UTF-8 locale.
export MONO_WINFORMS_XIM_STYLE = disabled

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
