#!/usr/bin/env bash
# Builds the sign-in window stand-in (cef_dialog.c) into stubs/cef_dialog/bin/libcef_dialog.so.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libcef_dialog.so cef_dialog.c
