#!/usr/bin/env bash
# Builds and starts the example program.
#   example/run.sh demo           the demo communicator (example/demo.json)
#   example/run.sh bus            the bus communicator on the stand-ins: a pty pair as the serial port
#   example/run.sh SETTINGS.json  a settings file of your own
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
make -s -C "$here/../stubs/OblaZa-x86"
dotnet build "$here/Example.csproj" -v q -nologo >/dev/null
exe="$here/bin/Debug/net48/Example.exe"
case "${1:-demo}" in
    demo) mono "$exe" "$here/demo.json" ;;
    bus) "$here/../stubs/serial/with-pty.sh" bash -c 'settings=$(mktemp --suffix=.json)
        echo "{ \"com-port\": \"$ALTAROBUS_PORT\", \"demo\": false }" > "$settings"
        mono "$1" "$settings"; status=$?; rm -f "$settings"; exit $status' bash "$exe" ;;
    *) "$here/../stubs/serial/with-pty.sh" mono "$exe" "$1" ;;
esac
