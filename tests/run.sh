#!/usr/bin/env bash
# Builds BK0711 and its tests and runs them headless (Xvfb) against the local PostgreSQL.
set -eo pipefail
cd "$(dirname "$0")/.."
command -v mono >/dev/null && command -v xvfb-run >/dev/null || { apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete xvfb; }
stubs/mate-db.sh
dotnet build tests/BK0711.Tests.csproj
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/BK0711.Tests.dll | tee tests/bin/xunit.log
read -r t e f s < <(sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' tests/bin/xunit.log)
echo "$((t - e - f - s)) passed, $((e + f)) failed, $s skipped"
