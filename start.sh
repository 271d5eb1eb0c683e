#!/usr/bin/env bash
# Builds and starts ProyectoCrudWS on http://127.0.0.1:8181/: the SQL Server stand-in (127.0.0.1:1433),
# fastcgi-mono-server4 (127.0.0.1:9000) and nginx. Ctrl-C stops them all.
set -e
cd "$(dirname "$0")"
app=$PWD/src/Proyectos/dotnet/ProyectoCrudWS
dotnet build "$app" -nologo -v q
dotnet build stubs/SqlServer -nologo -v q -o stubs/SqlServer/bin/out
trap 'kill 0' EXIT
dotnet stubs/SqlServer/bin/out/SqlServer.dll "$app/App_Data/Temp6.sql" "$app/App_Data/Temp6.db" &
fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:9000 &
nginx -c "$PWD/nginx.conf" &
wait
