#!/usr/bin/env python3
"""Stand-in for the pinger receiver on the serial port: no receiver can be had here.

Makes a pty, links it at LINK (the port name the program opens, e.g. COM6 in its working folder)
and answers as the program reads a receiver: "R" gets the menu up to "Select...", "A" the
activation text ("Tag ... Pulses ... s"); each time the program opens the port it gets a banner
with "Version", then, while the port stays open, detection frames for the tags in range.

CONTROL is a text file, read again before every frame: one line "CODE PERIOD" per tag in range
(e.g. "5101 1.500"); no such line keeps the receiver silent; a line "fail" makes it ignore R and A,
so that the activation exchange fails; a line "mute" keeps the banner back.

usage: pinger.py LINK CONTROL
"""
import ctypes, os, select, sys, termios, time, tty

IN_OPEN, IN_CLOSE = 0x20, 0x08 | 0x10
FRAME_INTERVAL = 0.25


def control(path):
    try:
        with open(path) as f:
            words = [line.split() for line in f]
    except OSError:
        words = []
    return ["fail"] in words, [w for w in words if len(w) == 2], ["mute"] in words


def main(link, control_path):
    master, slave = os.openpty()
    tty.setraw(slave)
    os.set_blocking(master, False)
    slave_path = os.ttyname(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(slave_path, link)
    libc = ctypes.CDLL(None, use_errno=True)
    watch = libc.inotify_init()
    libc.inotify_add_watch(watch, slave_path.encode(), IN_OPEN | IN_CLOSE)
    print("receiver on", link, "->", slave_path, flush=True)

    def send(text):
        try:
            os.write(master, text.encode())
        except BlockingIOError:
            pass  # the program is not reading: its buffer is full

    opens, banner_at, next_frame = 0, None, 0.0
    while True:
        ready, _, _ = select.select([master, watch], [], [], 0.05)
        if watch in ready:
            data = os.read(watch, 4096)
            while data:
                mask, name_len = int.from_bytes(data[4:8], "little"), int.from_bytes(data[12:16], "little")
                data = data[16 + name_len:]
                if mask & IN_OPEN:
                    opens += 1
                    banner_at = time.time() + 0.2
                elif mask & IN_CLOSE and opens > 0:
                    opens -= 1
                    if opens == 0:
                        termios.tcflush(slave, termios.TCIFLUSH)  # a closed port keeps nothing
        if master in ready:
            received = os.read(master, 1024)
            if not control(control_path)[0]:
                if b"R" in received:
                    send("\r\nMain Menu\r\n A - Activate\r\nSelect...\r\n")
                if b"A" in received:
                    send("Activating Tag\r\n8 Pulses sent\r\n")
        now = time.time()
        if opens > 0 and banner_at is not None and now >= banner_at:
            if not control(control_path)[2]:
                send("\r\nAcoustic Receiver Version 1.0\r\n")
            banner_at, next_frame = None, now + FRAME_INTERVAL
        elif opens > 0 and banner_at is None and now >= next_frame:
            for code, period in control(control_path)[1]:
                send("Code=%s CRC=OK\r\nPI=%ss SNR=20\r\nData CRC=OK\r\nPI=%ss SNR=20\r\n" % (code, period, period))
            next_frame = now + FRAME_INTERVAL


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2])
