#!/bin/bash
# 启动 MariaDB（未运行时），建库建用户，载入 schema.sql 与 seed.sql；可重复执行
set -e
cd "$(dirname "$0")"
SUDO=""
if [ "$(id -u)" != "0" ]; then SUDO="sudo"; fi
if ! $SUDO mariadb-admin ping >/dev/null 2>&1; then
    $SUDO service mariadb start
    for i in $(seq 1 30); do
        $SUDO mariadb-admin ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
$SUDO mariadb -e "CREATE DATABASE IF NOT EXISTS torvoza CHARACTER SET utf8mb4; CREATE USER IF NOT EXISTS 'torvoza'@'localhost' IDENTIFIED BY 'torvoza'; CREATE USER IF NOT EXISTS 'torvoza'@'127.0.0.1' IDENTIFIED BY 'torvoza'; GRANT ALL ON torvoza.* TO 'torvoza'@'localhost', 'torvoza'@'127.0.0.1';"
$SUDO mariadb --default-character-set=utf8mb4 torvoza < schema.sql
$SUDO mariadb --default-character-set=utf8mb4 torvoza < seed.sql
echo "torvoza database loaded"
