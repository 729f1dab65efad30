#!/bin/bash
# STAND-IN for the GPS receiver and its cable. Links a pseudo-terminal as COM<n> in the given
# folder (the program's working folder; Mono opens "COM<n>" there) and writes the NMEA file into
# its other end, one cycle (a block of lines up to a blank line) a second, over and over.
# Usage: gps-receiver.sh <port number> [folder] [nmea file]
# The port number is the NmeaComPort of the GPSESvr settings. Runs until killed.
if [ "$1" = --feed ]; then
  while :; do
    while IFS= read -r line; do
      if [ -z "$line" ]; then sleep 1; else printf '%s\r\n' "$line" || exit; fi
    done < "$2"
    sleep 1
  done
fi
port=${1:?port number}
dir=${2:-.}
nmea=$(readlink -f "${3:-$(dirname "$0")/sample.nmea}")
exec socat -u EXEC:"bash $(readlink -f "$0") --feed $nmea" PTY,link="$dir/COM$port",raw,echo=0
