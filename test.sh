#!/usr/bin/env bash
# Builds the bus stand-ins and all five parts, runs every test project, then runs the starts
# (the example programs) and checks what they print.
set -euo pipefail
cd "$(dirname "$0")"
make -s -C stubs/OblaZa-x86
dotnet build Altaro.sln
log=$(mktemp)
status=0
stubs/serial/with-pty.sh dotnet test Altaro.sln --no-build 2>&1 | tee "$log" || status=$?
grep -E '^(Passed|Failed)!' "$log" | sed -E 's/.*Failed: *([0-9]+), Passed: *([0-9]+).*/\1 \2/' > "$log.counts"

# A start passes when its output holds the pattern.
start_check() {
    local pattern="$1"; shift
    "$@" > "$log" 2>&1 || true
    if grep -q -- "$pattern" "$log"; then
        echo "start passed: $*"; echo "0 1" >> "$log.counts"
    else
        cat "$log"; echo "start FAILED: $* (no '$pattern')"; echo "1 0" >> "$log.counts"; status=1
    fi
}
echo '{ "com-port": "/dev/nonexistent/ttyBus", "demo": false }' > "$log.json"
start_check "Polled status of node 1: NODE_STATUS_IDLE, battery 97%, 1 files in memory" example/run.sh bus
start_check "Polled status of node 3: NODE_STATUS_IDLE, battery 100%" example/run.sh demo
start_check "AltaroBusProtocolInit on /dev/nonexistent/ttyBus failed: -1" example/run.sh "$log.json"
start_check "at version 1 (last version 1)" dotnet run --project example-standard -- "$(mktemp -d)"

# One closing line for all test projects and starts.
awk '{f+=$1; p+=$2} END {printf "%d passed, %d failed\n", p, f}' "$log.counts"
rm -f "$log" "$log.counts" "$log.json"
exit $status
