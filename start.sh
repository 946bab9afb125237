#!/usr/bin/env bash
# Builds and starts Automate 2 under Mono, with stubs/bin (the Notepad stand-in) on the PATH and
# the font stand-in, under Xvfb when there is no display. Arguments are batch (.rcf) files to open.
set -u
top=$(cd "$(dirname "$0")" && pwd)
dotnet build "$top/src/Automate.csproj" -nologo -v q || exit 1
export MONO_IOMAP=all PATH="$top/stubs/bin:$PATH" FONTCONFIG_FILE="$top/stubs/fonts.conf"
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s '-screen 0 1280x1024x24' mono "$top/src/bin/Debug/net48/Automate.exe" "$@"
fi
exec mono "$top/src/bin/Debug/net48/Automate.exe" "$@"
