# Builds every part with the .NET SDK and runs it under Mono; the commands find the user32
# stand-in through LD_LIBRARY_PATH, and MONO_IOMAP lets the code's backslash paths work.
export MONO_IOMAP := all
export LD_LIBRARY_PATH := $(CURDIR)/stubs/user32:$(LD_LIBRARY_PATH)
PACKAGES := $(or $(NUGET_PACKAGES),$(HOME)/.nuget/packages)

build: stubs/user32/libuser32.so
	dotnet build tests/Tests.csproj
	dotnet build examples/Host/Host.csproj
	dotnet build examples/DragButton/DragButton.csproj

stubs/user32/libuser32.so: stubs/user32/user32.c
	gcc -shared -fPIC -o $@ $<

test: build
	cd tests/bin/Debug/net48 && xvfb-run -a mono $(PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe Tests.dll -noshadow

run: build
	cd examples/Host/bin/Debug/net48 && mono Host.exe

drag: build
	cd examples/DragButton/bin/Debug/net48 && mono DragButton.exe

.PHONY: build test run drag
