#!/bin/bash
# Builds the program and runs its tests under Xvfb.
set -e
cd "$(dirname "$0")"
bash setup.sh
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 &
    trap "kill $!" EXIT
    export DISPLAY=:97
    sleep 1
fi
cd tests/bin/Release/net48
mkdir -p home
HOME=$PWD/home MONO_IOMAP=all mono ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe SonicTagIntegrator.Tests.dll --noresult
