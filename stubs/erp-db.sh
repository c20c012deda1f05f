#!/usr/bin/env bash
# Stand-in for the ERP's SQL Server database: starts this machine's PostgreSQL, recreates the
# database erp with its login role erp (password erp) and loads erp.sql.
set -e
cd "$(dirname "$0")"
service postgresql start
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
SET client_min_messages = warning;
DROP DATABASE IF EXISTS erp;
DROP ROLE IF EXISTS erp;
CREATE ROLE erp LOGIN PASSWORD 'erp';
CREATE DATABASE erp OWNER erp;
SQL
PGPASSWORD=erp psql -q -v ON_ERROR_STOP=1 -h localhost -U erp -d erp -f erp.sql
