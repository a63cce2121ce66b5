#!/usr/bin/env bash
# Builds the bus stand-ins and all five parts, then runs every test project.
set -euo pipefail
cd "$(dirname "$0")"
make -s -C stubs/OblaZa-x86
dotnet build Altaro.sln
log=$(mktemp)
status=0
stubs/serial/with-pty.sh dotnet test Altaro.sln --no-build 2>&1 | tee "$log" || status=$?
# One closing line for all test projects.
grep -E '^(Passed|Failed)!' "$log" | sed -E 's/.*Failed: *([0-9]+), Passed: *([0-9]+).*/\1 \2/' |
    awk '{f+=$1; p+=$2} END {printf "%d passed, %d failed\n", p, f}'
rm -f "$log"
exit $status
