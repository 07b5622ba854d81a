#!/usr/bin/env bash
# stubs/pgvector/install.sh: builds and installs the stand-in for pgvector (the `vector` extension) into this machine's
# PostgreSQL 15. pgvector is not packaged for Debian's PostgreSQL 15 and no registry serves it, so .ci/run and the
# README's setup call this script instead. Idempotent: installs postgresql-15 and postgresql-server-dev-15 only when
# they are missing, then `make && make install` (PGXS). Needs root (or sudo) for apt-get and the install step.
set -euo pipefail
cd "$(dirname "$0")"

PG_BIN=/usr/lib/postgresql/15/bin
SUDO=
if [ "$(id -u)" -ne 0 ]; then SUDO=sudo; fi

need=()
[ -x "$PG_BIN/initdb" ] || need+=(postgresql-15)
{ [ -x "$PG_BIN/pg_config" ] && [ -f /usr/include/postgresql/15/server/postgres.h ]; } || need+=(postgresql-server-dev-15)
command -v make >/dev/null || need+=(make)
command -v gcc >/dev/null || need+=(gcc)
if [ ${#need[@]} -gt 0 ]; then
  $SUDO apt-get update
  $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi

make PG_CONFIG="$PG_BIN/pg_config"
$SUDO make install PG_CONFIG="$PG_BIN/pg_config"
