#!/usr/bin/env bash
# Starts the game: builds, starts the server stand-in on 127.0.0.1 in the background (its log in
# <saves>/server.log, its players and wallets in <saves>/server.json), runs the host with this
# script's standard input, and stops the server at exit.
# Usage: ./play.sh [saves folder, default ./saves] [< actions.txt]
set -euo pipefail
cd "$(dirname "$0")"
SAVES="${1:-saves}"
PORT=5080
if ! build=$(dotnet build Game.slnx -v q -nologo 2>&1); then
  echo "$build" >&2
  exit 1
fi
mkdir -p "$SAVES"
dotnet stubs/SpitfireServer/bin/Debug/net10.0/SpitfireServer.dll --port "$PORT" --state "$SAVES/server.json" > "$SAVES/server.log" 2>&1 &
SERVER=$!
trap 'kill "$SERVER" 2>/dev/null || true' EXIT
for _ in $(seq 50); do
  grep -q listening "$SAVES/server.log" 2>/dev/null && break
  sleep 0.1
done
dotnet host/bin/Debug/net10.0/Host.dll "$SAVES"
