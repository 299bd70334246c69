#!/bin/bash
# Installs what this machine lacks from Debian's packages and builds the program and its tests.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v Xvfb >/dev/null || ! command -v gcc >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel libmono-system-windows-forms4.0-cil xvfb gcc postgresql
fi
dotnet build -c Release tests/Tests.csproj
# The PostgreSQL database behind the SqlClient stand-in (stubs/SqlClient.cs), made when missing.
for cluster in $(pg_lsclusters -h | awk '{print $1 "/" $2}'); do pg_ctlcluster "${cluster%/*}" "${cluster#*/}" start 2>/dev/null || true; done
until pg_isready -q; do sleep 0.5; done
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = '$(whoami)'\"" | grep -q 1 || su postgres -c "createuser -s $(whoami)"
psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'SonicTagData65k'" | grep -q 1 || createdb SonicTagData65k
PGOPTIONS=--client-min-messages=warning psql -q -d SonicTagData65k -f src/SonicTagData65k.sql
# Lets Mono open the receiver stand-in's pty as a serial port (stubs/ptyioctl.c).
gcc -shared -fPIC -o bin/ptyioctl.so stubs/ptyioctl.c -ldl
# Under MONO_IOMAP=all the data folder "C:\GarvaRio, Inc.\Sonic\Data" is "C:/GarvaRio, Inc./Sonic/Data"
# in the working folder; a "C:" link there makes it "/GarvaRio, Inc./Sonic/Data".
for dir in bin/Release/net48 tests/bin/Release/net48; do ln -sfn / "$dir/C:"; done
