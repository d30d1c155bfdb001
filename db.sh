#!/usr/bin/env bash
# Starts the local PostgreSQL cluster, creates the role "alridor" and the database $DB (default "alridor") when
# missing and loads src/schema.sql (and the files given as arguments, e.g. sample rows) into it.
set -e
here=$(cd "$(dirname "$0")" && pwd)
db=${DB:-alridor}
read -r ver name _ < <(pg_lsclusters -h | head -n 1)
[ "$(pg_lsclusters -h | head -n 1 | awk '{print $4}')" = online ] || pg_ctlcluster "$ver" "$name" start
sql() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAt "$@"; }
[ "$(sql -c "select 1 from pg_roles where rolname='alridor'")" = 1 ] || sql -c "create role alridor login password 'alridor'"
[ "$(sql -c "select 1 from pg_database where datname='$db'")" = 1 ] || sql -c "create database $db owner alridor"
export PGOPTIONS="-c client_min_messages=warning"
for f in "$here/src/schema.sql" "$@"; do
    PGPASSWORD=alridor psql -h localhost -U alridor -d "$db" -v ON_ERROR_STOP=1 -q -f "$f"
done
