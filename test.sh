#!/usr/bin/env bash
# Builds everything, starts the site on its own ports from a fresh copy of the web root and its own data
# (.run/test), runs the tests against it, and stops what it started.
set -e
top=$(cd "$(dirname "$0")" && pwd)
cd "$top"
dotnet build profile.slnx -v q -nologo
export RUN_DIR="${TEST_RUN_DIR:-$top/.run/test}" PORT=${TEST_PORT:-8081} SQLPORT=${TEST_SQLPORT:-14331} FCGIPORT=${TEST_FCGIPORT:-9001}
"$top/start.sh" stop
rm -rf "$RUN_DIR"
mkdir -p "$RUN_DIR/site"
cp -r 002_Source/profile "$RUN_DIR/site/"
export WEBROOT="$RUN_DIR/site/profile"
trap '"$top/start.sh" stop' EXIT
"$top/start.sh"
export PROFILE_URL="http://127.0.0.1:$PORT/profile/"
set +e
dotnet test tests/tests.csproj --no-build 2>&1 | tee "$RUN_DIR/test.log"
status=${PIPESTATUS[0]}
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$RUN_DIR/test.log"
exit $status
