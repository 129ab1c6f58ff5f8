#!/usr/bin/env bash
# Starts the whole program: MariaDB, the SMTP sink, then the site on http://localhost:5001.
set -euo pipefail
cd "$(dirname "$0")"
bash scripts/services.sh install mariadb smtp
cd 003_FenveDex/src && exec dotnet run
