# Builds App Hider for net48 with the dotnet SDK and runs it under Mono; libUser32.so stands in
# for Windows' user32 (see README.md).
OUT = AppHider/bin/Debug/net48
STUB = $(CURDIR)/stubs

.PHONY: build test run

stubs/libUser32.so: stubs/user32.c
	gcc -shared -fPIC -O2 -o $@ $< -lX11 -lpthread

build: stubs/libUser32.so
	dotnet build AppHider/AppHider.csproj

test: stubs/libUser32.so
	LD_LIBRARY_PATH=$(STUB) xvfb-run -a dotnet test tests

run: build
	cd $(OUT) && LD_LIBRARY_PATH=$(STUB) mono "App Hider.exe"
