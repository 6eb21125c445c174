#!/bin/bash
# Builds the program, serves the zp365 stand-in website on this machine, puts its
# WebsiteConfig.xml beside the exe and starts the program under Mono (under Xvfb when there is
# no display).
set -e
cd "$(dirname "$0")"
dotnet build src/WebInfoExtracter.csproj -nologo -v q
OUT=src/bin/Debug/net48
cp stubs/zp365/WebsiteConfig.xml "$OUT/"
python3 -m http.server 8365 --bind 127.0.0.1 --directory stubs/zp365 > /dev/null 2>&1 &
SITE=$!
trap 'kill $SITE' EXIT
cd "$OUT"
if [ -n "$DISPLAY" ]; then
    mono WebInfoExtracter.exe
else
    xvfb-run -a mono WebInfoExtracter.exe
fi
