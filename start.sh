#!/usr/bin/env bash
# Starts the site: fastcgi-mono-server4 on 127.0.0.1:$FCGI_PORT and nginx on 127.0.0.1:$PORT, serving
# src/ (build it first: dotnet build src/Welririx.Billing.csproj). `./start.sh stop` stops both by pid.
set -eu
top=$(cd "$(dirname "$0")" && pwd)
run="$top/run/${PORT:-8080}"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
stop() {
	for name in nginx mono; do
		pid=$(cat "$run/$name.pid" 2>/dev/null || true)
		[ -n "$pid" ] || continue
		kill "$pid" 2>/dev/null || true
		for i in $(seq 1 40); do kill -0 "$pid" 2>/dev/null || break; sleep 0.25; done
		rm -f "$run/$name.pid"
	done
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop
mkdir -p "$run"
sed -e "s#@RUN@#$run#g" -e "s#@SRC@#$top/src#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI_PORT@#$FCGI_PORT#g" \
	"$top/scripts/nginx.conf" > "$run/nginx.conf"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$top/src/" /socket=tcp:127.0.0.1:$FCGI_PORT \
	> "$run/mono.log" 2>&1 &
echo $! > "$run/mono.pid"
nginx -c "$run/nginx.conf" -p "$run" 2>"$run/nginx-start.log"
for i in $(seq 1 60); do
	if curl -sf -o /dev/null "http://127.0.0.1:$PORT/Default.aspx"; then
		echo "Site running at http://127.0.0.1:$PORT/Default.aspx"; exit 0
	fi
	sleep 1
done
echo "The site did not answer; see $run/mono.log" >&2
exit 1
