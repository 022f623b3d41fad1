#!/usr/bin/env bash
# Builds the stand-ins and starts the site on http://127.0.0.1:8080/Home.aspx; Ctrl-C stops it all.
# DATA_DIR (default: data): the database file, the mail stand-in's certificate and the saved mail (DATA_DIR/mail).
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
data=$(realpath -m "${DATA_DIR:-data}")
mkdir -p build "$data/mail" "$data/home"
mcs -nologo -out:build/SqlServerStandIn.exe -r:System.Data -r:Mono.Data.Sqlite stubs/SqlServerStandIn.cs
mcs -nologo -out:build/MailServerStandIn.exe stubs/MailServerStandIn.cs

# The mail stand-in's certificate, trusted only under this HOME, which the site's process gets.
export HOME=$data/home
if [ ! -f "$data/mail.pfx" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=smtp.gmail.com -keyout "$data/mail.key" -out "$data/mail.crt" \
        -addext subjectAltName=DNS:smtp.gmail.com,DNS:smtp.mail.yahoo.com,DNS:smtp.mail.outlook.com 2>/dev/null
    openssl pkcs12 -export -in "$data/mail.crt" -inkey "$data/mail.key" -out "$data/mail.pfx" -passout pass: \
        -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
    cert-sync --quiet --user "$data/mail.crt"
fi

trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
mono build/SqlServerStandIn.exe "$data/OnlineFIRegistrationDataBase.db" src/App_Data/OnlineFIRegistrationDataBase.sql &
mono build/MailServerStandIn.exe "$data/mail.pfx" "$data/mail" &
# The site runs in a mount namespace of its own, where stubs/hosts stands for /etc/hosts.
unshare -m sh -c 'mount --bind "$0/stubs/hosts" /etc/hosts && exec fastcgi-mono-server4 /applications=/:"$0/src" /socket=tcp:127.0.0.1:9000' "$root" &
nginx -p "$root/" -c nginx.conf -g "pid $data/nginx.pid;" &
echo "Site: http://127.0.0.1:8080/Home.aspx (Ctrl-C stops it)"
wait
