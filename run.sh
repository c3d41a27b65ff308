#!/bin/bash
# The back end's one entry point.
#   ./run.sh start   build if needed, start the SQL Server stand-in on a fresh database (schema/*.sql), Redis and MariaDB (schema/mysql),
#                    the GIS server stand-in (stubs/GisServer) and the MongoDB stand-in (stubs/MongoDB), then serve http://127.0.0.1:8117/CityInterface
#   ./run.sh stop    stop what start started
#   ./run.sh test    build, start, run the tests, stop; exits non-zero on any failure
set -u
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/run"
PORT=8117
FASTCGI_PORT=9000
SQLSERVER_PORT=1433
SQLSERVER="$ROOT/stubs/SqlServer"
GISSERVER="$ROOT/stubs/GisServer"
MONGODB="$ROOT/stubs/MongoDB"
export MONO_IOMAP=all
# The thread pool's least number of threads, per core: Mono keeps one a core, and a synchronous call of the program that waits on
# asynchronous work (an outside request, the MongoDB and Redis clients) then waits for the pool to grow, which is slow on few cores.
export MONO_THREADS_PER_CPU=16
# The program runs from a shadow copy: the native stand-ins it maps (CityInterface.dll.config) are found in web/bin through this.
export LD_LIBRARY_PATH="$ROOT/web/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

missing() {
    local m=""
    for c in dotnet mono nginx fastcgi-mono-server4 cc redis-server mariadbd mariadb-install-db; do
        command -v "$c" >/dev/null 2>&1 || m="$m $c"
    done
    if [ -n "$m" ]; then
        echo "missing:$m (Debian: mono-complete mono-fastcgi-server4 nginx-light gcc redis-server mariadb-server; dotnet SDK)" >&2
        return 1
    fi
}

