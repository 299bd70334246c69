#!/bin/bash
# Builds the program and runs its tests under Xvfb, with the receiver stand-in on COM6.
set -e
cd "$(dirname "$0")"
bash setup.sh
trap 'kill $(jobs -p) 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 &
    export DISPLAY=:97
fi
cd tests/bin/Release/net48
mkdir -p home
: > receiver.txt
python3 ../../../../stubs/pinger.py COM6 receiver.txt &
sleep 1
HOME=$PWD/home LD_PRELOAD=$PWD/../../../../bin/ptyioctl.so MONO_IOMAP=all \
    mono ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe SonicTagIntegrator.Tests.dll --noresult
