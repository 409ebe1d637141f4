#!/usr/bin/env bash
# Builds every project of All.slnx, then runs the xunit tests under Mono (with a virtual display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build All.slnx
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$RUNNER" tests/bin/Debug/net48/Tests.dll -parallel none
