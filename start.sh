#!/usr/bin/env bash
# Starts the game server stand-in, then the player stand-in (the game from its boot scene into Home).
# Settings: GAME_SERVER_PORT (8085), GAME_SERVER_STORE (server's players), UNITY_PERSISTENT_DATA_PATH (the device).
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER_PORT=${GAME_SERVER_PORT:-8085}
export UNITY_PERSISTENT_DATA_PATH=${UNITY_PERSISTENT_DATA_PATH:-$HOME/.citygirl}
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q
dotnet build stubs/Player/Player.csproj -nologo -v q
dotnet run --no-build --project stubs/GameServer -- --port "$GAME_SERVER_PORT" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 2
dotnet run --no-build --project stubs/Player -- --persistent "$UNITY_PERSISTENT_DATA_PATH"
