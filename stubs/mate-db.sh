#!/usr/bin/env bash
# Stand-in for the suite's Oracle database: starts the local PostgreSQL 15 cluster, creates role and
# database "mate" and loads the schema. "mate-db.sh sample" also loads the sample data. Safe to run twice.
set -e
cd "$(dirname "$0")/.."
command -v pg_ctlcluster >/dev/null || { apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql; }
pg_ctlcluster 15 main start >/dev/null 2>&1 || pg_ctlcluster 15 main status >/dev/null
as_pg() { su postgres -c "$*"; }
as_pg "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'mate'\"" | grep -q 1 || as_pg "psql -qc \"CREATE ROLE mate LOGIN PASSWORD 'mate'\""
as_pg "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'mate'\"" | grep -q 1 || as_pg "createdb -O mate mate"
files="src/BK0711.sql stubs/TRNTZ.sql"
[ "$1" = sample ] && files="$files stubs/sample.sql"
for f in $files; do PGPASSWORD=mate PGOPTIONS=--client-min-messages=warning psql -q -v ON_ERROR_STOP=1 -h localhost -U mate -d mate -f "$f"; done
