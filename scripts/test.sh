#!/bin/bash
# Installs what is missing (Mono, Xvfb), restores, builds the program and its tests, and runs the
# tests with xunit.console under Mono. Exits non-zero when the build or a test fails.
set -e
cd "$(dirname "$0")/.."
need=
command -v mono >/dev/null || need="$need mono-complete"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
# The FTP/SFTP stand-in (stubs/TsiFileStandIn) the backup test starts runs on Debian's Python.
/usr/bin/python3 -c 'import pyftpdlib, asyncssh' 2>/dev/null || need="$need python3-pyftpdlib python3-asyncssh"
if [ -n "$need" ]; then
  sudo=; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -qq && DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq $need >/dev/null
fi
dotnet build -c Release -nologo -v q -clp:NoSummary TallyConsole.csproj
dotnet build -c Release -nologo -v q -clp:NoSummary tests/TallyConsole.Tests/TallyConsole.Tests.csproj
dotnet build -c Release -nologo -v q -clp:NoSummary stubs/TsiStandIn/TsiStandIn.csproj
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
run() { if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi; }
# The main window reads its command line at start and takes a file name with an extension for a
# session to open, so the test assembly is handed to the runner under a name without one.
cd tests/TallyConsole.Tests/bin/Release/net48
cp TallyConsole.Tests.dll TallyConsoleTests
run mono "$runner" TallyConsoleTests -noshadow "$@"
