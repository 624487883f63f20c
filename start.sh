#!/bin/bash
# Starts the site: builds, assembles the site folder, then starts the SQL Server replacement,
# fastcgi-mono-server4 and nginx, all on 127.0.0.1, and prints the address to open.
#   ./start.sh          build, assemble and start
#   ./start.sh stop     stop what a start began (pid files in the site folder)
# Settings (environment): SITE_DIR (site/), SITE_PORT (8080), SQL_PORT (14330),
# FASTCGI_PORT (9000), DB_FILE ($SITE_DIR/AlreRio.db), CONFIGURATION (Release),
# BUILD (1: build; 0: don't; auto: only when an output is missing or older than a source).
set -euo pipefail

ROOT=$(cd "$(dirname "$0")" && pwd)
SITE_DIR=${SITE_DIR:-$ROOT/site}
SITE_PORT=${SITE_PORT:-8080}
SQL_PORT=${SQL_PORT:-14330}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
CONFIGURATION=${CONFIGURATION:-Release}
BUILD=${BUILD:-1}
mkdir -p "$SITE_DIR"
SITE_DIR=$(cd "$SITE_DIR" && pwd)
DB_FILE=${DB_FILE:-$SITE_DIR/AlreRio.db}

BIN_DIR=$ROOT/bin/$CONFIGURATION/net48
SQL_DLL=$ROOT/stubs/SqlServer/bin/$CONFIGURATION/net10.0/SqlServer.dll
LIBS="AlreRio.Modules DotNetNuke Microsoft.ApplicationBlocks.Data BrandonHaynes.ModelAdapter"

stop_pid() {
    local file=$SITE_DIR/$1.pid
    [ -f "$file" ] || return 0
    local pid
    pid=$(cat "$file")
    if [ -n "$pid" ] && kill -0 "$pid" 2>/dev/null; then
        kill "$pid" 2>/dev/null || true
        for _ in $(seq 50); do
            kill -0 "$pid" 2>/dev/null || break
            sleep 0.1
        done
        kill -9 "$pid" 2>/dev/null || true
    fi
    rm -f "$file"
}

stop_all() {
    stop_pid nginx
    stop_pid fastcgi
    stop_pid sqlserver
}

if [ "${1:-start}" = "stop" ]; then
    stop_all
    echo "Stopped the site in $SITE_DIR"
    exit 0
fi

# The site folder is emptied in part on each start: only an empty folder or one of ours is used.
if [ -n "$(ls -A "$SITE_DIR")" ] && [ ! -f "$SITE_DIR/.alrerio-site" ]; then
    echo "$SITE_DIR is not empty and was not made by start.sh; choose another SITE_DIR" >&2
    exit 1
fi
touch "$SITE_DIR/.alrerio-site"

# A start stops what a previous start in the same folder left running, and a start that fails
# stops what it began.
stop_all
STARTED=0
trap '[ "$STARTED" = 1 ] || stop_all' EXIT

stale() {  # stale OUTPUT SOURCE...: the output is missing or a source is newer
    local output=$1
    shift
    [ -f "$output" ] || return 0
    [ -n "$(find "$@" \( -name bin -o -name obj \) -prune -o -type f \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' \) \
        -newer "$output" -print -quit)" ]
}

needs_build() {
    stale "$BIN_DIR/AlreRio.Modules.dll" "$ROOT/AlreRio" "$ROOT/AlreRio.Modules.csproj" \
        || stale "$ROOT/stubs/DotNetNuke/bin/$CONFIGURATION/net48/DotNetNuke.dll" "$ROOT/stubs/DotNetNuke" \
        || stale "$ROOT/stubs/ApplicationBlocks/bin/$CONFIGURATION/net48/Microsoft.ApplicationBlocks.Data.dll" "$ROOT/stubs/ApplicationBlocks" \
        || stale "$ROOT/stubs/ModelAdapter/bin/$CONFIGURATION/net48/BrandonHaynes.ModelAdapter.dll" "$ROOT/stubs/ModelAdapter" \
        || stale "$SQL_DLL" "$ROOT/stubs/SqlServer"
}

if [ "$BUILD" = "1" ]; then
    dotnet build "$ROOT/AlreRio.sln" -c "$CONFIGURATION" -nologo -v quiet
elif [ "$BUILD" = "auto" ] && needs_build; then
    # Only what the site runs, so a test run that starts the site leaves the test project alone.
    dotnet build "$ROOT/AlreRio.Modules.csproj" -c "$CONFIGURATION" -nologo -v quiet
    dotnet build "$ROOT/stubs/SqlServer/SqlServer.csproj" -c "$CONFIGURATION" -nologo -v quiet
fi

