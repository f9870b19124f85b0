#!/bin/bash
# Starts the API on http://127.0.0.1:7664: database setup, build, Debian's mono-fastcgi-server4
# serving TelneniaNorrevanApi/ on 127.0.0.1:7665, and nginx-light in front of it. Run as root;
# scripts/api-stop.sh ends what this started.
set -e
cd "$(dirname "$0")/.."
run=/tmp/norrevan-api
mkdir -p $run
scripts/api-stop.sh
bash db/setup.sh
dotnet build TelneniaNorrevanApi/TelneniaNorrevanApi.csproj -v q -nologo

setsid fastcgi-mono-server4 /applications=/:"$PWD/TelneniaNorrevanApi" /socket=tcp:127.0.0.1:7665 \
  > $run/fastcgi.log 2>&1 < /dev/null &
echo $! > $run/fastcgi.pid

cat > $run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/nginx-access.log;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:7664;
    root $PWD/TelneniaNorrevanApi;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:7665;
    }
  }
}
CONF
nginx -c $run/nginx.conf

for i in $(seq 1 60); do
  if curl -sf http://127.0.0.1:7664/api/Misc/AppVersion/sync > /dev/null; then
    echo "API up on http://127.0.0.1:7664"
    exit 0
  fi
  sleep 2
done
echo "API did not answer; see $run/fastcgi.log" >&2
exit 1
