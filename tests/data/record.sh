#!/bin/sh
# Test program: records its folder, arguments and process id, then runs until it is ended.
echo "$PWD|$*" >> runs.txt
echo $$ > pid.txt
exec sleep 60
