#!/bin/bash
# Builds and starts the program with the receiver stand-in on COM6; without a display it starts
# Xvfb on :99. The tags in range are the lines "CODE PERIOD" of bin/Release/net48/receiver.txt.
set -e
cd "$(dirname "$0")"
bash setup.sh >/dev/null
trap 'kill $(jobs -p) 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
    Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 &
    export DISPLAY=:99
fi
cd bin/Release/net48
touch receiver.txt
python3 ../../../stubs/pinger.py COM6 receiver.txt &
sleep 1
LD_PRELOAD=$PWD/../../ptyioctl.so MONO_IOMAP=all mono SonicTagIntegrator.exe
