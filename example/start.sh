#!/usr/bin/env bash
# Starts the example: builds the library into example/bin, prepares the database with sample rows, then serves
# example/ with fastcgi-mono-server4 behind nginx, both on 127.0.0.1. Installs nothing: run the README's apt-get first.
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
for tool in dotnet mono fastcgi-mono-server4 nginx psql; do
    command -v "$tool" >/dev/null || { echo "$tool is missing: run the README's apt-get line first" >&2; exit 1; }
done
dotnet build "$here/../src/AlriDor.WebControls.csproj" -c Release -o "$here/bin" -v q -nologo
bash "$here/../db.sh" "$here/sample.sql"
run=$(mktemp -d)
cat > "$run/nginx.conf" <<EOF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen 127.0.0.1:$port;
        root $here;
        index Default.aspx;
        # Employee photos are a page of the larger program: the example answers with the blank dot.
        rewrite ^/Obecne/EmployeePhoto\.aspx$ /Images/TransparentDot.png;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$((port + 1));
        }
    }
}
EOF
export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$here" /socket=tcp:127.0.0.1:$((port + 1)) >"$run/fastcgi.log" 2>&1 &
nginx -c "$run/nginx.conf"
echo "Serving http://127.0.0.1:$port/ (logs in $run; stop: kill $! and nginx -s stop -c $run/nginx.conf)"
