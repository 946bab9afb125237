#!/usr/bin/env bash
# Builds and starts Automate 2 under Mono, with stubs/bin (the Notepad stand-in) on the PATH, under
# Xvfb when there is no display. Arguments are batch (.rcf) files to open at start.
set -u
cd "$(dirname "$0")"
dotnet build src/Automate.csproj -nologo -v q || exit 1
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH" FONTCONFIG_FILE="$PWD/stubs/fonts.conf"
run="mono src/bin/Debug/net48/Automate.exe"
if [ -z "${DISPLAY:-}" ]; then run="xvfb-run -a -s '-screen 0 1280x1024x24' $run"; fi
eval exec "$run" '"$@"'
