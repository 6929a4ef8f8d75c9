#!/usr/bin/env bash
# Starts EMTx Config with a stand-in transmitter behind a USB endcap, a BLED112 dongle and the
# Bluetooth adapter (README, "Start").
#
#   ./start.sh [kind] [--identify text] [--name text] [--no-dongle] [--no-adapter] [--radio-off]
#
# kind is one of LegacyEMTx20, Legacy2EMTx20, MB_EMTx20, MB_EMTx30, MB_EMTx50, MB2_EMTx20 (the
# default), MB2_EMTx30, MB2_EMTx40, MB2_EMTx50; --identify replaces the text the transmitter sends
# on reset and over its radio, --name the name it advertises. --no-dongle declares no Bluegiga
# dongle, --no-adapter gives the PC no Bluetooth adapter, --radio-off starts its radio switched
# off. Enter in this terminal (or `kill -USR1 $(cat .run/transmitter.pid)`) presses the endcap's
# RESET button, b and Enter starts its bootloader, s [file] and Enter saves the image the bootloader
# received (README, "Start"). Closing the window ends everything.
set -e
root=$(cd "$(dirname "$0")" && pwd)
kind=${1:-MB2_EMTx20}
[ $# -gt 0 ] && shift
dongle=yes adapter=yes radio=on args=()
for arg; do
    case $arg in
        --no-dongle) dongle= ;;
        --no-adapter) adapter= ;;
        --radio-off) radio=off ;;
        *) args+=("$arg") ;;
    esac
done

# Working directory of both programs: the port links, the serial device list, the pty shim.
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
# COM3 is the USB endcap with the transmitter on SIM3, COM5 the BLED112 dongle with the
# transmitter's radio on SIM5, BLE the Bluetooth adapter's dongle with the radio on SIMBLE; COM1 is
# a port with nothing attached.
for pair in COM1:SIM1 COM3:SIM3 COM5:SIM5 BLE:SIMBLE; do
    rm -f ${pair%:*} ${pair#*:}
    socat pty,raw,echo=0,link=${pair%:*} pty,raw,echo=0,link=${pair#*:} &
    pids+=($!)
    while [ ! -e ${pair%:*} ] || [ ! -e ${pair#*:} ]; do sleep 0.1; done
done
printf 'COM1 Communications Port (COM1)\nCOM3 USB Serial Port (COM3)\n' > serial-devices
[ -n "$dongle" ] && printf 'COM5 Bluegiga Bluetooth Low Energy (COM5)\n' >> serial-devices

export LD_PRELOAD=$shim EMTX_SERIAL_DEVICES=$run/serial-devices MONO_IOMAP=all EMTX_BLE_RADIO=$radio
[ -n "$adapter" ] && export EMTX_BLE_ADAPTER=$run/BLE
# The transmitter reads this terminal (fd 3), as a background job would otherwise read nothing.
exec 3<&0
mono "$transmitter" "$kind" SIM3 --radio SIM5 --radio SIMBLE "${args[@]}" <&3 &
pids+=($!)
echo $! > transmitter.pid
mono "$launcher"
