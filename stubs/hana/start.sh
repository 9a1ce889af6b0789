#!/usr/bin/env bash
# HANA stand-in: MariaDB behind unixODBC's driver name HDBODBC, with HANA's catalog views and a
# demo company. Needs Debian's mariadb-server, unixodbc and odbc-mariadb. Safe to run again.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)

# The program asks for DRIVER={HDBODBC}: that name points at MariaDB Connector/ODBC.
printf '[HDBODBC]\nDescription=HANA stand-in (MariaDB Connector/ODBC)\nDriver=libmaodbc.so\n' > /tmp/hdbodbc.ini
odbcinst -i -d -r -f /tmp/hdbodbc.ini >/dev/null

# Unquoted HANA names are case-insensitive and "..." quotes names, so MariaDB gets
# lower_case_table_names=1 and ANSI_QUOTES. A running server is restarted with these settings.
if mariadb-admin ping >/dev/null 2>&1; then mariadb-admin shutdown; fi
mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
setsid mariadbd-safe --bind-address=127.0.0.1 --port=3306 --lower-case-table-names=1 \
    --sql-mode=ANSI_QUOTES,STRICT_TRANS_TABLES,NO_ENGINE_SUBSTITUTION >/dev/null 2>&1 < /dev/null &
for _ in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done

mariadb < "$here/demo.sql"
mariadb < "$here/catalog.sql"
# NDB is the connection's DATABASE: the code reads some company tables unqualified from it.
mariadb -N -e "SELECT CONCAT('CREATE OR REPLACE VIEW NDB.\"', TABLE_NAME, '\" AS SELECT * FROM SBODEMO.\"', TABLE_NAME, '\";')
    FROM information_schema.TABLES WHERE TABLE_SCHEMA = 'SBODEMO'" | mariadb
echo "HANA stand-in ready on 127.0.0.1:3306 (driver HDBODBC, company SBODEMO, user SYSTEM)"
