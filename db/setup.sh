#!/bin/bash
# Starts PostgreSQL and creates, where missing, the role, the database, PostGIS and the schema of
# schema.sql. Safe to run again. Run as root.
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main start 2>/dev/null || true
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
su postgres -c "psql -q -d norrevan -c 'CREATE EXTENSION IF NOT EXISTS postgis'"
PGPASSWORD=norrevan psql -q -h 127.0.0.1 -U norrevan -d norrevan -v ON_ERROR_STOP=1 -f schema.sql
