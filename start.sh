#!/bin/bash
# Builds and starts the program; without a display it starts Xvfb on :99.
set -e
cd "$(dirname "$0")"
bash setup.sh >/dev/null
if [ -z "$DISPLAY" ]; then
    Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 &
    trap "kill $!" EXIT
    export DISPLAY=:99
    sleep 1
fi
cd bin/Release/net48
MONO_IOMAP=all mono SonicTagIntegrator.exe
