#!/usr/bin/env bash
# Serves the site on http://127.0.0.1:$PORT (default 8080): nginx in front of Mono's FastCGI server.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
run=$(mktemp -d)
chmod 755 "$run"
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
events {}
http {
  server {
    listen 127.0.0.1:$port;
    root $root;
    location / {
      include /etc/nginx/fastcgi.conf;
      fastcgi_pass 127.0.0.1:$((port + 1));
    }
  }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$((port + 1)) &
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf" -g 'daemon off;' &
wait
