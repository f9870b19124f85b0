#!/bin/bash
# Starts PostgreSQL and creates, where missing, the role, the database, PostGIS and the schema of
# schema.sql. Safe to run again. Run as root.
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main start >/dev/null 2>&1 || true
until pg_isready -q -h 127.0.0.1; do sleep 1; done
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
DO $$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'norrevan') THEN
    CREATE ROLE norrevan LOGIN PASSWORD 'norrevan';
  END IF;
END $$;
SQL
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'norrevan'\"" | grep -q 1 \
  || su postgres -c "createdb -O norrevan norrevan"
su postgres -c "psql -q -d norrevan -c 'SET client_min_messages = warning; CREATE EXTENSION IF NOT EXISTS postgis'"
# Dates written as text are read day first, as the clients' pt-BR dates are.
su postgres -c "psql -q -d norrevan -c \"ALTER DATABASE norrevan SET datestyle = 'ISO, DMY'\""
PGPASSWORD=norrevan psql -q -h 127.0.0.1 -U norrevan -d norrevan -v ON_ERROR_STOP=1 -f schema.sql
