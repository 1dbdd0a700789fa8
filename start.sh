#!/usr/bin/env bash
# Starts the game outside the engine: builds the stand-in game server (stubs/GameServer) and the
# player (player/), starts the server on a free port of 127.0.0.1, runs the player with
# GAME_SERVER_URL pointing NetworkComm at that server and ASSETBUNDLE_URL and IMAGERESOURCE_URL at
# the bundles and images it serves, and ends the server when the player ends. The server keeps no
# player from one run to the next, so the player's PlayerPrefs are a fresh folder's unless
# UNITY_STANDIN_DATA names one.
# Arguments go to the player, e.g.: ./start.sh --seconds 30
set -euo pipefail
cd "$(dirname "$0")"

# A build's output is shown only when it fails.
build() { local out; out=$(dotnet build "$1" -nologo -v:q 2>&1) || { echo "$out"; exit 1; }; }
build stubs/GameServer/GameServer.csproj
build player/Player.csproj

port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
if [ -z "${UNITY_STANDIN_DATA:-}" ]; then
    UNITY_STANDIN_DATA=$(mktemp -d)
    fresh=$UNITY_STANDIN_DATA
    export UNITY_STANDIN_DATA
fi
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" &
server=$!
trap 'kill "$server" 2>/dev/null || true; rm -rf "${fresh:-}"' EXIT

# The player starts once the server takes connections.
for _ in $(seq 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.1
done

GAME_SERVER_URL="http://127.0.0.1:$port/m3/" ASSETBUNDLE_URL="http://127.0.0.1:$port/bundles/" \
    IMAGERESOURCE_URL="http://127.0.0.1:$port/images/" dotnet player/bin/Debug/net10.0/Player.dll "$@"
