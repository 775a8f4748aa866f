#!/usr/bin/env bash
# Builds the client, the server stand-in and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/LorroZa.Tests/LorroZa.Tests.csproj -nologo -v q
# Native stand-ins, beside the program and the tests: the Expedition exchange (stubs/Expedition) and the
# interpolation library (stubs/InterpolationDll) under both names its imports use.
for out in src/bin/Debug/net48 tests/LorroZa.Tests/bin/Debug/net48; do
  gcc -shared -fPIC -o "$out/libkernel32shim.so" stubs/Expedition/kernel32.c -ldl
  gcc -shared -fPIC -o "$out/ExpDLL.so" stubs/Expedition/ExpDLL.c
  g++ -shared -fPIC -O2 -o "$out/libInterpolationDll.so" stubs/InterpolationDll/InterpolationDll.cpp
  cp "$out/libInterpolationDll.so" "$out/libInterpolationDllx64.so"
done
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" tests/LorroZa.Tests/bin/Debug/net48/LorroZa.Tests.dll -noshadow -parallel none | tee /tmp/lorroza-tests.txt
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/echo "$((\1-\2-\3-\4)) passed, $((\2+\3)) failed"/p' /tmp/lorroza-tests.txt | sh
