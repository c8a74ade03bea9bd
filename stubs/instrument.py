#!/usr/bin/env python3
"""Stand-in for the watch-timing instrument on its serial port.

It plays the device on a pseudo-terminal linked at a port name that Mono's SerialPort lists
(/dev/ttyUSB0 unless --port names another; Mono opens it with the preload library
stubs/ptyioctl.so). It speaks the protocol the program reads: a start byte (0x55) makes it stream
frames until a stop byte (0x33). The frames come from a simulated watch whose rate (s/day) and
beat error (ms) are given on the command line: one graphics frame (one chronogram column) a beat,
the seven value frames each second, and text frames for the log.
"""
import argparse
import fcntl
import math
import os
import random
import select
import signal
import sys
import time
import tty

START, STOP = 0x55, 0x33
GRAPHICS, BEAT_RATE, BEAT_ERROR, PERIOD, PROGRESS, BEAT_NUMBER, SELECTED_BEAT, MODE = range(8)
TEXT = 10
CLEAR_SCREEN = b'\x02'
ROWS = 64
MS_PER_ROW = 0.1
WINDOW = 60          # beats the values are averaged over
CYCLE = 600          # beats of one full measurement (progress 100 %)


def frame(kind, payload):
    """0xFE, type, payload, 0xFF, payload length, 0x55 XOR every payload byte."""
    checksum = 0x55
    for b in payload:
        checksum ^= b
    return bytes([0xFE, kind]) + payload + bytes([0xFF, len(payload), checksum])


class Watch:
    """A balance wheel beating bph times an hour, gaining rate s/day, with a beat error in ms."""

    def __init__(self, bph, rate, beat_error, seed):
        self.nominal = 3600.0 / bph * 1000.0            # ms between beats
        self.actual = self.nominal * (1.0 - rate / 86400.0)
        self.beat_error = beat_error
        self.random = random.Random(seed)
        self.number = 0
        self.time = 0.0
        self.times = []

    def beat(self):
        """Advance one beat; tick and tock intervals differ by twice the beat error."""
        sign = 1 if self.number % 2 == 0 else -1
        self.time += self.actual + sign * self.beat_error + self.random.gauss(0.0, 0.01)
        self.number += 1
        self.times = (self.times + [self.time])[-(WINDOW + 1):]
        return self.time

    def column(self):
        """One chronogram column: the beat's offset from the nominal grid, folded into 64 rows with
        no offset in the middle row."""
        offset = self.time - self.number * self.nominal
        row = (int(math.floor(offset / MS_PER_ROW)) + ROWS // 2) % ROWS
        block = bytearray(8)
        block[row >> 3] |= 1 << (row & 7)
        return bytes(block)

    def measured(self):
        """Rate, beat error and period as the instrument works them out from the beats seen."""
        intervals = [b - a for a, b in zip(self.times, self.times[1:])]
        if len(intervals) < 2:
            return None
        mean = sum(intervals) / len(intervals)
        ticks, tocks = intervals[0::2], intervals[1::2]
        error = abs(sum(ticks) / len(ticks) - sum(tocks) / len(tocks)) / 2.0
        rate = (self.nominal - mean) / self.nominal * 86400.0
        return rate, error, 2.0 * mean


class Instrument:
    def __init__(self, master, args):
        self.master = master
        self.args = args
        self.streaming = False
        self.watch = None
        self.next_beat = 0.0
        self.next_values = 0.0

    def send(self, kind, payload):
        try:
            os.write(self.master, frame(kind, payload))
        except BlockingIOError:
            pass    # nobody reads: the frame is lost, as on a real line

    def text(self, kind, value):
        self.send(kind, value.encode('ascii'))

    def start(self, now):
        self.watch = Watch(self.args.bph, self.args.rate, self.args.beat_error, self.args.seed)
        self.streaming = True
        self.next_beat = now
        self.next_values = now
        self.send(TEXT, CLEAR_SCREEN + ('Watch timing\n%d bph\n' % self.args.bph).encode('ascii'))
        self.text(MODE, '%d bph' % self.args.bph)

    def values(self):
        watch = self.watch
        measured = watch.measured()
        if measured is not None:
            rate, error, period = measured
            self.text(BEAT_RATE, '%+.1f s/d' % rate)
            self.text(BEAT_ERROR, '%.1f ms' % error)
            self.text(PERIOD, '%.3f ms' % period)
        else:
            self.text(BEAT_RATE, '--')
            self.text(BEAT_ERROR, '--')
            self.text(PERIOD, '--')
        self.text(PROGRESS, '%d %%' % min(100, watch.number * 100 // CYCLE))
        self.text(BEAT_NUMBER, str(watch.number))
        self.text(SELECTED_BEAT, str(max(0, watch.number - WINDOW)))
        self.text(MODE, '%d bph' % self.args.bph)
        if measured is not None:
            # A literal backslash-t is the log's tab.
            self.text(TEXT, 'Beat %d\\t%+.1f s/d\\t%.1f ms\n' % (watch.number, measured[0], measured[1]))

    def tick(self, now):
        if not self.streaming:
            return
        while now >= self.next_beat:
            self.watch.beat()
            self.send(GRAPHICS, self.watch.column())
            self.next_beat += self.watch.nominal / 1000.0
        if now >= self.next_values:
            self.values()
            self.next_values += 1.0

    def command(self, data, now):
        for b in data:
            if b == START:
                self.start(now)
            elif b == STOP:
                self.streaming = False


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', default='/dev/ttyUSB0', help='link the device is reached at')
    parser.add_argument('--rate', type=float, default=5.0, help='gain in seconds a day')
    parser.add_argument('--beat-error', type=float, default=0.4, help='beat error in ms')
    parser.add_argument('--bph', type=int, default=21600, help='beats an hour')
    parser.add_argument('--seed', type=int, default=1, help='seed of the timing noise')
    args = parser.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)
    tty.setraw(master)
    fcntl.fcntl(master, fcntl.F_SETFL, fcntl.fcntl(master, fcntl.F_GETFL) | os.O_NONBLOCK)
    if os.path.lexists(args.port):
        os.unlink(args.port)
    os.symlink(os.ttyname(slave), args.port)
    print('instrument on %s (%s)' % (args.port, os.ttyname(slave)), flush=True)
    instrument = Instrument(master, args)
    signal.signal(signal.SIGTERM, lambda signum, stack: sys.exit(0))
    try:
        while True:
            ready, _, _ = select.select([master], [], [], 0.02)
            now = time.monotonic()
            if ready:
                try:
                    instrument.command(os.read(master, 256), now)
                except (BlockingIOError, OSError):
                    pass
            instrument.tick(now)
    except KeyboardInterrupt:
        pass
    finally:
        os.unlink(args.port)


if __name__ == '__main__':
    main()
