#!/usr/bin/env bash
# Runs a command with the serial adapter stand-in: socat makes a pty pair, ALTAROBUS_PORT names the
# end the program opens, ALTAROBUS_PEER the other end, and LD_PRELOAD loads libserialpty.so.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
make -s -C "$here" >/dev/null
dir=$(mktemp -d)
socat pty,raw,echo=0,link="$dir/ttyBus" pty,raw,echo=0,link="$dir/ttyPeer" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null; rm -rf "$dir"' EXIT
for _ in $(seq 50); do [ -e "$dir/ttyBus" ] && [ -e "$dir/ttyPeer" ] && break; sleep 0.1; done
export ALTAROBUS_PORT="$dir/ttyBus" ALTAROBUS_PEER="$dir/ttyPeer"
export LD_PRELOAD="$here/libserialpty.so${LD_PRELOAD:+:$LD_PRELOAD}"
"$@"
