#!/bin/sh
# Stand-in for the vendor's download server: publishes the MD5 sum of FOLDER/velririo.img
# as velririo.img.md5sum and serves FOLDER on 127.0.0.1.
# Usage: sh stubs/serve-install-data.sh FOLDER [PORT]
set -e
md5sum "$1/velririo.img" | cut -d ' ' -f 1 > "$1/velririo.img.md5sum"
exec python3 -m http.server --bind 127.0.0.1 --directory "$1" "${2:-8000}"
