#!/usr/bin/env bash
# Builds everything in DRASANEX.slnx and runs every test project under Mono.
# Ends with one line "N passed, N failed" and keeps dotnet's exit code.
set -u
cd "$(dirname "$0")"
dotnet build DRASANEX.slnx -nologo -v q -clp:ErrorsOnly || exit $?
mkdir -p stubs/GsmModem/bin && gcc -shared -fPIC -o stubs/GsmModem/bin/libptyshim.so stubs/GsmModem/ptyshim.c -ldl || exit $?
out=$(mktemp)
LD_PRELOAD="$PWD/stubs/GsmModem/bin/libptyshim.so" dotnet test DRASANEX.slnx --no-build -nologo 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
awk '/(Passed|Failed)!/ { for (i = 1; i <= NF; i++) { if ($i == "Passed:") p += $(i+1); if ($i == "Failed:") f += $(i+1) } }
     END { printf "%d passed, %d failed\n", p, f }' FS='[ ,]+' "$out"
rm -f "$out"
exit $rc
