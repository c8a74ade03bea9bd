#!/usr/bin/env bash
# Builds the program and starts it with the stand-ins from stubs/: the printer (CUPS with a PDF
# queue) and the instrument on /dev/ttyUSB0. Arguments go to the instrument stand-in, such as
# --rate 5 --beat-error 0.4. Headless: xvfb-run -a ./start.sh; on a desktop: ./start.sh
set -e
cd "$(dirname "$0")"
dotnet build src/Chronoport.csproj -v q -nologo
gcc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
bash stubs/printer.sh
python3 stubs/instrument.py "$@" &
trap 'kill $!' EXIT
case "${LANG:-}" in
    ??_*) ;;
    *) export LANG=en_US.UTF-8 ;;
esac
cd src/bin/Debug/net48
LD_PRELOAD="$OLDPWD/stubs/ptyioctl.so" mono Chronoport.exe
