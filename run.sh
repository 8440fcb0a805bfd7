#!/usr/bin/env bash
# Installs what is missing, builds, starts the stand-ins and runs the tests (./run.sh test) or the
# example (./run.sh example). See README.md.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD

if ! command -v mono >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel
fi
[ -d stubs/node_modules/s3rver ] || npm ci --prefix stubs --no-audit --no-fund

# Stand-ins: the native engine answers from the device folder, S3 is s3rver on this machine, and
# the update feed is a file. MONO_IOMAP lets the library's backslash paths resolve.
export MONO_IOMAP=all
export OEV_DEVICE_DIR=$root/stubs/device
export GLVIEW_UPDATE_URL=file://$root/stubs/update.xml
export AWS_ACCESS_KEY_ID=S3RVER AWS_SECRET_ACCESS_KEY=S3RVER
port=${S3_PORT:-4568}
export AWS_ENDPOINT_URL_S3=http://127.0.0.1:$port

s3dir=$(mktemp -d)
node stubs/s3server.js "$s3dir" "$port" GLVIEW > "$s3dir.log" 2>&1 &
s3pid=$!
trap 'kill $s3pid 2>/dev/null; rm -rf "$s3dir" "$s3dir.log"' EXIT
for _ in $(seq 50); do
  grep -q listening "$s3dir.log" && break
  kill -0 $s3pid 2>/dev/null || { cat "$s3dir.log"; exit 1; }
  sleep 0.2
done

case "${1:-test}" in
  test) dotnet test tests ;;
  example) dotnet build example && (cd example/bin/Debug/net48 && mono Example.exe) ;;
  *) echo "usage: $0 [test|example]"; exit 2 ;;
esac
