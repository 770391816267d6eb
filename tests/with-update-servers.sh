#!/usr/bin/env bash
# Runs COMMAND against update servers on this machine: Debian's vsftpd stands in
# for the FTP update server, Debian's OpenSSH server for the SFTP update server.
# Needs root. Exits with COMMAND's status.
set -euo pipefail
[ $# -gt 0 ] || { echo "usage: $0 COMMAND..." >&2; exit 2; }
root=$(cd "$(dirname "$0")/.." && pwd)
user=update-user
pass=$(sed -n 's/.*ftpPass = "\(.*\)";.*/\1/p' "$root/src/SellaVia.Update/UpdateEnvironment.cs")

if [ ! -x /usr/sbin/vsftpd ] || [ ! -x /usr/sbin/sshd ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq vsftpd openssh-server >/dev/null
fi

if ! id "$user" >/dev/null 2>&1; then
  useradd -m -s /bin/bash "$user"
  echo "$user:$pass" | chpasswd
fi
home=$(getent passwd "$user" | cut -d: -f6)
mkdir -p "$home/ftp/product-updates/InfoFiles"
cp "$root/tests/UpdateInfo.xml" "$home/ftp/product-updates/InfoFiles/UpdateInfo.xml"
sed '/<Link /d' "$root/tests/UpdateInfo.xml" > "$home/ftp/product-updates/InfoFiles/WithoutLink.xml"
chown -R "$user:" "$home/ftp"

tmp=$(mktemp -d)
pids=()
cleanup() { kill "${pids[@]}" 2>/dev/null || true; rm -rf "$tmp"; }
trap cleanup EXIT

waitForPort() {
  for _ in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "no server answers on port $1; see $2" >&2
  cat "$2" >&2
  exit 1
}

mkdir -p /var/run/vsftpd/empty
cat > "$tmp/vsftpd.conf" <<CONF
listen=YES
listen_address=127.0.0.1
background=NO
anonymous_enable=NO
local_enable=YES
pam_service_name=vsftpd
secure_chroot_dir=/var/run/vsftpd/empty
CONF
/usr/sbin/vsftpd "$tmp/vsftpd.conf" >"$tmp/vsftpd.log" 2>&1 &
pids+=($!)
waitForPort 21 "$tmp/vsftpd.log"

mkdir -p /run/sshd
ssh-keygen -q -t ed25519 -N "" -f "$tmp/host_key"
cat > "$tmp/sshd_config" <<CONF
ListenAddress 127.0.0.1
HostKey $tmp/host_key
PasswordAuthentication yes
UsePAM no
Subsystem sftp internal-sftp
PidFile $tmp/sshd.pid
CONF
/usr/sbin/sshd -D -f "$tmp/sshd_config" -E "$tmp/sshd.log" &
pids+=($!)
waitForPort 22 "$tmp/sshd.log"

export SELLAVIA_UPDATE_SFTPHOST=127.0.0.1
export SELLAVIA_UPDATE_SFTPHOSTKEY=$(ssh-keygen -lf "$tmp/host_key.pub" -E sha256 | cut -d" " -f2)
export SELLAVIA_UPDATE_FTPPATH=ftp://127.0.0.1/ftp/product-updates/InfoFiles/UpdateInfo.xml
status=0
"$@" || status=$?
exit $status
