#!/bin/bash
# Builds the solution, serves the example site on its own port, runs the tests under Mono, stops
# the site and exits with the tests' status. The last line is "N passed, N failed".
cd "$(dirname "$0")"
PORT=${SHOWCASES_TEST_PORT:-8190}
RESULTS=$(mktemp)
bash example/start.sh "$PORT" &
SITE=$!
for i in $(seq 1 120); do
    curl -s -o /dev/null "http://127.0.0.1:$PORT/Admin.aspx" && break
    kill -0 $SITE 2>/dev/null || { echo "the example site did not start"; echo "0 passed, 1 failed"; exit 1; }
    sleep 2
done
PACKAGES=$(dotnet msbuild tests/Tests.csproj -getProperty:NuGetPackageRoot)
SHOWCASES_URL="http://127.0.0.1:$PORT/" mono "$PACKAGES/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Tests.dll -xml "$RESULTS"
STATUS=$?
kill $SITE
wait $SITE 2>/dev/null
PASSED=$(grep -o 'passed="[0-9]*"' "$RESULTS" | head -1 | grep -o '[0-9]*')
FAILED=$(grep -o 'failed="[0-9]*"' "$RESULTS" | head -1 | grep -o '[0-9]*')
rm -f "$RESULTS"
echo "${PASSED:-0} passed, ${FAILED:-1} failed"
exit $STATUS
