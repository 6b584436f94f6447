#!/bin/sh
# Starts Dovecot (Debian's dovecot-imapd) with dovecot.conf for SellaRex's IMAP tests:
# run as root: ./start.sh [port] (or IMAP_PORT=...; default 10143) stops the instance it started before
# and starts one with empty mailboxes; ./start.sh stop only stops it.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
PORT=${1:-${IMAP_PORT:-10143}}
RUN=/tmp/sellarex-imap
if [ -f "$RUN/local.conf" ]; then
    dovecot -c "$HERE/dovecot.conf" stop 2>/dev/null || true
    sleep 1
fi
[ "$PORT" = stop ] && exit 0
rm -rf "$RUN/mail"
mkdir -p "$RUN/run" "$RUN/state" "$RUN/mail"
cp "$HERE/users" "$RUN/users"
chown -R mail:mail "$RUN/mail"
cat > "$RUN/local.conf" <<CONF
default_internal_user = dovecot
default_login_user = dovenull
mail_uid = mail
mail_gid = mail
first_valid_uid = 1
service imap-login {
  inet_listener imap {
    port = $PORT
  }
  inet_listener imaps {
    port = 0
  }
}
CONF
dovecot -c "$HERE/dovecot.conf"
echo "Dovecot listening on 127.0.0.1:$PORT (log: $RUN/dovecot.log)"
