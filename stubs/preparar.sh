# Prepares the stand-ins; source it from the project's root. It installs the Debian packages when
# missing, builds the spooler stand-in, starts cupsd with a queue for each printer that prints a logo
# (Mono prints a PrintDocument through CUPS) and serves the web service's documents on 127.0.0.1.
# It exports AMBIENTE (the service's address), LD_LIBRARY_PATH and LC_ALL.
STUBS=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
PAQUETES="mono-devel libgdiplus xvfb xauth cups cups-client gcc"

if ! dpkg -s $PAQUETES >/dev/null 2>&1; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $PAQUETES >/dev/null
fi

gcc -shared -fPIC -o "$STUBS/libwinspool.Drv.so" "$STUBS/winspool.c"

if ! grep -q "^FileDevice Yes" /etc/cups/cups-files.conf; then
    echo "FileDevice Yes" >> /etc/cups/cups-files.conf
    pkill -x cupsd && sleep 1
fi
lpstat -r 2>/dev/null | grep -q "is running" || cupsd
for i in 1 2 3 4 5 6 7 8 9 10; do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 1; done
for cola in CAJA PRUEBA; do
    lpadmin -p $cola -E -v file:///dev/null
done

PUERTO=${PUERTO:-8765}
pkill -f "http.server $PUERTO" || true
(cd "$STUBS/servicio" && exec python3 -m http.server $PUERTO --bind 127.0.0.1 >/dev/null 2>&1 &)
for i in 1 2 3 4 5 6 7 8 9 10; do (exec 3<>/dev/tcp/127.0.0.1/$PUERTO) 2>/dev/null && break; sleep 1; done

export AMBIENTE="http://127.0.0.1:$PUERTO" LD_LIBRARY_PATH="$STUBS${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" LC_ALL=C
