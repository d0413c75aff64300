#!/bin/sh
# Starts the game-server stand-in in the background, then the host. The server keeps running after
# the host quits, so the player's record survives a restart of the host (a second server finds the
# port taken and exits). Logs: host/run/build.log, server.log, game.log (the game's Debug log).
cd "$(dirname "$0")/.." || exit 1
mkdir -p host/run
{ dotnet build stubs/GameServer && dotnet build host; } > host/run/build.log 2>&1 || { cat host/run/build.log; exit 1; }
nohup dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >> host/run/server.log 2>&1 &
sleep 1
exec dotnet host/bin/Debug/net10.0/host.dll 2>> host/run/game.log
