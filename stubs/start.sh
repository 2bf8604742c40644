#!/usr/bin/env bash
# Starts the update site stand-in (stubs/update_server.py) on 127.0.0.1, points [Internet] proxyname in the
# program.ini beside the program at it, and runs the program under Mono, through xvfb-run where there is no display.
#   bash stubs/start.sh [PROGRAM.exe [ARGUMENTS...]]    (default: the Live Update window, LiveUpdateEXE.exe)
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
program=${1:-$root/003_LiveUpdateCOM/src/LiveUpdateEXE/bin/Debug/net48/LiveUpdateEXE.exe}
shift || true
port=${UPDATE_SITE_PORT:-8123}
sed -i '/^proxyname=/d; s|^\[Internet\]|&\nproxyname=http://127.0.0.1:'"$port"'|' "$(dirname "$program")/program.ini"
python3 "$root/stubs/update_server.py" "$port" &
trap "kill $!" EXIT
sleep 1
if [ -n "$DISPLAY" ]; then mono "$program" "$@"; else xvfb-run -a mono "$program" "$@"; fi
