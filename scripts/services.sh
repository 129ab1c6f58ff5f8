#!/usr/bin/env bash
# Installs and starts the outside services the site uses on this machine.
#   install  Debian's mariadb-server and python3-aiosmtpd
#   mariadb  starts MariaDB with the fenvedex user and database
#   smtp     starts the SMTP sink (stubs/smtp/sink.py) on 127.0.0.1:2525 (mail is printed to .run/smtp.log)
#   s3       starts npm's s3rver (through stubs/s3rver/run.js) on 127.0.0.1:4568 with the uploader's bucket
#   eventbrite  starts the EventBrite stand-in (stubs/eventbrite) on 127.0.0.1:5002
set -euo pipefail
cd "$(dirname "$0")/.."
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
mkdir -p .run
for job in "$@"; do
  case "$job" in
    install)
      if ! command -v mariadbd >/dev/null || ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null; then
        $SUDO apt-get update -qq
        DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mariadb-server python3-aiosmtpd >/dev/null
      fi
      [ -x .run/node_modules/.bin/s3rver ] || npm install --prefix .run --no-audit --no-fund --no-save s3rver@3.7.1 >/dev/null ;;
    mariadb)
      $SUDO service mariadb start >/dev/null 2>&1 || ($SUDO mysqld_safe >/dev/null 2>&1 &)
      for _ in $(seq 60); do $SUDO mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
      $SUDO mysql -uroot -e "CREATE DATABASE IF NOT EXISTS fenvedex;
        CREATE USER IF NOT EXISTS 'fenvedex'@'localhost' IDENTIFIED BY 'fenvedex';
        CREATE USER IF NOT EXISTS 'fenvedex'@'127.0.0.1' IDENTIFIED BY 'fenvedex';
        GRANT ALL ON *.* TO 'fenvedex'@'localhost'; GRANT ALL ON *.* TO 'fenvedex'@'127.0.0.1'; FLUSH PRIVILEGES;" ;;
    smtp)
      PYTHONPATH=stubs/smtp nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c sink.Sink > .run/smtp.log 2>&1 & ;;
    s3)
      mkdir -p .run/s3
      NODE_PATH=.run/node_modules nohup node stubs/s3rver/run.js --directory .run/s3 --address 127.0.0.1 --port 4568 --bucket example-media-bucket > .run/s3.log 2>&1 & ;;
    eventbrite)
      nohup python3 stubs/eventbrite/server.py --port 5002 --data stubs/eventbrite/attendees.json > .run/eventbrite.log 2>&1 & ;;
  esac
done
