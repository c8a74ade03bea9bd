#!/usr/bin/env bash
# Stand-in for a printer: CUPS with Debian's cups-pdf queue "PDF", made the default printer.
# What the program prints lands as PDF files in ~/PDF. Needs the Debian packages cups and
# printer-driver-cups-pdf; run as root.
set -e
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E
lpadmin -d PDF
