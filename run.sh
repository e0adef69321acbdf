#!/usr/bin/env bash
# Starts MariaDB and the stand-ins (db/start.sh), then the program on http://127.0.0.1:${EIP_PORT:-5000}.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
"$ROOT/db/start.sh"
# Azure.Identity (SMTP modern auth) asks the Azure AD stand-in's https listener for its tokens.
export AZURE_AUTHORITY_HOST="https://127.0.0.1:${EIP_STUB_TLS_PORT:-$(( ${EIP_STUB_PORT:-5100} + 1000 ))}/"
cd "$ROOT"
exec dotnet run --project eInspectionPlus.csproj -- \
    --contentRoot "$ROOT/src/eInspectionPlus/Web" \
    --urls "http://127.0.0.1:${EIP_PORT:-5000}" \
    --MyConfiguration:WebAPIBase "http://127.0.0.1:${EIP_PORT:-5000}/" \
    --DefaultSetting:DefaultConnectionString "Server=127.0.0.1;Port=${EIP_DB_PORT:-3306};Database=eInspectionPlus;User ID=einspection;Password=einspection;"
