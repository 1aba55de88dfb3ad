#!/usr/bin/env bash
# Stops the nginx and fastcgi-mono-server4 that host/start.sh started, by their pids.
run="$(cd "$(dirname "$0")" && pwd)/run"
kill "$(cat "$run/nginx.pid")" "$(cat "$run/fastcgi.pid")"
