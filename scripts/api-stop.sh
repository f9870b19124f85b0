#!/bin/bash
# Ends the nginx and mono-fastcgi-server4 that scripts/api-start.sh started, by their PIDs.
run=/tmp/norrevan-api
for name in nginx fastcgi; do
  if [ -f $run/$name.pid ]; then
    kill $(cat $run/$name.pid) 2>/dev/null || true
    rm -f $run/$name.pid
  fi
done
