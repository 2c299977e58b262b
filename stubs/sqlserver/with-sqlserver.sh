#!/bin/bash
# Part of the SQL Server stand-in for local runs and tests (see tds_server.py).
# Usage: bash stubs/sqlserver/with-sqlserver.sh COMMAND [ARGS...]
# Sets up a throwaway Kerberos realm and KDC, starts the stand-in with the schema, gets a
# ticket, runs COMMAND with KRB5_CONFIG, KRB5CCNAME and SQLSERVER_NAME set, then cleans up.
set -euo pipefail
[ $# -gt 0 ] || { echo "usage: $0 COMMAND [ARGS...]" >&2; exit 2; }

here=$(cd "$(dirname "$0")" && pwd)
schema="$here/../../002_talrenixdkTransportlagTSHandler/sql/schema.sql"
port=${SQLSERVER_PORT:-14330}
realm=STANDIN.LOCAL
user=$(id -un)
tmp=$(mktemp -d)
pids=()

cleanup() {
    for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
    for pid in "${pids[@]}"; do wait "$pid" 2>/dev/null || true; done
    rm -rf "$tmp"
}
trap cleanup EXIT

free_port() {
    python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'
}

wait_port() {  # wait_port PORT PID NAME
    for _ in $(seq 100); do
        if (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; then return 0; fi
        kill -0 "$2" 2>/dev/null || break
        sleep 0.1
    done
    echo "with-sqlserver: $3 did not start on port $1" >&2
    cat "$tmp"/*.log >&2 2>/dev/null || true
    exit 1
}

if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    echo "with-sqlserver: port $port is already in use (set SQLSERVER_PORT)" >&2
    exit 1
fi
kdc_port=$(free_port)
export KRB5_CONFIG="$tmp/krb5.conf"
export KRB5_KDC_PROFILE="$tmp/kdc.conf"
export KRB5CCNAME="FILE:$tmp/ccache"
export SQLSERVER_NAME="localhost,$port"

cat > "$KRB5_CONFIG" <<EOF
[libdefaults]
    default_realm = $realm
    dns_lookup_kdc = false
    dns_lookup_realm = false
    dns_canonicalize_hostname = false
    rdns = false
    udp_preference_limit = 1
[realms]
    $realm = {
        kdc = 127.0.0.1:$kdc_port
    }
[domain_realm]
    localhost = $realm
EOF

cat > "$KRB5_KDC_PROFILE" <<EOF
[kdcdefaults]
    kdc_listen = 127.0.0.1:$kdc_port
    kdc_tcp_listen = 127.0.0.1:$kdc_port
[realms]
    $realm = {
        database_name = $tmp/principal
        key_stash_file = $tmp/stash
        acl_file = $tmp/kadm5.acl
    }
[logging]
    kdc = FILE:$tmp/kdc.log
EOF

# Throwaway realm: random master password, random principal keys.
kdb5_util -r "$realm" create -s -P "$(head -c 24 /dev/urandom | base64)" > "$tmp/kdb5_util.log" 2>&1 </dev/null
kadmin.local -r "$realm" -q "addprinc -randkey $user" > "$tmp/kadmin.log" 2>&1 </dev/null
kadmin.local -r "$realm" -q "addprinc -randkey MSSQLSvc/localhost:$port" >> "$tmp/kadmin.log" 2>&1 </dev/null
kadmin.local -r "$realm" -q "ktadd -k $tmp/user.keytab $user" >> "$tmp/kadmin.log" 2>&1 </dev/null

krb5kdc -n -r "$realm" > "$tmp/krb5kdc.log" 2>&1 </dev/null &
pids+=($!)
wait_port "$kdc_port" "$!" krb5kdc

python3 "$here/tds_server.py" "$port" "$schema" > "$tmp/tds_server.log" 2>&1 </dev/null &
pids+=($!)
wait_port "$port" "$!" tds_server.py

kinit -k -t "$tmp/user.keytab" "$user@$realm" </dev/null

set +e
"$@"
rc=$?
set -e
exit $rc
