#!/bin/sh
# Starts the instrument on this machine: makes the device folder tree (FlashDisk/BRILERO/...),
# starts DeviceSimulator.exe with the instrument's device values and port map, then BRILERO.exe
# from inside the device folder, whose FlashDisk is also /FlashDisk (a link), as the device has one
# root. The simulator stops when BRILERO.exe ends; stopping the script stops both.
# Usage: BRILERO/start.sh [device folder]   (default: ./device; build first with dotnet build)
set -e
bin=$(cd "$(dirname "$0")" && pwd)/bin/Debug
sim=$(cd "$(dirname "$0")/.." && pwd)/stubs/Devices/DeviceSimulator/bin/Debug/DeviceSimulator.exe
device=${1:-device}
for d in system userdata/Profiles/Config userdata/Profiles/Diagnosis userdata/Profiles/Task \
         userdata/Profiles/QuickTest userdata/Log userdata/UpdateLog; do
    mkdir -p "$device/FlashDisk/BRILERO/$d"
done
cd "$device"
[ "$PWD" = / ] || ln -sfnT "$PWD/FlashDisk" /FlashDisk
export MONO_IOMAP=all LANG=C
mono "$sim" "$bin/DeviceSimulator.config" "$bin/ports.config" &
simulator=$!
mono "$bin/BRILERO.exe" &
program=$!
trap 'kill $simulator $program 2>/dev/null' EXIT
trap 'exit 1' INT TERM
wait $program
