#!/usr/bin/env bash
# Part of the CVR stand-in (stubs/cvr): runs a command while the stand-in CVR web services
# listen on 127.0.0.1:$CVR_PORT (default 8731), then stops them.
# Usage: bash stubs/cvr/with-cvr.sh COMMAND [ARGS...]
set -u

dir="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
port="${CVR_PORT:-8731}"
exe="$dir/bin/Debug/net48/cvr.exe"
log="$(mktemp)"

if [ $# -eq 0 ]; then
    echo "usage: bash $0 COMMAND [ARGS...]" >&2
    exit 2
fi

if [ ! -f "$exe" ]; then
    if ! dotnet build "$dir/cvr.csproj" -nologo -v q >"$log" 2>&1; then
        cat "$log" >&2
        rm -f "$log"
        exit 1
    fi
fi

mono "$exe" "$port" "$dir/units.xml" </dev/null >"$log" 2>&1 &
pid=$!
trap 'kill "$pid" 2>/dev/null; wait "$pid" 2>/dev/null; rm -f "$log"' EXIT
trap 'exit 143' TERM
trap 'exit 130' INT

# Wait up to 30 s for the "listening" line.
for _ in $(seq 1 300); do
    grep -q '^listening' "$log" && break
    if ! kill -0 "$pid" 2>/dev/null; then
        echo "CVR stand-in failed to start:" >&2
        cat "$log" >&2
        exit 1
    fi
    sleep 0.1
done
if ! grep -q '^listening' "$log"; then
    echo "CVR stand-in did not start listening within 30 s" >&2
    cat "$log" >&2
    exit 1
fi

"$@"
rc=$?
exit $rc
