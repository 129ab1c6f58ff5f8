#!/usr/bin/env bash
# Installs and starts the outside services the site uses on this machine.
#   install  Debian's mariadb-server and python3-aiosmtpd
#   mariadb  starts MariaDB with the fenvedex user and database
#   smtp     starts the SMTP sink on 127.0.0.1:2525 (mail is printed to .run/smtp.log)
set -euo pipefail
cd "$(dirname "$0")/.."
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
mkdir -p .run
for job in "$@"; do
  case "$job" in
    install)
      if ! command -v mariadbd >/dev/null || ! python3 -c 'import aiosmtpd' 2>/dev/null; then
        $SUDO apt-get update -qq
        DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mariadb-server python3-aiosmtpd >/dev/null
      fi ;;
    mariadb)
      $SUDO service mariadb start >/dev/null 2>&1 || ($SUDO mysqld_safe >/dev/null 2>&1 &)
      for _ in $(seq 60); do $SUDO mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
      $SUDO mysql -uroot -e "CREATE DATABASE IF NOT EXISTS fenvedex;
        CREATE USER IF NOT EXISTS 'fenvedex'@'localhost' IDENTIFIED BY 'fenvedex';
        CREATE USER IF NOT EXISTS 'fenvedex'@'127.0.0.1' IDENTIFIED BY 'fenvedex';
        GRANT ALL ON *.* TO 'fenvedex'@'localhost'; GRANT ALL ON *.* TO 'fenvedex'@'127.0.0.1'; FLUSH PRIVILEGES;" ;;
    smtp)
      nohup python3 -m aiosmtpd -n -l 127.0.0.1:2525 > .run/smtp.log 2>&1 & ;;
  esac
done
