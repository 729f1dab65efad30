#!/bin/bash
# Starts one program from bin/ (build it first with ./test.sh) under Xvfb with the stand-ins:
# the GPS receiver stand-in is linked as COM<n> in bin/ (n = NmeaComPort of the GPSESvr settings)
# and feeds stubs/receiver/sample.nmea, or the NMEA file given as the second argument.
# Usage: ./run.sh TvGpsApp|TvMaps [nmea file]
set -e
cd "$(dirname "$0")"
program=${1:?TvGpsApp or TvMaps}
settings=${GPSESVR_SETTINGS:-$HOME/.local/share/GPSEnabler/GPSESvr.ini}
port=$(sed -n 's/^NmeaComPort=//p' "$settings" 2>/dev/null | tail -1)
# For TvMaps, started here or by ZalneRia GPS's Launch: Windows always has the Internet zone's
# security level, which the map program reads; Mono's registry starts without it, so a level below
# High is seeded when missing.
zone="$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/internet settings/zones/3"
grep -qs CurrentLevel "$zone/values.xml" || { mkdir -p "$zone"; echo '<values><value name="CurrentLevel" type="int">70912</value></values>' > "$zone/values.xml"; }
# A run here pings this machine instead of the map service.
sed -i 's|<value>www.bing.com</value>|<value>localhost</value>|' bin/TvMaps.exe.config
stubs/receiver/gps-receiver.sh "${port:-7}" bin ${2:+"$2"} &
receiver=$!
trap 'kill $receiver 2>/dev/null' EXIT
cd bin
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" env LD_PRELOAD="$PWD/libptyshim.so" mono "$program.exe"
