#!/usr/bin/env bash
# Serves src/ at http://127.0.0.1:$PORT/WebForm1.aspx: fastcgi-mono-server4 on $FASTCGI_PORT behind nginx.
# Both run in the foreground and stop when this script is stopped.
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit' INT TERM
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -c "$run/nginx.conf" -g 'daemon off;' &
wait -n
