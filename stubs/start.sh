#!/usr/bin/env bash
# Starts the program: the API stand-in on this machine, then the launcher, which starts the app
# through MainActivity and prints the page it shows. Arguments go to the launcher
# (e.g. --login alice alice123). Settings: LANRINIA_DATA (the server's data file),
# LANRINIA_PORT (default 5080), XDG_DATA_HOME (the app's data folder).
set -euo pipefail
cd "$(dirname "$0")/.."
port="${LANRINIA_PORT:-5080}"
dotnet build stubs/Launcher -v q -nologo >/dev/null
dotnet build stubs/Server -v q -nologo >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/LanriNia.Server.dll --urls "http://127.0.0.1:$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
    curl -s -o /dev/null "http://127.0.0.1:$port/" && break
    sleep 0.2
done
LANRINIA_BASE_URL="http://127.0.0.1:$port" dotnet stubs/Launcher/bin/Debug/net10.0/LanriNia.Launcher.dll "$@"
