#!/usr/bin/env bash
# Starts SellaRex on this machine with its stand-ins: Dovecot (stubs/imap) as the IMAP server and
# the EWS stand-in (stubs/EwsServer) as Office 365, both on 127.0.0.1, with EwsUrl pointed at the
# stand-in. Runs under Xvfb when there is no DISPLAY. Stops both servers when the program ends.
set -euo pipefail
cd "$(dirname "$0")"
EWS_PORT=${EWS_PORT:-8089}
IMAP_PORT=${IMAP_PORT:-10143}
[ -f src/bin/Debug/net48/SellaRex.exe ] || dotnet build SellaRex.slnx -nologo -v q
bash stubs/imap/start.sh
mono stubs/EwsServer/bin/Debug/net48/EwsServer.exe "$EWS_PORT" admin@contoso.test=Admin365 \
    sample@contoso.test=Sample365 pstextractortest@contoso.test=Ost365 > /tmp/sellarex-ews.log 2>&1 &
ews=$!
trap 'kill $ews 2>/dev/null; bash stubs/imap/start.sh stop' EXIT
sed -i -E "s#(key=\"EwsUrl\" value=\")[^\"]*#\1http://127.0.0.1:$EWS_PORT/EWS/Exchange.asmx#" src/bin/Debug/net48/SellaRex.exe.config
cat <<INFO
Office 365 (EWS stand-in, its log: /tmp/sellarex-ews.log): http://127.0.0.1:$EWS_PORT/EWS/Exchange.asmx
  choose Basic Authentication; sign in as admin@contoso.test / Admin365
  (mailboxes: admin@, sample@ and pstextractortest@contoso.test)
IMAP (Dovecot): server 127.0.0.1, port $IMAP_PORT, security option None
  accounts: test@example.com / secret, user2@example.com / secret2 (full@example.com / secret3: mailbox full)
Source file to add: ../shared/testdata/sample.pst
INFO
if [ -z "${DISPLAY:-}" ]; then
    MONO_IOMAP=all xvfb-run -a mono src/bin/Debug/net48/SellaRex.exe
else
    MONO_IOMAP=all mono src/bin/Debug/net48/SellaRex.exe
fi
