#!/bin/bash
# Example host site: builds the solution and serves example/ at http://127.0.0.1:PORT/ with
# fastcgi-mono-server4 behind nginx, until Ctrl-C (or TERM) stops both.
set -e
cd "$(dirname "$0")/.."
PORT=${1:-8080}
FCGI_PORT=$((PORT + 1000))
dotnet build Showcases.sln -nologo -v q
mkdir -p example/bin
cp src/bin/Debug/net48/Telerik.Showcases.dll stubs/CmsHost/bin/Debug/net48/CmsHost.dll example/bin/
# The module's templates stay in src/; the site reaches them at the paths the code names.
ln -sfn ../src/Sitefinity example/Sitefinity

RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { }
http {
    access_log off;
    client_body_temp_path $RUN/body;
    proxy_temp_path $RUN/proxy;
    fastcgi_temp_path $RUN/fastcgi;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/example;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$PWD/example" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
FCGI=$!
nginx -c "$RUN/nginx.conf" &
NGINX=$!
trap 'kill $NGINX $FCGI 2>/dev/null; wait; rm -rf "$RUN"; exit 0' INT TERM

echo "Admin panel: http://127.0.0.1:$PORT/Admin.aspx"
echo "Public view: http://127.0.0.1:$PORT/Default.aspx"
wait
