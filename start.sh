#!/usr/bin/env bash
# Starts the whole program: MariaDB, the SMTP sink, s3rver, the EventBrite stand-in, then the site
# on https://localhost:5001 (with ASP.NET Core's development certificate) and http://localhost:5000.
set -euo pipefail
cd "$(dirname "$0")"
bash scripts/services.sh install mariadb smtp s3 eventbrite
dotnet dev-certs https >/dev/null
cd FenveDex.Web && exec dotnet run -- --S3:ServiceUrl=http://127.0.0.1:4568 --S3:AccessKey=S3RVER --S3:SecretKey=S3RVER --EventBrite:ApiUrl=http://127.0.0.1:5002
