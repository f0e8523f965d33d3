#!/usr/bin/env bash
# Starts RalraRio here, after the README's build: the stand-in servers of stubs/servers.py on
# 127.0.0.1 (stopped when the program ends), an example FTDI_DEVICES unless one is set, and the
# built RalraRio.exe, whose config is stubs/RalraRio.exe.config, on the display (Xvfb without one).
cd "$(dirname "$0")/.."
python3 stubs/servers.py &
server=$!
trap "kill $server" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; do sleep 0.2; done
export FTDI_DEVICES="${FTDI_DEVICES-FT1A2B3C=COM3;FT4D5E6F=COM4}"
if [ -n "$DISPLAY" ]; then
    mono bin/Debug/net48/RalraRio.exe
else
    xvfb-run -a mono bin/Debug/net48/RalraRio.exe
fi
