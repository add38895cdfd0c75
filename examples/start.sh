#!/usr/bin/env bash
# Builds the example site and serves it on http://127.0.0.1:8080/ with fastcgi-mono-server4 behind nginx.
# "examples/start.sh stop" stops both.
set -e
cd "$(dirname "$0")/Site"
run=/tmp/core-web-example
if [ "${1:-}" = stop ]; then
    nginx -p $run/ -c "$PWD/nginx.conf" -s stop
    kill "$(cat $run/fastcgi.pid)"
    exit
fi
dotnet build
mkdir -p $run
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 > $run/fastcgi.log 2>&1 &
echo $! > $run/fastcgi.pid
nginx -p $run/ -c "$PWD/nginx.conf"
echo "Serving on http://127.0.0.1:8080/ (stop: examples/start.sh stop)"
