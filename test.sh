#!/usr/bin/env bash
# The test command: installs what this machine lacks, builds every project, starts the stand-in
# video platform (stubs/PlatformServer) on https://localhost:443, runs the tests and stops the server.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete ca-certificates-mono
fi

# A certificate for localhost, trusted by the machine and, through ca-certificates-mono, by Mono.
cert=/usr/local/share/ca-certificates/talmevel-platform-localhost.crt
key=/usr/local/share/talmevel-platform/localhost.key
if [ ! -f "$cert" ] || [ ! -f "$key" ]; then
    mkdir -p "$(dirname "$key")"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
        -addext subjectAltName=DNS:localhost -keyout "$key" -out "$cert"
    update-ca-certificates
fi

dotnet build Talmevel.slnx

export PLATFORM_STORAGE="$PWD/.platform-storage"
rm -rf "$PLATFORM_STORAGE"
dotnet stubs/PlatformServer/bin/Debug/net10.0/PlatformServer.dll \
    --CertFile "$cert" --KeyFile "$key" --Storage "$PLATFORM_STORAGE" &
server=$!
trap 'kill "$server" 2>/dev/null || true' EXIT
for _ in $(seq 60); do
    curl -s -o /dev/null https://localhost/ && break
    kill -0 "$server" || exit 1
    sleep 1
done

# The tests keep the preferences file in a scratch folder, not in the user's own.
XDG_CONFIG_HOME="$PWD/.test-config" dotnet test Talmevel.slnx --no-build
