# One command builds everything (stand-ins included) and runs all tests under Xvfb: make test
.PHONY: build test stubs clean

stubs:
	$(MAKE) -C stubs

build: stubs
	dotnet build tests/Tests.csproj

test: build
	LD_PRELOAD=$(CURDIR)/stubs/build/libptyserial.so MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" dotnet test tests/Tests.csproj --no-build

clean:
	$(MAKE) -C stubs clean
