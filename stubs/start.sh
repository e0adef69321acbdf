#!/usr/bin/env bash
# Builds and (re)starts the stand-in program (stubs/StandIns) on 127.0.0.1: HTTP on EIP_STUB_PORT (default 5100),
# SMTP sink on EIP_SMTP_PORT (default 2525). Called by db/start.sh after the databases are loaded. It also puts the
# push service account (stubs/push/FCMCredentials.json, its token address pointed at the stand-in) in the files folder.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
DATA="${EIP_DB_DIR:-$ROOT/.db}"
PORT="${EIP_STUB_PORT:-5100}"
PIDFILE="$DATA/standins.pid"
mkdir -p "$DATA/files"
sed "s/@STUB_PORT@/$PORT/g" "$ROOT/stubs/push/FCMCredentials.json" > "$DATA/files/FCMCredentials.json"
if [ -f "$PIDFILE" ]; then kill "$(cat "$PIDFILE")" 2>/dev/null || true; rm -f "$PIDFILE"; fi
fuser -k "$PORT/tcp" "${EIP_SMTP_PORT:-2525}/tcp" >/dev/null 2>&1 || true
dotnet build "$ROOT/stubs/StandIns/StandIns.csproj" -o "$DATA/standins-bin" -nologo -v q >/dev/null
nohup dotnet "$DATA/standins-bin/StandIns.dll" >"$DATA/standins.log" 2>&1 &
echo $! > "$PIDFILE"
for _ in $(seq 1 100); do
    curl -s "http://127.0.0.1:$PORT/" >/dev/null 2>&1 && exit 0
    sleep 0.2
done
echo "stand-ins did not start; see $DATA/standins.log" >&2
exit 1
