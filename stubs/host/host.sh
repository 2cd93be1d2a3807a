#!/bin/sh
# Sta al posto del server applicativo Linux della farmacia: ascolta su 127.0.0.1 alla porta data
# (23023 se non data) e per ogni connessione telnet esegue login.sh su un pseudo-terminale.
cd "$(dirname "$0")"
exec socat TCP-LISTEN:"${1:-23023}",bind=127.0.0.1,reuseaddr,fork EXEC:./login.sh,pty,setsid,ctty,stderr,echo=1
