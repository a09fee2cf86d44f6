#!/usr/bin/env bash
# Runs the example: bash example/run.sh USER PASSWORD WORD
# The web stand-in answers for the dictionary sites and front pages, reached as an HTTP proxy.
set -e
cd "$(dirname "$0")/.."
PORT=8765
dotnet build stubs/WebServer/WebServer.csproj -v q -nologo
dotnet build example/Example.csproj -v q -nologo
mono stubs/WebServer/bin/Debug/net48/WebServer.exe $PORT > /dev/null &
SERVER=$!
trap 'kill $SERVER' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break; sleep 0.2; done
http_proxy=http://127.0.0.1:$PORT xvfb-run -a mono example/bin/Debug/net48/Example.exe "$@"
