#!/bin/bash
# Installs what is missing, builds the whole solution and runs all tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
need=""
for p in mono-devel:mono xvfb:xvfb-run xauth:xauth socat:socat gcc:gcc xdotool:xdotool openbox:openbox; do
  command -v "${p#*:}" >/dev/null || need="$need ${p%%:*}"
done
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build GpsSuite.slnx -nologo -v q
export MONO_IOMAP=all
# The tests get a home of their own: Mono's registry, LocalApplicationData and the stand-ins' state live there.
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export HOME=$(mktemp -d)
xvfb-run -a env LD_PRELOAD="$PWD/bin/libptyshim.so" mono "$runner" bin/Tests.dll -parallel none -noshadow -appdomains denied
