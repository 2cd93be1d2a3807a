#!/bin/sh
# Sta al posto del server applicativo Linux della farmacia: chiede il nome utente al prompt
# "login: " e apre una shell sul terminale (pty) con TERM=vt220.
printf 'login: '
read utente
export TERM=vt220 LOGNAME="$utente" PS1="$utente@farmacia:\$ "
exec sh -i
