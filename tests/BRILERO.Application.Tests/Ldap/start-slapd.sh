#!/usr/bin/env bash
# Starts Debian's slapd on 127.0.0.1:38929 with the test directory (dc=corp,dc=local; admin
# cn=admin,dc=corp,dc=local, password "secret"), unless it already answers there.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
run=${TMPDIR:-/tmp}/addt-slapd
url=ldap://127.0.0.1:38929/
command -v slapd >/dev/null || PATH=$PATH:/usr/sbin
if ldapsearch -x -H "$url" -s base -b "" >/dev/null 2>&1; then exit 0; fi
rm -rf "$run" && mkdir -p "$run/db"
sed "s#@HERE@#$here#g; s#@RUN@#$run#g" "$here/slapd.conf" > "$run/slapd.conf"
slapadd -q -f "$run/slapd.conf" -l "$here/directory.ldif"
slapd -f "$run/slapd.conf" -h "$url"
for i in $(seq 50); do
    ldapsearch -x -H "$url" -s base -b "" >/dev/null 2>&1 && exit 0
    sleep 0.1
done
echo "slapd did not start" >&2; exit 1