build() {
    if [ ! -f "$ROOT/web/bin/CityInterface.dll" ] || \
       [ -n "$(find "$ROOT" -path "$ROOT/web/bin" -prune -o -path "$ROOT/tests" -prune -o -path "$SQLSERVER" -prune -o -path "$GISSERVER" -prune -o -path "$MONGODB" -prune -o \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' \) -newer "$ROOT/web/bin/CityInterface.dll" -print -quit)" ]; then
        dotnet build "$ROOT/CityInterface.csproj" -nologo -v q || return 1
    fi
    # The kernel32 stand-in (stubs/Kernel32) beside the program, where CityInterface.dll.config maps it.
    if [ ! -f "$ROOT/web/bin/libkernel32.so" ] || [ "$ROOT/stubs/Kernel32/kernel32.c" -nt "$ROOT/web/bin/libkernel32.so" ]; then
        cc -shared -fPIC -O2 -o "$ROOT/web/bin/libkernel32.so" "$ROOT/stubs/Kernel32/kernel32.c" || return 1
    fi
    # The Oracle client stand-in (stubs/Oci: OCI calls on SQLite) beside the program, where Mono's dllmap of "oci" (libclntsh.so) finds it.
    if [ ! -f "$ROOT/web/bin/libclntsh.so" ] || [ -n "$(find "$ROOT/stubs/Oci" -newer "$ROOT/web/bin/libclntsh.so" -print -quit)" ]; then
        cc -shared -fPIC -O2 -o "$ROOT/web/bin/libclntsh.so" "$ROOT"/stubs/Oci/*.c -lsqlite3 -lm || return 1
    fi
    if [ ! -f "$SQLSERVER/bin/SqlServer.dll" ] || \
       [ -n "$(find "$SQLSERVER" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$SQLSERVER/bin/SqlServer.dll" -print -quit)" ]; then
        dotnet build "$SQLSERVER/SqlServer.csproj" -nologo -v q -o "$SQLSERVER/bin" || return 1
    fi
    if [ ! -f "$GISSERVER/bin/GisServer.dll" ] || \
       [ -n "$(find "$GISSERVER" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$GISSERVER/bin/GisServer.dll" -print -quit)" ]; then
        dotnet build "$GISSERVER/GisServer.csproj" -nologo -v q -o "$GISSERVER/bin" || return 1
    fi
    if [ ! -f "$MONGODB/bin/MongoDBServer.dll" ] || \
       [ -n "$(find "$MONGODB" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$MONGODB/bin/MongoDBServer.dll" -print -quit)" ]; then
        dotnet build "$MONGODB/MongoDB.csproj" -nologo -v q -o "$MONGODB/bin" || return 1
    fi
}

# The SQL Server stand-in on a fresh database: schema/*.sql loaded, then listening on 127.0.0.1.
start_sqlserver() {
    rm -f "$RUN"/*.db*
    nohup dotnet "$SQLSERVER/bin/SqlServer.dll" --port $SQLSERVER_PORT --db "$RUN/CityInterface.db" --schema "$ROOT/schema" \
        > "$RUN/sqlserver.log" 2>&1 &
    echo $! > "$RUN/sqlserver.pid"
    # Loading schema/*.sql takes some 30 s on 2 cores (a commit a statement).
    for i in $(seq 1 120); do
        grep -q "listening on" "$RUN/sqlserver.log" && return 0
        kill -0 "$(cat "$RUN/sqlserver.pid")" 2>/dev/null || break
        sleep 1
    done
    echo "the SQL Server stand-in did not start; see $RUN/sqlserver.log" >&2
    cat "$RUN/sqlserver.log" >&2
    return 1
}

# The GIS server stand-in on 127.0.0.1 at each port the map service files (ConfCenter/*/MapServers/*.civs)
# name, with an empty folder of map documents (run/gisdata) that the tests fill.
start_gisserver() {
    local ports="" p
    for p in $(grep -ho '"m_GISServerPort" *: *[0-9]*' "$ROOT"/ConfCenter/*/MapServers/*.civs | grep -o '[0-9]*$' | sort -u); do
        ports="$ports --port $p"
    done
    [ -z "$ports" ] && return 0
    rm -rf "$RUN/gisdata"
    mkdir -p "$RUN/gisdata"
    nohup dotnet "$GISSERVER/bin/GisServer.dll" $ports --data "$RUN/gisdata" > "$RUN/gisserver.log" 2>&1 &
    echo $! > "$RUN/gisserver.pid"
    for i in $(seq 1 30); do
        grep -q "listening on" "$RUN/gisserver.log" && return 0
        kill -0 "$(cat "$RUN/gisserver.pid")" 2>/dev/null || break
        sleep 1
    done
    echo "the GIS server stand-in did not start; see $RUN/gisserver.log" >&2
    cat "$RUN/gisserver.log" >&2
    return 1
}

# Redis (the services' shared cache, the "redis" connection of ConfCenter/default/ConnectionString.xml) on
# 127.0.0.1:6379, empty at each start and kept in memory only.
start_redis() {
    nohup redis-server --bind 127.0.0.1 --port 6379 --save "" --appendonly no --dir "$RUN" > "$RUN/redis.log" 2>&1 &
    echo $! > "$RUN/redis.pid"
    for i in $(seq 1 30); do
        grep -q "Ready to accept connections" "$RUN/redis.log" && return 0
        kill -0 "$(cat "$RUN/redis.pid")" 2>/dev/null || break
        sleep 1
    done
    echo "Redis did not start; see $RUN/redis.log" >&2
    cat "$RUN/redis.log" >&2
    return 1
}

# The MongoDB stand-in (the file server that the data dictionary's 文件服务器地址 names, the mongodb connection of
# ConnectionString.xml) on 127.0.0.1 at the port that connection names, its documents in run/mongodb, empty at each start.
start_mongodb() {
    local port
    port="$(grep -o 'dbType="mongodb"[^>]*>mongodb://127\.0\.0\.1:[0-9]*' "$ROOT/ConfCenter/default/ConnectionString.xml" | grep -o '[0-9]*$' | head -1)"
    [ -z "$port" ] && return 0
    rm -rf "$RUN/mongodb"
    nohup dotnet "$MONGODB/bin/MongoDBServer.dll" --port "$port" --data "$RUN/mongodb" > "$RUN/mongodb.log" 2>&1 &
    echo $! > "$RUN/mongodb.pid"
    for i in $(seq 1 30); do
        grep -q "listening on" "$RUN/mongodb.log" && return 0
        kill -0 "$(cat "$RUN/mongodb.pid")" 2>/dev/null || break
        sleep 1
    done
    echo "the MongoDB stand-in did not start; see $RUN/mongodb.log" >&2
    cat "$RUN/mongodb.log" >&2
    return 1
}

# MariaDB (the services' MySQL databases) on 127.0.0.1:3306: a data directory of its own under run/, made afresh at
# each start, with the databases and tables of schema/mysql/*.sql. It runs as the user who starts it (root too) and
# without grant tables, so any user name and password that a connection string gives is let in. Its collations all
# answer with an ID (old mode NO_NULL_COLLATION_IDS): the MySql.Data client reads SHOW COLLATION's IDs as it connects.
start_mariadb() {
    local data="$RUN/mariadb" f
    rm -rf "$data"
    mkdir -p "$data"
    mariadb-install-db --no-defaults --datadir="$data/db" --user="$(id -un)" --skip-test-db > "$RUN/mariadb.log" 2>&1 || {
        echo "MariaDB's data directory could not be made; see $RUN/mariadb.log" >&2; cat "$RUN/mariadb.log" >&2; return 1; }
    nohup mariadbd --no-defaults --datadir="$data/db" --user="$(id -un)" --bind-address=127.0.0.1 --port=3306 \
        --socket="$data/mysqld.sock" --pid-file="$data/mariadbd.pid" --skip-grant-tables --skip-log-bin --old-mode=UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >> "$RUN/mariadb.log" 2>&1 &
    echo $! > "$RUN/mariadb.pid"
    for i in $(seq 1 30); do
        if mariadb-admin --no-defaults --socket="$data/mysqld.sock" ping >/dev/null 2>&1; then
            for f in "$ROOT"/schema/mysql/*.sql; do
                [ -f "$f" ] || continue
                mariadb --no-defaults --socket="$data/mysqld.sock" < "$f" || { echo "$f could not be loaded into MariaDB" >&2; return 1; }
            done
            return 0
        fi
        kill -0 "$(cat "$RUN/mariadb.pid")" 2>/dev/null || break
        sleep 1
    done
    echo "MariaDB did not start; see $RUN/mariadb.log" >&2
    cat "$RUN/mariadb.log" >&2
    return 1
}

start() {
    missing || return 1
    build || return 1
    mkdir -p "$RUN"
    # The Lawer's folders of files to download and uploaded files (EnvironmentTool.OutFilesDownloadPath, OutFilesUploadPath), which
    # the older services' plug-ins write into as they are deployed.
    mkdir -p "$ROOT/BufFile/OutFiles/DownLoadFiles" "$ROOT/BufFile/OutFiles/UpLoadFiles"
    # The code names that folder buffile too (022, 010, 181, 219): one folder under both names, as on a file system that ignores case
    # (with both as folders, MONO_IOMAP finds a file under the one it was not written to).
    [ -e "$ROOT/buffile" ] || ln -s BufFile "$ROOT/buffile"
    # The solution's folder of kept files (CityTemp/<solution>, ConfCenter/app.xml), which 062's transfer to MongoDB moves with the uploads.
    mkdir -p "$ROOT/CityTemp/$(sed -n 's#.*<solutionname>\(.*\)</solutionname>.*#\1#p' "$ROOT/ConfCenter/app.xml")"
    stop >/dev/null 2>&1
    start_sqlserver || return 1
    start_gisserver || return 1
    start_redis || return 1
    start_mariadb || return 1
    start_mongodb || return 1
    # The Oracle databases of the Oracle stand-in (stubs/Oci), for the program and the tests: each data source's file in run/oracle,
    # made afresh at each start from schema/oracle.
    rm -rf "$RUN/oracle"
    mkdir -p "$RUN/oracle"
    export ORACLE_STANDIN_DATA="$RUN/oracle" ORACLE_STANDIN_SCHEMA="$ROOT/schema/oracle"
    # The program's home (where Mono keeps the current user's registry, in which 062's case manager keeps its settings): run/home, fresh at each start.
    rm -rf "$RUN/home"
    mkdir -p "$RUN/home"
    # 331's water meter workbooks, uploaded through its handler or UploadExcelFile and read by ImportExcelWaterMeters.
    mkdir -p "$ROOT/web/UpLoadFile"
    # 137's water cut-off workbooks (ExportWaterInfo), written beside the service folders and named by the URL DownLoadFiles/<name>.
    mkdir -p "$ROOT/web/DownLoadFiles"
    # 175's workbooks of cases and statistics (ExcelNPOI, ExcelStatistic: <BufFile>/OutFiles/DownLoadFiles/CityServer_EventManage).
    mkdir -p "$ROOT/BufFile/OutFiles/DownLoadFiles/CityServer_EventManage"
    sed -e "s#@ROOT@#$ROOT#g" -e "s#@RUN@#$RUN#g" -e "s#@PORT@#$PORT#g" -e "s#@FASTCGI_PORT@#$FASTCGI_PORT#g" \
        "$ROOT/nginx.conf" > "$RUN/nginx.conf"
    HOME="$RUN/home" nohup fastcgi-mono-server4 /applications=/CityInterface:"$ROOT/web/" /socket=tcp:127.0.0.1:$FASTCGI_PORT \
        > "$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    nginx -c "$RUN/nginx.conf" -p "$RUN" > "$RUN/nginx.out" 2>&1 &
    for i in $(seq 1 60); do
        code="$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/CityInterface/")"
        if [ "$code" != "000" ] && [ "$code" != "502" ]; then
            echo "started: http://127.0.0.1:$PORT/CityInterface"
            return 0
        fi
        sleep 1
    done
    echo "the site did not answer; see $RUN/*.log" >&2
    return 1
}

stop() {
    [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null
    if [ -f "$RUN/fastcgi.pid" ]; then
        pkill -P "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
        kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
    fi
    pkill -f "fastcgi-mono-server4.exe /applications=/CityInterface:$ROOT/web/" 2>/dev/null
    [ -f "$RUN/sqlserver.pid" ] && kill "$(cat "$RUN/sqlserver.pid")" 2>/dev/null
    [ -f "$RUN/gisserver.pid" ] && kill "$(cat "$RUN/gisserver.pid")" 2>/dev/null
    [ -f "$RUN/redis.pid" ] && kill "$(cat "$RUN/redis.pid")" 2>/dev/null
    [ -f "$RUN/mongodb.pid" ] && kill "$(cat "$RUN/mongodb.pid")" 2>/dev/null
    [ -f "$RUN/mariadb.pid" ] && kill "$(cat "$RUN/mariadb.pid")" 2>/dev/null
    rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid" "$RUN/sqlserver.pid" "$RUN/gisserver.pid" "$RUN/redis.pid" "$RUN/mongodb.pid" "$RUN/mariadb.pid"
    echo "stopped"
}

runtests() {
    missing || return 1
    build || return 1
    dotnet build "$ROOT/tests/CityInterface.Tests.csproj" -nologo -v q || return 1
    start || { stop; return 1; }
    local runner
    runner="$(ls "$HOME"/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)"
    mono "$runner" "$ROOT/tests/bin/CityInterface.Tests.dll" --noresult --work="$RUN"
    local rc=$?
    stop
    return $rc
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test) runtests ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
