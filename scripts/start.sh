#!/bin/bash
# Builds when needed and starts the program under Mono, inside xvfb-run when there is no display.
# Arguments are passed on to the program.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
exe=$root/bin/Release/net48/TallyConsole.exe
if [ ! -f "$exe" ] || [ -n "$(find "$root/src" "$root/stubs" "$root/TallyConsole.csproj" -newer "$exe" 2>/dev/null | head -1)" ]; then
  dotnet build -c Release -nologo -v q "$root/TallyConsole.csproj"
fi
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then exec mono "$exe" "$@"; else exec xvfb-run -a mono "$exe" "$@"; fi
