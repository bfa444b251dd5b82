#!/bin/bash
# Starts a private PostgreSQL cluster on 127.0.0.1:${PGPORT:-54329} as the postgres user and
# creates the database "bll" anew from Database/schema.sql, and the LD stand-in "ld" from
# stubs/LD/schema.sql.
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
PORT="${PGPORT:-54329}"
DATA="/tmp/bll-pgdata-$PORT"
BIN="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
as_pg() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$*"; else bash -c "$*"; fi; }
if [ ! -f "$DATA/PG_VERSION" ]; then
    mkdir -p "$DATA" && [ "$(id -u)" = 0 ] && chown postgres "$DATA"
    as_pg "'$BIN/initdb' -D '$DATA' -U postgres -A trust >/dev/null"
fi
if ! as_pg "'$BIN/pg_ctl' -D '$DATA' status" >/dev/null 2>&1; then
    as_pg "'$BIN/pg_ctl' -D '$DATA' -l '$DATA/server.log' -w -o \"-h 127.0.0.1 -p $PORT -k /tmp\" start" >/dev/null
fi
PSQL="env PGOPTIONS=-cclient_min_messages=warning psql -h 127.0.0.1 -p $PORT -U postgres -v ON_ERROR_STOP=1 -q"
$PSQL -d postgres -c "DROP DATABASE IF EXISTS bll" -c "CREATE DATABASE bll"
$PSQL -d bll -f "$HERE/schema.sql"
$PSQL -d postgres -c "DROP DATABASE IF EXISTS ld" -c "CREATE DATABASE ld"
$PSQL -d ld -f "$HERE/../stubs/LD/schema.sql"
echo "databases bll and ld ready on 127.0.0.1:$PORT"
