#!/bin/bash
# Starts the stand-in TSI unit (see Program.cs), building it first when needed; the arguments
# go to it. It runs in the foreground and reads commands from standard input, for example:
#   stubs/TsiStandIn/start.sh --log /tmp/tsi-standin.log < /dev/null &
set -e
here=$(cd "$(dirname "$0")" && pwd)
dll=$here/bin/Release/net10.0/TsiStandIn.dll
if [ ! -f "$dll" ] || [ -n "$(find "$here"/*.cs "$here"/*.csproj "$here/../../src/Communication/UDPProtocol.cs" "$here/../../src/CRC16.cs" -newer "$dll" | head -1)" ]; then
  dotnet build -c Release -nologo -v q "$here/TsiStandIn.csproj" >&2
fi
exec dotnet "$dll" "$@"
