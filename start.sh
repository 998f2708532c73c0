#!/usr/bin/env bash
# Starts the profile site: the SQL Server stand-in, Setup when the database is not there yet,
# fastcgi-mono-server4 and nginx. Then the site is at http://127.0.0.1:$PORT/profile/profile/default.aspx
#   ./start.sh         build what is missing and start (PORT=8080 SQLPORT=1433 FCGIPORT=9000 by default)
#   ./start.sh stop    stop what it started
# RUN_DIR (default .run) holds the logs, pids, the stand-in's data and applicationHost.config;
# WEBROOT (default 002_Source/profile) is the web root served at /profile.
set -e
top=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
SQLPORT=${SQLPORT:-1433}
FCGIPORT=${FCGIPORT:-9000}
RUN_DIR=${RUN_DIR:-$top/.run}
WEBROOT=${WEBROOT:-$top/002_Source/profile}
SA_PASSWORD=${SA_PASSWORD:-Sa_Profile1}
DB_PASSWORD=${DB_PASSWORD:-Profile_2024}

stop() {
  for p in nginx fastcgi sqlserver; do
    if [ -f "$RUN_DIR/$p.pid" ]; then
      kill "$(cat "$RUN_DIR/$p.pid")" 2>/dev/null || true
      rm -f "$RUN_DIR/$p.pid"
    fi
  done
}
if [ "$1" = stop ]; then stop; exit 0; fi

mkdir -p "$RUN_DIR/sqldata" "$RUN_DIR/nginx"
[ -f "$top/stubs/sqlserver/bin/sqlserver.exe" ] && [ -f "$top/002_Source/profile/bin/profile.dll" ] \
  && [ -f "$top/001_Setup/bin/Setup.exe" ] || dotnet build "$top/profile.slnx" -v q -nologo

wait_port() {
  for i in $(seq 1 60); do
    (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 1
  done
  echo "nothing listens on port $1" >&2; return 1
}

# SQL Server stand-in
nohup mono "$top/stubs/sqlserver/bin/sqlserver.exe" --data "$RUN_DIR/sqldata" --port "$SQLPORT" \
  --login sa --password "$SA_PASSWORD" > "$RUN_DIR/sqlserver.log" 2>&1 &
echo $! > "$RUN_DIR/sqlserver.pid"
wait_port "$SQLPORT"

# Setup on first start: database, login, web.config, IIS application
export IIS_APPHOST_CONFIG="$RUN_DIR/applicationHost.config"
if [ ! -f "$RUN_DIR/sqldata/profile.db" ]; then
  (cd "$(dirname "$WEBROOT")" && mono "$top/001_Setup/bin/Setup.exe" \
    "Data Source=127.0.0.1,$SQLPORT;User ID=sa;Password=$SA_PASSWORD" profile profile "$DB_PASSWORD") \
    | tee "$RUN_DIR/setup.log"
fi

# ASP.NET under fastcgi-mono-server4, behind nginx
export QT_QPA_PLATFORM=offscreen
nohup fastcgi-mono-server4 /applications=/profile:"$WEBROOT" /socket=tcp:127.0.0.1:"$FCGIPORT" \
  > "$RUN_DIR/fastcgi.log" 2>&1 &
echo $! > "$RUN_DIR/fastcgi.pid"
wait_port "$FCGIPORT"
user=""; [ "$(id -u)" = 0 ] && user="user root;"
cat > "$RUN_DIR/nginx/nginx.conf" <<EOF
$user
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx/error.log;
events {}
http {
  access_log off;
  client_max_body_size 50m;
  client_body_temp_path $RUN_DIR/nginx/body;
  fastcgi_temp_path $RUN_DIR/nginx/fastcgi;
  proxy_temp_path $RUN_DIR/nginx/proxy;
  uwsgi_temp_path $RUN_DIR/nginx/uwsgi;
  scgi_temp_path $RUN_DIR/nginx/scgi;
  server {
    listen 127.0.0.1:$PORT;
    location /profile/ {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME $WEBROOT\$fastcgi_script_name;
      fastcgi_read_timeout 300;
      fastcgi_pass 127.0.0.1:$FCGIPORT;
    }
  }
}
EOF
nginx -e "$RUN_DIR/nginx/error.log" -c "$RUN_DIR/nginx/nginx.conf"
wait_port "$PORT"
# the first request compiles the site
curl -s -o /dev/null --max-time 300 "http://127.0.0.1:$PORT/profile/login.aspx" || true
echo "profile is at http://127.0.0.1:$PORT/profile/profile/default.aspx"
