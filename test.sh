#!/bin/bash
# Builds every part and runs every test. Starts MariaDB and loads the schema when they are not up yet.
set -e
cd "$(dirname "$0")"
if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot -e "USE admin_codes_db; SELECT 1 FROM codes, log LIMIT 1" >/dev/null 2>&1 || mysql -uroot < RalbeTia/schema.sql
export RALBETIA_DB_SERVER=127.0.0.1
dotnet build All.slnx
xvfb-run -a dotnet test All.slnx --no-build
