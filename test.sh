#!/usr/bin/env bash
# Builds everything and runs all tests under Mono + Xvfb, with Dovecot (stubs/imap) on 127.0.0.1.
# The EWS stand-in (stubs/EwsServer) runs inside the tests. Needs the packages .ci/run installs.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SellaRex.slnx -nologo -v q
# pst-extractor's OST (npm) for the OST tests; kept out of git.
if [ ! -f testdata-npm/package/example/testdata/pstextractortest@outlook.com.ost ]; then
    mkdir -p testdata-npm
    (cd testdata-npm && npm pack pst-extractor@1.12.0 --silent >/dev/null && tar xzf pst-extractor-1.12.0.tgz)
fi
bash stubs/imap/start.sh
trap 'bash stubs/imap/start.sh stop' EXIT
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
results=$(mktemp)
# The sign-in tests write the settings file: keep it (and Mono's key store) out of the user's.
export XDG_CONFIG_HOME=$(mktemp -d)
# Mono's libgdiplus now and then aborts when threads create and free fonts at once (the sign-in
# form shows message boxes from worker threads). Such a crash leaves no results, and the whole run
# is then repeated once, on fresh mailboxes; a failed test is never repeated. no-gdb-backtrace
# makes a crashed runner exit at once instead of hanging in Mono's crash reporter.
export MONO_DEBUG=no-gdb-backtrace
set +e
for attempt in 1 2; do
    MONO_IOMAP=all xvfb-run -a mono "$runner" tests/SellaRex.Tests/bin/Debug/net48/SellaRex.Tests.dll \
        -noshadow -parallel none -xml "$results"
    status=$?
    [ -s "$results" ] && break
    echo "The test runner crashed without results (exit $status); running all tests again."
    bash stubs/imap/start.sh
done
set -e
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $status
