#!/usr/bin/env bash
# Starts the GSM modem stand-in (modem.sh) behind a pseudo-terminal made by socat.
# Usage: start.sh FOLDER
#   FOLDER/ttyGSM     the serial port to open (a link to the pty; the folder name must have no spaces, ':' or ',')
#   FOLDER/pdus.txt   every PDU that the modem was given, one a line
#   FOLDER/socat.pid  the id of the socat process: kill it to stop the modem
# Builds bin/libptyshim.so beside this script if needed: a program that opens FOLDER/ttyGSM with
# Mono's SerialPort must run with LD_PRELOAD set to it.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
folder=$(mkdir -p "$1" && cd "$1" && pwd)

if [[ ! -f $here/bin/libptyshim.so || $here/ptyshim.c -nt $here/bin/libptyshim.so ]]; then
    mkdir -p "$here/bin"
    gcc -shared -fPIC -o "$here/bin/libptyshim.so" "$here/ptyshim.c" -ldl
fi

rm -f "$folder/ttyGSM"
touch "$folder/pdus.txt"
socat PTY,link="$folder/ttyGSM",raw,echo=0 EXEC:"bash $here/modem.sh $folder/pdus.txt" \
    < /dev/null > "$folder/socat.log" 2>&1 &
echo $! > "$folder/socat.pid"
for i in $(seq 50); do
    [[ -e $folder/ttyGSM ]] && break
    sleep 0.1
done
[[ -e $folder/ttyGSM ]] || { cat "$folder/socat.log" >&2; exit 1; }
echo "modem on $folder/ttyGSM (stop: kill $(cat "$folder/socat.pid"))"
echo "LD_PRELOAD=$here/bin/libptyshim.so"
