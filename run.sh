#!/usr/bin/env bash
# Starts the game server stand-in in the background (its log in a temporary file) and the game in
# front; the game reads the player's commands from this terminal (README, "Playing the game").
# The server is seeded with the other players of stubs/GameServer/accounts.json. Options go to the server,
# e.g. `./run.sh --version 7` for a server of another version.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q stubs/GameServer/GameServer.csproj >/dev/null
dotnet build -nologo -v q host/host.csproj >/dev/null
log=$(mktemp -t bb-server.XXXXXX)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 5055 --no-stdin --accounts stubs/GameServer/accounts.json "$@" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do grep -q listening "$log" && break; sleep 0.1; done
echo "server stand-in: $(head -1 "$log")  (log: $log)"
dotnet host/bin/Debug/net10.0/host.dll
