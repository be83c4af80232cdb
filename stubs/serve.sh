#!/usr/bin/env bash
# Stand-in for the file server: zips stubs/SaveFromServer.xml as
# Files/PILOT/OBMENO-PILOT/Version-Control/SaveFromServer.zip in a temporary
# folder and serves that folder on 127.0.0.1. Usage: stubs/serve.sh PORT
set -euo pipefail
port=${1:?usage: stubs/serve.sh PORT}
root=$(mktemp -d)
dir=$root/Files/PILOT/OBMENO-PILOT/Version-Control
mkdir -p "$dir"
python3 -m zipfile -c "$dir/SaveFromServer.zip" "$(dirname "$0")/SaveFromServer.xml"
exec python3 -m http.server --bind 127.0.0.1 --directory "$root" "$port"
