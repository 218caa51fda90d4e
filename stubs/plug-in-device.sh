#!/usr/bin/env bash
# Stands in for plugging the ObnoZa USB LED device into this machine, which has no such device.
# For the duration of one command, in a private mount namespace, the device stand-in
# (stubs/ObnoZaDeviceStandIn) is the serial port /dev/ttyUSB0, the only port
# SerialPort.GetPortNames() lists, and its drive is the tmpfs volume /media/OBNOZA holding
# readme.txt. Nothing of it is seen outside the namespace, and the stand-in stops with the command.
# Usage (root, util-linux): bash stubs/plug-in-device.sh <command...>   -> the command's exit code
# Stand-in options: OBNOZA_STANDIN_ARGS="--name obnoza-1a2b --firmware 0.8.0 --trace"
set -euo pipefail
stubs="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
project="$stubs/ObnoZaDeviceStandIn"
dll="$project/bin/Release/net10.0/ObnoZaDeviceStandIn.dll"
drive=/media/OBNOZA

if [[ "${OBNOZA_PLUGGED_IN:-}" != 1 ]]; then
  (( $# > 0 )) || { echo "usage: bash $0 <command...>" >&2; exit 2; }
  (( EUID == 0 )) || { echo "$0: must run as root (mount namespace)" >&2; exit 2; }
  # Build the stand-in when it is missing or older than its sources (one build at a time).
  mkdir -p "$project/obj"
  exec 9>"$project/obj/plug-in-device.lock"
  flock 9
  if [[ ! -f "$dll" || -n "$(find "$project" -maxdepth 1 -newer "$dll" \( -name '*.cs' -o -name '*.csproj' \))" ]]; then
    if ! log="$(dotnet build "$project/ObnoZaDeviceStandIn.csproj" -c Release -nologo -v q 2>&1)"; then
      echo "$log" >&2; exit 1
    fi
  fi
  exec 9>&-
  OBNOZA_PLUGGED_IN=1 exec unshare -m --propagation private -- bash "$stubs/plug-in-device.sh" "$@"
fi

# --- inside the private mount namespace ---
# A tmpfs over /media, so that no folder is made on the real disk; the drive is a tmpfs of its own.
mkdir -p /media
mount -t tmpfs -o mode=755 obnoza-media /media
mkdir "$drive"
mount -t tmpfs -o "size=${OBNOZA_DRIVE_SIZE:-64m}" OBNOZA "$drive"

# The stand-in dies with this script (pdeathsig) and is stopped after the command.
read -ra extra <<< "${OBNOZA_STANDIN_ARGS:-}"
coproc STANDIN { exec setpriv --pdeathsig KILL dotnet "$dll" --drive "$drive" "${extra[@]}"; }
standin_pid=$STANDIN_PID
trap 'kill "$standin_pid" 2>/dev/null; wait "$standin_pid" 2>/dev/null || true' EXIT
if ! read -r -t 60 pty <&"${STANDIN[0]}" || [[ ! -c "$pty" ]]; then
  echo "$0: the device stand-in did not start" >&2; exit 1
fi

# /dev: a tmpfs with only the basic nodes, pts and shm, and the pty as /dev/ttyUSB0.
stash=/media/.dev
mkdir "$stash"
mount --rbind /dev "$stash"
mount -t tmpfs -o mode=755 obnoza-dev /dev
for n in null zero full random urandom tty ptmx; do touch "/dev/$n"; mount --bind "$stash/$n" "/dev/$n"; done
for d in pts shm; do mkdir "/dev/$d"; mount --rbind "$stash/$d" "/dev/$d"; done
ln -s /proc/self/fd /dev/fd
ln -s /proc/self/fd/0 /dev/stdin; ln -s /proc/self/fd/1 /dev/stdout; ln -s /proc/self/fd/2 /dev/stderr
touch /dev/ttyUSB0
mount --bind "$pty" /dev/ttyUSB0
umount -R "$stash"
rmdir "$stash"
# GetPortNames() lists /sys/class/tty entries that have device/tty and a /dev node.
mount -t tmpfs obnoza-tty /sys/class/tty
mkdir -p /sys/class/tty/ttyUSB0/device/tty

# No build servers (MSBuild nodes, compiler server) left running in the namespace afterwards.
export MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_USE_MSBUILD_SERVER=0 UseSharedCompilation=false
set +e
"$@"
code=$?
exit $code