# Assemble the site: host files, libraries, and each module's non-code files from its folder.
rm -rf "$SITE_DIR/bin" "$SITE_DIR/DesktopModules"
mkdir -p "$SITE_DIR/bin" "$SITE_DIR/logs" "$SITE_DIR/tmp"
for file in "$ROOT"/stubs/DotNetNuke/Site/*; do
    [ "$(basename "$file")" = web.config ] || cp "$file" "$SITE_DIR/"
done
sed -e "s/{SQL_PORT}/$SQL_PORT/g" -e "s/{SITE_PORT}/$SITE_PORT/g" "$ROOT/stubs/DotNetNuke/Site/web.config" > "$SITE_DIR/web.config"
for lib in $LIBS; do
    cp "$BIN_DIR/$lib.dll" "$SITE_DIR/bin/"
    if [ -f "$BIN_DIR/$lib.pdb" ]; then cp "$BIN_DIR/$lib.pdb" "$SITE_DIR/bin/"; fi
done

copy_module() {  # copy_module MODULE DEST: the module's files other than code, keeping their folders
    local dest=$SITE_DIR/DesktopModules/$2
    mkdir -p "$dest"
    (cd "$ROOT/AlreRio/Modules/$1" && find . -type f ! -name '*.cs' -print0 | tar --null -cf - -T -) \
        | (cd "$dest" && tar -xf -)
}
copy_module FAQ AlreRio/FAQ
copy_module Glossary AlreRio/Glossary
copy_module CityTaxLocator AlreRio.CityTaxLocator

# The SQL Server replacement; it prints LISTENING <port> when ready.
: > "$SITE_DIR/logs/sqlserver.log"
nohup dotnet "$SQL_DLL" --port "$SQL_PORT" --database "$DB_FILE" </dev/null >"$SITE_DIR/logs/sqlserver.log" 2>&1 &
echo $! > "$SITE_DIR/sqlserver.pid"
for _ in $(seq 300); do
    grep -q '^LISTENING' "$SITE_DIR/logs/sqlserver.log" && break
    kill -0 "$(cat "$SITE_DIR/sqlserver.pid")" 2>/dev/null || break
    sleep 0.1
done
if ! grep -q '^LISTENING' "$SITE_DIR/logs/sqlserver.log"; then
    echo "The SQL Server replacement did not start; see $SITE_DIR/logs/sqlserver.log" >&2
    cat "$SITE_DIR/logs/sqlserver.log" >&2
    stop_all
    exit 1
fi

# ASP.NET under Mono, spoken to by nginx over FastCGI.
# TMPDIR: ASP.NET's compiled pages go into the site folder too.
TMPDIR="$SITE_DIR/tmp" nohup fastcgi-mono-server4 --applications=/:"$SITE_DIR" --socket=tcp:127.0.0.1:"$FASTCGI_PORT" \
    --logfile="$SITE_DIR/logs/fastcgi.log" --loglevels=Standard </dev/null >"$SITE_DIR/logs/fastcgi.out" 2>&1 &
echo $! > "$SITE_DIR/fastcgi.pid"

mkdir -p "$SITE_DIR/tmp/nginx"
NGINX_USER=""
if [ "$(id -u)" = 0 ]; then NGINX_USER="user root;"; fi
cat > "$SITE_DIR/nginx.conf" <<EOF
# Generated by start.sh
$NGINX_USER
worker_processes 1;
pid $SITE_DIR/nginx.pid;
error_log $SITE_DIR/logs/nginx-error.log;
events { worker_connections 256; }
http {
    include /etc/nginx/mime.types;
    default_type application/octet-stream;
    access_log $SITE_DIR/logs/nginx-access.log;
    client_body_temp_path $SITE_DIR/tmp/nginx/body;
    fastcgi_temp_path $SITE_DIR/tmp/nginx/fastcgi;
    proxy_temp_path $SITE_DIR/tmp/nginx/proxy;
    uwsgi_temp_path $SITE_DIR/tmp/nginx/uwsgi;
    scgi_temp_path $SITE_DIR/tmp/nginx/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$SITE_PORT;
        root $SITE_DIR;
        location = / { return 302 /Default.aspx; }
        # The site folder also holds the database, logs and these files: not for the browser.
        location ~ ^/(logs|tmp|bin)/ { deny all; }
        location ~* \.(db|db-shm|db-wal|db-journal|pid|conf|out|dnn|SqlDataProvider|resx|config|cs)\$ { deny all; }
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_read_timeout 300;
        }
    }
}
EOF
NGINX=$(command -v nginx || echo /usr/sbin/nginx)
"$NGINX" -p "$SITE_DIR/" -e "$SITE_DIR/logs/nginx-error.log" -c "$SITE_DIR/nginx.conf"

# Wait until the page answers (the first request compiles it and installs the modules' scripts).
answers() {
    local status
    status=$(timeout 60 bash -c "exec 3<>/dev/tcp/127.0.0.1/$SITE_PORT && printf 'GET /Default.aspx HTTP/1.0\r\nHost: 127.0.0.1\r\n\r\n' >&3 && head -1 <&3" 2>/dev/null || true)
    case "$status" in *" 200"*) return 0 ;; *) return 1 ;; esac
}
for _ in $(seq 120); do
    answers && break
    kill -0 "$(cat "$SITE_DIR/fastcgi.pid")" 2>/dev/null || break
    sleep 1
done
if ! answers; then
    echo "The site did not answer; see $SITE_DIR/logs" >&2
    tail -n 20 "$SITE_DIR/logs/fastcgi.out" "$SITE_DIR/logs/nginx-error.log" >&2 || true
    exit 1
fi
STARTED=1
echo "Site running from $SITE_DIR (stop with: SITE_DIR=$SITE_DIR $0 stop)"
echo "Open http://127.0.0.1:$SITE_PORT/Default.aspx"
