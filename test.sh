#!/bin/bash
# Builds every part and runs the tests; each test project writes TestResults/results.trx.
set -e
cd "$(dirname "$0")"
rm -rf tests/*/TestResults
dotnet build TelneniaNorrevan.slnx
trap scripts/api-stop.sh EXIT
bash scripts/api-start.sh
dotnet test TelneniaNorrevan.slnx --no-build --logger "trx;LogFileName=results.trx"
