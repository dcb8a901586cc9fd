#!/usr/bin/env bash
# Starts the stand-in backend with a data file and the app on the launcher against it (see README).
#   bash stubs/Launcher/start.sh [DATA.json] [PORT] [launcher options: --fresh, --device DIR]
# The stand-in's request log goes to $TMPDIR/tellara-backend.log; the launcher reads commands from stdin.
set -e
cd "$(dirname "$0")/../.."
data=${1:-stubs/Backend/sample.json}
port=${2:-5071}
shift $(( $# < 2 ? $# : 2 ))
log="${TMPDIR:-/tmp}/tellara-backend.log"
dotnet build stubs/Backend -nologo -v q >/dev/null
dotnet build stubs/Launcher -nologo -v q >/dev/null
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll "$data" "$port" </dev/null >"$log" 2>&1 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
echo "stand-in backend on 127.0.0.1:$port with $data; its requests: $log"
TELLARA_HOST=127.0.0.1:$port TELLARA_CLOUD_HOST=127.0.0.1:$port TELLARA_SCHEME=http dotnet stubs/Launcher/bin/Debug/net10.0/Launcher.dll "$@"
