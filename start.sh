#!/usr/bin/env bash
# Starts EMTx Config with a stand-in transmitter behind a USB endcap (README, "Start").
#
#   ./start.sh [kind] [--identify text]
#
# kind is one of LegacyEMTx20, Legacy2EMTx20, MB_EMTx20, MB_EMTx30, MB_EMTx50, MB2_EMTx20 (the
# default), MB2_EMTx30, MB2_EMTx40, MB2_EMTx50; --identify replaces the text the transmitter sends
# on reset. Enter in this terminal (or `kill -USR1 $(cat .run/transmitter.pid)`) presses the
# endcap's RESET button. Closing the window ends everything.
set -e
root=$(cd "$(dirname "$0")" && pwd)
kind=${1:-MB2_EMTx20}
[ $# -gt 0 ] && shift

# Working directory of both programs: the COMn links, the serial device list, the pty shim.
run=$root/.run
mkdir -p "$run"
shim=$run/libptyshim.so
[ "$shim" -nt "$root/stubs/ptyshim/ptyshim.c" ] || gcc -shared -fPIC -O2 -o "$shim" "$root/stubs/ptyshim/ptyshim.c" -ldl
launcher=$root/stubs/EMTxLauncher/bin/Debug/net48/EMTxLauncher.exe
transmitter=$root/stubs/EMTxTransmitter/bin/Debug/net48/EMTxTransmitter.exe
[ -f "$launcher" ] && [ -f "$transmitter" ] || dotnet build "$root/EMTxConfig.sln"

pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
cd "$run"
rm -f COM1 COM3 SIM1 SIM3
# COM3 is the USB endcap with the transmitter on SIM3; COM1 is a port with nothing attached.
for n in 1 3; do
    socat pty,raw,echo=0,link=COM$n pty,raw,echo=0,link=SIM$n &
    pids+=($!)
done
for link in COM1 SIM1 COM3 SIM3; do
    while [ ! -e $link ]; do sleep 0.1; done
done
printf 'COM1 Communications Port (COM1)\nCOM3 USB Serial Port (COM3)\n' > serial-devices

export LD_PRELOAD=$shim EMTX_SERIAL_DEVICES=$run/serial-devices MONO_IOMAP=all
# The transmitter reads this terminal (fd 3), as a background job would otherwise read nothing.
exec 3<&0
mono "$transmitter" "$kind" SIM3 "$@" <&3 &
pids+=($!)
echo $! > transmitter.pid
mono "$launcher"
