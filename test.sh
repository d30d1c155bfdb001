#!/usr/bin/env bash
# Builds the library, the stand-ins and the tests, prepares the PostgreSQL database and runs the tests.
set -e
here=$(cd "$(dirname "$0")" && pwd)
DB=alridor_test bash "$here/db.sh"
export MONO_IOMAP=all
dotnet test "$here/AlriDor.WebControls.slnx" "$@"
