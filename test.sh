#!/usr/bin/env bash
# The test command: installs what this machine lacks, builds every project and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete ca-certificates-mono
fi

dotnet build Talmevel.slnx
dotnet test Talmevel.slnx --no-build
