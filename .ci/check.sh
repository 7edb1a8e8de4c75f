#!/usr/bin/env bash
# Full compile of all of src/ in a private copy (so that several people can check at once):
#   bash .ci/check.sh NAME   -> errors in /tmp/check-NAME/errors.txt
set -u
name=${1:-me}; here=$(cd "$(dirname "$0")/.." && pwd); dst=/tmp/check-$name
mkdir -p "$dst"
rsync -a --delete --exclude bin --exclude obj --exclude .git "$here/" "$dst/"
dotnet build "$dst/src/Program.csproj" -p:FullBuild=true -nologo -v:q -clp:NoSummary > "$dst/build.txt" 2>&1
grep -E ": error " "$dst/build.txt" | sed "s#$dst/##" | sort -u > "$dst/errors.txt"
echo "$(wc -l < "$dst/errors.txt") errors -> $dst/errors.txt"
