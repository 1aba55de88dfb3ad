#!/usr/bin/env bash
# Starts the website on http://127.0.0.1:8080/: fastcgi-mono-server4 on 127.0.0.1:9080 serving the
# site folder (the parent of host/), behind nginx with host/nginx.conf. Both run in the background;
# pids and logs go to host/run/. The service must be running (appSettings ServicePort in Web.config).
# Stop both with host/stop.sh.
set -eu
site="$(cd "$(dirname "$0")/.." && pwd)"
run="$site/host/run"
mkdir -p "$run"

fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9080 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
# nginx answers 502 until fastcgi-mono-server4 listens, which takes a few seconds.
for try in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/9080) 2>/dev/null && break
    sleep 0.2
done

nginx -p "$site/" -c "$site/host/nginx.conf" -e "$run/error.log"
echo "website on http://127.0.0.1:8080/ (logs in $run)"
