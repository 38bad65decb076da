#!/bin/bash
# Starts the stand-in for the file services of a TSI unit (standin.py beside this script):
#   FTP  on ADDRESS:21, anonymous with write; its root is DIR/ftp, so the console's backups land
#        in DIR/ftp/TSIBCKUP (give that folder to the TSI stand-in's --backup-dir);
#   SSH/SFTP on ADDRESS:22, any user and password; DIR/tc2 is served as /home/TSICFG/TC2/ (put
#        the .tc2 files and TSIROOT.TXT there); the host key is kept in DIR/state.
# Usage: start.sh [--address IP (127.0.0.1)] [--dir DIR (/tmp/tsi-files)] [--log FILE]
#                 [--ftp-port N (21)] [--ssh-port N (22); 0 leaves that server out]
# It runs in the foreground, for example:  stubs/TsiFileStandIn/start.sh --log /tmp/tsi-files.log &
# It installs Debian's python3-pyftpdlib and python3-asyncssh when they are missing (as root).
# Ports below 1024 need root, unless net.ipv4.ip_unprivileged_port_start allows them.
set -e
here=$(cd "$(dirname "$0")" && pwd)
py=/usr/bin/python3
args=("$@")
dir=/tmp/tsi-files ftp=21 ssh=22
while [ $# -gt 0 ]; do
  case "$1" in
    --dir) dir=$2 ;; --ftp-port) ftp=$2 ;; --ssh-port) ssh=$2 ;;
  esac
  shift
done
if ! $py -c 'import pyftpdlib, asyncssh' 2>/dev/null; then
  if [ "$(id -u)" != 0 ]; then
    echo "start.sh: needs Debian's python3-pyftpdlib and python3-asyncssh; run as root once to install them" >&2
    exit 1
  fi
  (apt-get install -y python3-pyftpdlib python3-asyncssh || { apt-get update && apt-get install -y python3-pyftpdlib python3-asyncssh; }) >&2
fi
low=$(cat /proc/sys/net/ipv4/ip_unprivileged_port_start 2>/dev/null || echo 1024)
for p in $ftp $ssh; do
  if [ "$(id -u)" != 0 ] && [ "$p" != 0 ] && [ "$p" -lt "$low" ]; then
    echo "start.sh: port $p needs root (or give --ftp-port/--ssh-port of $low or more)" >&2
    exit 1
  fi
done
exec $py -W ignore "$here/standin.py" --dir "$dir" "${args[@]}"
