#!/usr/bin/env bash
# Builds the stand-ins and starts the site on http://127.0.0.1:8080/Home.aspx; Ctrl-C stops it all.
# DATA_DIR (default: data): the database file.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
data=$(realpath -m "${DATA_DIR:-data}")
mkdir -p build "$data"
mcs -nologo -out:build/SqlServerStandIn.exe -r:System.Data -r:Mono.Data.Sqlite stubs/SqlServerStandIn.cs

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
mono build/SqlServerStandIn.exe "$data/OnlineFIRegistrationDataBase.db" src/App_Data/OnlineFIRegistrationDataBase.sql &
fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$root/" -c nginx.conf -g "pid $data/nginx.pid;" &
echo "Site: http://127.0.0.1:8080/Home.aspx (Ctrl-C stops it)"
wait
