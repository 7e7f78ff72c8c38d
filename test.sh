#!/bin/sh
# Installs what is missing (Mono, Xvfb, Blender), builds DMNMns and runs its tests under Mono.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v blender >/dev/null; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends mono-complete xvfb xauth blender
fi
dotnet build tests/DMNMns.Tests
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	tests/DMNMns.Tests/bin/Debug/net48/DMNMns.Tests.dll -parallel none
