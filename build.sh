#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, libgdiplus from Debian's packages), builds the library, the
# example and the tests with the dotnet SDK, runs the tests under Mono inside Xvfb, then starts the
# example there and lets it close itself.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! ls /usr/lib/libgdiplus.so* >/dev/null 2>&1; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  pkgs="mono-devel xvfb xauth libgdiplus"
  $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pkgs >/dev/null ||
    { $sudo apt-get update -qq && $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pkgs >/dev/null; }
fi
dotnet build tests/Tests.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow "$@"
xvfb-run -a mono example/bin/Debug/net48/Example.exe --auto
