#!/usr/bin/env bash
# Runs a command with what serial lines need here: the pty preload library (built on first use)
# and MONO_IOMAP=all. With --device MODEL CHANNELS it first starts the instrument stand-in
# (stubs/device) behind a socat pty pair; the program then opens the port /tmp/ttyTP.
#   bash stubs/run.sh [--device MODEL CHANNELS] COMMAND...
set -e
here=$(cd "$(dirname "$0")" && pwd)
[ -f "$here/ptyfix.so" ] || gcc -shared -fPIC -O2 -o "$here/ptyfix.so" "$here/ptyfix.c" -ldl
export LD_PRELOAD="$here/ptyfix.so" MONO_IOMAP=all
if [ "$1" = --device ]; then
  dotnet build "$here/device/device.csproj" -v q -nologo >/dev/null
  rm -f /tmp/ttyTP
  # socat ends when the port is closed; start it again, so that the program can connect again
  (while :; do socat PTY,link=/tmp/ttyTP,raw,echo=0 EXEC:"mono $here/device/bin/Debug/net48/device.exe $2 $3"; done) &
  loop_pid=$!
  trap 'kill $loop_pid; pkill -f "link=/tmp/ttyTP"' EXIT
  for _ in $(seq 50); do [ -e /tmp/ttyTP ] && break; sleep 0.1; done
  shift 3
fi
"$@"
