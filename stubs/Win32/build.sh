#!/usr/bin/env bash
# Builds the Win32 entry-point stand-in (win32.c) into stubs/Win32/bin/libwin32.so; the projects
# whose .config maps a Windows DLL to it copy it into their output folder.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libwin32.so win32.c -ldl
