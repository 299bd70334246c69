#!/bin/bash
# Installs what this machine lacks from Debian's packages and builds the program and its tests.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v Xvfb >/dev/null || ! command -v gcc >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel libmono-system-windows-forms4.0-cil xvfb gcc postgresql
fi
dotnet build -c Release tests/Tests.csproj
# The code's two spellings of the data folder, "\GarvaRio, Inc" and "C:\GarvaRio, Inc.", are one
# folder on Windows; under MONO_IOMAP=all these links make them one folder here.
ln -sfn "/GarvaRio, Inc" "/GarvaRio, Inc."
for dir in bin/Release/net48 tests/bin/Release/net48; do ln -sfn / "$dir/C:"; done
