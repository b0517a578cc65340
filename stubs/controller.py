#!/usr/bin/env python3
# Stand-in for the printer's stage controller on a pseudo-terminal, for running/testing
# the program without the device.
#
# Usage: python3 stubs/controller.py LINKPATH [MEMORYFILE]
#   e.g. python3 stubs/controller.py ./COM1 /tmp/ctrl_memory.txt
# LINKPATH becomes a symlink to the pty's slave side (the program opens "COM1" in its
# working directory). MEMORYFILE holds the setting memory (default: controller_memory.txt
# beside the link); when missing it is seeded from controller_memory.txt beside this script.
# Env: CONTROLLER_LOG=1 logs commands and replies to stderr; CONTROLLER_TRACE=FILE appends
# each received command to FILE, one a line (a lone ESC is written as <ESC>).
#
# Protocol (as RS232CPort/ProcDeviceBase speak it): commands end in CR; the stand-in is
# silent except for these replies:
#   C                     -> 'R' (motion is instant, so it has always ended)
#   RP                    -> 'R' + "x,y,z" + CR      (absolute pulses)
#   IR                    -> 'R' + next memory line + CR ("EOF" once past the end)
#   VR                    -> 'R' + version line + CR
#   NS                    -> 'R' + "SURFACE ,z" + CR (z = current Z pulses)
# State kept: M dx,dy (relative), MA x,y (absolute), NC d,tx,ty,cx,cy (arc: adds tx,ty),
# O0 homes X and Y, O1 X, O2 Y, O3 Z; ZPn v stores Z slot n (1..5); P0 moves Z to 0,
# Pn (1..3) to slot n. IC clears the memory, IT rewinds its pointer, IW text writes the line
# at the pointer (replacing or appending). Everything else is taken silently.
import os
import shutil
import signal
import select
import sys
import tty

VERSION = "STANDIN CONTROLLER V1.00"
OK = b"R"

log_on = os.environ.get("CONTROLLER_LOG") == "1"
trace_path = os.environ.get("CONTROLLER_TRACE")


def log(msg):
    if log_on:
        sys.stderr.write("controller: %s\n" % msg)
        sys.stderr.flush()


def trace(cmd):
    if trace_path:
        with open(trace_path, "a") as f:
            f.write(cmd + "\n")


def ints(text):
    return [int(float(v)) for v in text.replace(" ", "").split(",") if v != ""]


class Controller:
    def __init__(self, fd, mem_path):
        self.fd = fd
        self.mem_path = mem_path
        self.x = self.y = self.z = 0
        self.slots = [0] * 6           # Z slot heights set with ZP1..ZP5 (slot 0 = Z home)
        with open(mem_path) as f:
            self.memory = [l.rstrip("\r\n") for l in f]
        self.ptr = 0

    def save(self):
        tmp = self.mem_path + ".tmp"
        with open(tmp, "w") as f:
            f.write("".join(l + "\n" for l in self.memory))
        os.replace(tmp, self.mem_path)

    def reply(self, data):
        log("-> %r" % data)
        os.write(self.fd, data)            # status letter and line in one write

    def post(self, line):
        self.reply(OK + line.encode("ascii", "replace") + b"\r")

    def command(self, cmd):
        log("<- %r" % cmd)
        trace(cmd)
        c = cmd.strip()
        try:
            if c == "C":
                self.reply(OK)
            elif c == "RP":
                self.post("%d,%d,%d" % (self.x, self.y, self.z))
            elif c == "VR":
                self.post(VERSION)
            elif c == "NS":
                self.post("SURFACE ,%d" % self.z)
            elif c == "IR":
                if self.ptr < len(self.memory):
                    line = self.memory[self.ptr]
                    self.ptr += 1
                else:
                    line = "EOF"
                self.post(line)
            elif c == "IT":
                self.ptr = 0
            elif c == "IC":
                self.memory = []
                self.ptr = 0
                self.save()
            elif cmd.lstrip().startswith("IW"):
                text = cmd.lstrip()[2:]
                if text.startswith(" "):
                    text = text[1:]
                if self.ptr < len(self.memory):
                    self.memory[self.ptr] = text
                else:
                    self.memory.append(text)
                self.ptr += 1
                self.save()
            elif c.startswith("MA"):
                self.x, self.y = ints(c[2:])[:2]
            elif c.startswith("M "):
                dx, dy = ints(c[1:])[:2]
                self.x += dx
                self.y += dy
            elif c.startswith("NC"):
                v = ints(c[2:])
                self.x += v[1]
                self.y += v[2]
            elif c.startswith("ZP") and c[2:3].isdigit():
                n = int(c[2])
                if 1 <= n <= 5:
                    self.slots[n] = ints(c[3:])[0]
            elif len(c) == 2 and c[0] == "P" and c[1] in "0123":
                self.z = self.slots[int(c[1])]
            elif len(c) == 2 and c[0] == "O" and c[1] in "0123":
                if c[1] in "01":
                    self.x = 0
                if c[1] in "02":
                    self.y = 0
                if c[1] == "3":
                    self.z = 0
            # anything else (S, ZS, RS, R0/R1, W, TP, OF, PO, ...) is taken silently
        except (ValueError, IndexError):
            log("ignored malformed command %r" % cmd)


def main():
    if len(sys.argv) < 2:
        sys.stderr.write("usage: controller.py LINKPATH [MEMORYFILE]\n")
        return 2
    link = sys.argv[1]
    mem_path = sys.argv[2] if len(sys.argv) > 2 else os.path.join(
        os.path.dirname(os.path.abspath(link)), "controller_memory.txt")
    if not os.path.exists(mem_path):
        seed = os.path.join(os.path.dirname(os.path.abspath(__file__)), "controller_memory.txt")
        shutil.copyfile(seed, mem_path)

    master, slave = os.openpty()
    tty.setraw(slave)                      # no echo, no CR/LF translation
    # The slave fd stays open for the whole life of the stand-in, so the program's
    # close/reopen of the port never leaves the master without a slave (EIO).
    slave_name = os.ttyname(slave)

    if os.path.lexists(link):
        if not os.path.islink(link):
            sys.stderr.write("controller: %s exists and is not a symlink\n" % link)
            return 1
        os.unlink(link)
    os.symlink(slave_name, link)
    log("%s -> %s, memory %s" % (link, slave_name, mem_path))

    def stop(signum, frame):
        raise SystemExit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    ctl = Controller(master, mem_path)
    buf = bytearray()
    try:
        while True:
            if not select.select([master], [], [], 1.0)[0]:
                continue
            for b in os.read(master, 4096):
                if b == 0x0D:                  # end of command
                    ctl.command(buf.decode("ascii", "replace"))
                    buf.clear()
                elif b == 0x1B:                # lone ESC: stop request, drop partial command
                    log("<- ESC")
                    trace("<ESC>")
                    buf.clear()
                elif b < 0x20 or b == 0x7F:    # LF, XON/XOFF, other stray control bytes
                    continue
                else:
                    buf.append(b)
    finally:
        try:
            if os.path.islink(link) and os.readlink(link) == slave_name:
                os.unlink(link)
        except OSError:
            pass
    return 0


if __name__ == "__main__":
    sys.exit(main())
