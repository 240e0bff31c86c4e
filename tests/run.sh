#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono on a 480x800 virtual screen.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q rbBible.Tests.csproj
out=bin/Debug/net48
xvfb-run -a -s "-screen 0 480x800x24" mono "$(cat $out/runner.path)" $out/rbBible.Tests.dll -noshadow -parallel none
