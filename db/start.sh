#!/usr/bin/env bash
# Starts MariaDB for eInspectionPlus on 127.0.0.1 (port EIP_DB_PORT, default 3306) with a data folder of its own
# (EIP_DB_DIR, default .db/ in the repo), then loads the schema files fresh: db/*.sql for the local eInspectionPlus
# database, then stubs/erp/*.sql for the ERP stand-in database. "@DB_PORT@", "@STUB_PORT@" and "@SMTP_PORT@" in a
# schema file become the ports of the database, the stand-ins (EIP_STUB_PORT) and the SMTP sink (EIP_SMTP_PORT),
# "@STUB_TLS_PORT@" the stand-ins' https port (EIP_STUB_TLS_PORT, default EIP_STUB_PORT + 1000), "@PORT@" the program's
# port (EIP_PORT, default 5000);
# "@DATA_DIR@" becomes the data folder, which also holds the program's files (RootPath). "@ROOT@" becomes the repo folder.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
PORT="${EIP_DB_PORT:-3306}"
DATA="${EIP_DB_DIR:-$ROOT/.db}"
SOCK="$DATA/mysqld.sock"

if ! command -v mariadbd >/dev/null 2>&1; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq && apt-get install -y -qq mariadb-server >/dev/null
fi

sql() { mariadb --protocol=socket -S "$SOCK" -uroot "$@"; }
subst() { sed -e "s/@DB_PORT@/$PORT/g" -e "s/@PORT@/${EIP_PORT:-5000}/g" -e "s/@STUB_PORT@/${EIP_STUB_PORT:-5100}/g" -e "s/@STUB_TLS_PORT@/${EIP_STUB_TLS_PORT:-$(( ${EIP_STUB_PORT:-5100} + 1000 ))}/g" -e "s/@SMTP_PORT@/${EIP_SMTP_PORT:-2525}/g" -e "s|@DATA_DIR@|$DATA|g" -e "s|@ROOT@|$ROOT|g" "$1"; }

if ! mariadb-admin --protocol=socket -S "$SOCK" -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$DATA/mariadb/mysql" ]; then
        mkdir -p "$DATA/mariadb"
        mariadb-install-db --user=root --datadir="$DATA/mariadb" --auth-root-authentication-method=socket >/dev/null
    fi
    nohup mariadbd --user=root --datadir="$DATA/mariadb" --socket="$SOCK" --pid-file="$DATA/mariadbd.pid" \
        --port="$PORT" --bind-address=127.0.0.1 --skip-name-resolve --log-error="$DATA/error.log" \
        >/dev/null 2>&1 &
    for _ in $(seq 1 60); do
        mariadb-admin --protocol=socket -S "$SOCK" -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

sql <<SQL
DROP DATABASE IF EXISTS eInspectionPlus;
DROP DATABASE IF EXISTS eXtend;
CREATE DATABASE eInspectionPlus CHARACTER SET utf8mb4;
CREATE DATABASE eXtend CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'einspection'@'127.0.0.1' IDENTIFIED BY 'einspection';
CREATE USER IF NOT EXISTS 'einspection'@'localhost' IDENTIFIED BY 'einspection';
GRANT ALL PRIVILEGES ON *.* TO 'einspection'@'127.0.0.1';
GRANT ALL PRIVILEGES ON *.* TO 'einspection'@'localhost';
SQL

for f in "$ROOT"/db/*.sql; do
    [ -e "$f" ] && subst "$f" | sql eInspectionPlus
done
for f in "$ROOT"/stubs/erp/*.sql; do
    [ -e "$f" ] && subst "$f" | sql eXtend
done
if [ -x "$ROOT/stubs/start.sh" ]; then "$ROOT/stubs/start.sh"; fi
echo "MariaDB ready on 127.0.0.1:$PORT"
