#!/usr/bin/env bash
# Installs where missing and starts what the business layer needs on this machine:
# PostgreSQL (database lms, login lms, schema src/Data/Schema.sql laid afresh) and the mail
# stand-in, Debian's python3-aiosmtpd on 127.0.0.1:2525 (what it receives goes to $MAIL_LOG).
# Safe to run twice in a row.
set -euo pipefail
cd "$(dirname "$0")"
MAIL_LOG=${MAIL_LOG:-/tmp/lms-mail.log}

need=()
[ -x /usr/lib/postgresql/15/bin/postgres ] || need+=(postgresql)
dpkg -s python3-aiosmtpd >/dev/null 2>&1 || need+=(python3-aiosmtpd)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}"
fi

# The servers keep none of the caller's descriptors above 2, so a runner that waits for its pipes to close isn't held.
detached() { local fd; for fd in /proc/$BASHPID/fd/*; do fd=${fd##*/}; [ "$fd" -gt 2 ] && eval "exec $fd>&-"; done; exec "$@"; }
[ -d /etc/postgresql/15/main ] || pg_createcluster 15 main
pg_ctlcluster 15 main status >/dev/null 2>&1 || (detached pg_ctlcluster 15 main start)
until pg_isready -q -h 127.0.0.1 -p 5432; do sleep 1; done

as_postgres() { runuser -u postgres -- "$@"; }
as_postgres psql -q -v ON_ERROR_STOP=1 -c "do \$\$ begin
    if not exists (select from pg_roles where rolname = 'lms') then create role lms login password 'lms'; end if;
end \$\$;"
as_postgres dropdb --if-exists --force lms
as_postgres createdb -O lms lms
PGPASSWORD=lms psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U lms -d lms -f src/Data/Schema.sql

if ! (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; then
    (detached nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 >>"$MAIL_LOG" 2>&1) &
    for _ in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null && break; sleep 0.5; done
fi
echo "PostgreSQL on 127.0.0.1:5432 (database lms), mail on 127.0.0.1:2525 (log $MAIL_LOG)"
