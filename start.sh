#!/usr/bin/env bash
# Starts MasterWebApp: builds it, creates its SQLite database from src/App_Data/MasterWebApp.sql when
# missing, and serves src/ with fastcgi-mono-server4 behind nginx on 127.0.0.1, on the port of the
# apiUrl setting in src/Web.config (the app calls its own API there). Ctrl-C or a TERM stops both.
set -e
here=$(cd "$(dirname "$0")" && pwd)
web="$here/src"
dotnet build "$web/MasterWebApp.csproj" -nologo -v q -clp:ErrorsOnly >&2
[ -f "$web/App_Data/MasterWebApp.db" ] || sqlite3 "$web/App_Data/MasterWebApp.db" < "$web/App_Data/MasterWebApp.sql"
port=$(sed -n 's|.*key="apiUrl" value="http://127.0.0.1:\([0-9]*\)/.*|\1|p' "$web/Web.config")
run="$here/.run"
mkdir -p "$run/home" "$run/tmp"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    server {
        listen 127.0.0.1:$port;
        root $web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$((port + 1));
        }
    }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
HOME="$run/home" TMPDIR="$run/tmp" fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$((port + 1)) > "$run/fastcgi.log" 2>&1 &
nginx -c "$run/nginx.conf" -p "$run" &
echo "MasterWebApp: http://127.0.0.1:$port/"
wait -n
