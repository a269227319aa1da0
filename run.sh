#!/usr/bin/env bash
# ./run.sh test   builds everything and runs the tests
# ./run.sh start  starts the MES and PLC stand-ins and the station window
# Both first install what is missing and start PostgreSQL with the log table.
set -e
cd "$(dirname "$0")"
root=$(pwd)

missing=""
for p in mono-complete libgdiplus xvfb xauth fonts-wqy-zenhei postgresql; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

# PostgreSQL on 127.0.0.1 at the port of the connection string in App.config
# (the server runs as the user postgres, which must reach the data folder)
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
pgport=$(grep -o 'Port=[0-9]*' src/App.config | cut -d= -f2)
pgdata=$root/.pgdata
runuser -u postgres -- test -x "$root" || pgdata=/tmp/jalrinor-pgdata
pg() { local cmd=$1; shift; runuser -u postgres -- "$pgbin/$cmd" "$@"; }
if [ ! -f "$pgdata/PG_VERSION" ]; then
    mkdir -p "$pgdata" && chown postgres "$pgdata"
    pg initdb -D "$pgdata" -U postgres --auth=trust -E UTF8 >/dev/null
fi
if ! pg pg_ctl -D "$pgdata" status >/dev/null; then
    pg pg_ctl -D "$pgdata" -l "$pgdata/server.log" -w \
        -o "-c listen_addresses=127.0.0.1 -p $pgport -k /tmp" start >/dev/null
fi
pg psql -q -h 127.0.0.1 -p "$pgport" -U postgres -f - < src/BLL/Base_Log.sql

export MONO_IOMAP=all
case "$1" in
test)
    xvfb-run -a dotnet test tests/Tests.csproj
    ;;
start)
    for project in src/JALRINOR.csproj stubs/Plc/Plc.csproj stubs/Mes/Mes.csproj; do
        dotnet build "$project" -v q -nologo -clp:ErrorsOnly
    done
    endpoint=$(grep -o 'http://[^"]*' src/App.config | head -1)
    key=$(grep -o 'encryptionKey = "[^"]*' src/wt/Frmwt.cs | cut -d'"' -f2)
    # the MES stand-in knows this machine as its first station, by the MAC that the window sends
    mac=$(csharp -r:src/bin/Debug/net48/JALRINOR.exe -e 'print(JALRINOR.wt.Frmwt.GetMacByNetworkInterface());' | tr - :)
    sed "0,/\"mac\": \"[^\"]*\"/s//\"mac\": \"$mac\"/" stubs/Mes/mes.json > stubs/Mes/bin/mes.json
    mono stubs/Mes/bin/Debug/net48/Mes.exe "$endpoint" "$key" stubs/Mes/bin/mes.json > mes.log 2>&1 &
    mes=$!
    if [ -n "$DISPLAY" ]; then window=""; else window="xvfb-run -a"; fi
    $window mono src/bin/Debug/net48/JALRINOR.exe > window.log 2>&1 &
    app=$!
    trap 'kill $(pgrep -P $app) $mes $app 2>/dev/null' EXIT
    echo "MES stand-in: mes.log; window: window.log"
    mono stubs/Plc/bin/Debug/net48/Plc.exe
    ;;
*)
    echo "usage: ./run.sh test|start"; exit 2
    ;;
esac
