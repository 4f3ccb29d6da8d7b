#!/bin/bash
# Starts the stand-in ports on pseudo-terminals (socat) and prints their names:
#   the DMS sensor stand-in (stubs/DmsDevice) and a loopback plug that sends back all it receives
#   at 57600 bps, the speed of a serial line.
# Usage: stubs/ports.sh [sensor port] [loopback port] [DmsDevice options, e.g. --hw DMS --dist 12.5]
# Needs a built solution (dotnet build SelleLin.sln). The ports stay until the socat processes end.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dev="${1:-/dev/ttyUSB0}"; loop="${2:-/dev/ttyUSB1}"; shift 2 || shift $#
socat pty,link="$dev",raw,echo=0 EXEC:"mono $here/DmsDevice/bin/Debug/net48/DmsDevice.exe $*" &
socat pty,link="$loop",raw,echo=0 EXEC:"mono $here/DmsDevice/bin/Debug/net48/DmsDevice.exe --loopback 57600" &
for i in $(seq 50); do [ -e "$dev" ] && [ -e "$loop" ] && break; sleep 0.1; done
echo "sensor: $dev"
echo "loopback: $loop"
