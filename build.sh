#!/usr/bin/env bash
# Builds every project of Backend.sln and assembles the host's web root Website/ from each project's
# Website/ folder (configuration, items, markup) and build output; "./build.sh test" then runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Backend.sln -c Release -nologo -clp:ErrorsOnly
rm -rf Website
mkdir -p Website/bin
for project in stubs/*/ Sitecore.*/; do
  if [ -d "$project/Website" ]; then cp -r "$project/Website/." Website/; fi
  if [ -d "$project/bin/Release" ]; then cp -r "$project/bin/Release/." Website/bin/; fi
done
if [ "${1:-}" = test ]; then
  packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
  log=$(mktemp)
  status=0
  # One class at a time: the test classes share the process, its host context and one copy of the web root.
  mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/Backend.Tests.dll -noappdomain -parallel none > "$log" 2>&1 || status=$?
  cat "$log"
  # The plain closing line: "N passed, N failed".
  sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
    awk '{ t += $1; e += $2; f += $3; s += $4 } END { print "tests: " t - e - f - s " passed, " e + f " failed, " s " skipped" }'
  rm -f "$log"
  exit $status
fi
