#!/usr/bin/env python3
"""Board stand-in: a board running the V2 loader at the other end of a serial line.

Not a rebuilt device: a pseudo-terminal linked at --port (a name that Mono's GetPortNames lists,
under /dev/ttyUSB* or /dev/ttyACM*) that speaks the loader's telegrams
    0xAA 0x55 | source | destination | function code | data length (2) | data | CRC (2)
(numbers most significant byte first, CRC-16 0xA001/0xFFFF over source .. last data byte).
It starts in application mode, where telegrams go unanswered and the text line
"DIAGnostic:SOFTreboot" (P15) or "DIAGnostic:SYSTem:REBoot 7" (P22) reboots it into the loader;
--loader starts it in the loader, as after a manual restart. Slaves 0 to 7 sit behind it
(0xF3 selects one, 0xF0 forwards to it). Flash contents are really kept. With --usb VID:PID it
enters itself in the WMI stand-in's device table (WMI_DEVICE_TABLE, default
/tmp/wmi-devices.txt) while it runs. Each command it handles is logged to stderr.
"""
import argparse
import os
import pty
import select
import signal
import struct
import sys
import tty

REBOOT_COMMANDS = ("DIAGnostic:SOFTreboot", "DIAGnostic:SYSTem:REBoot 7")
# Error codes of the error-code telegram (function code 0xFF, data [refused function code, code]).
ERROR_UNKNOWN_COMMAND, ERROR_OUT_OF_RANGE, ERROR_UNKNOWN_SLAVE = 1, 2, 3

# Internal flash: vector table, then code, contiguous; file offsets of both in the image.
VECTOR_TABLE_ADDRESS, VECTOR_TABLE_LENGTH, VECTOR_TABLE_OFFSET = 0x08008000, 0x400, 0
CODE_ADDRESS, CODE_LENGTH, CODE_OFFSET = 0x08008400, 0x77C00, 0x400
EXTERNAL_ADDRESS, EXTERNAL_LENGTH, EXTERNAL_OFFSET = 0x00000000, 0x100000, 0
# Maximum packet length, packet timeout (ms), erase timeout (ms; per MiB for the external flash).
INTERNAL_TIMING = (512, 1000, 3000)
EXTERNAL_TIMING = (1024, 1000, 3000)


def crc16(data):
    crc = 0xFFFF
    for byte in data:
        crc ^= byte
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def telegram(source, destination, function_code, data):
    body = bytes([source, destination, function_code]) + struct.pack(">H", len(data)) + data
    return b"\xaa\x55" + body + struct.pack(">H", crc16(body))


class Refused(Exception):
    def __init__(self, code):
        self.code = code


class Loader:
    """One loader (the host board's or a slave's) with its own flash."""

    def __init__(self, name, version):
        self.name, self.version = name, version
        self.flash = {VECTOR_TABLE_ADDRESS: bytearray(b"\xff" * (VECTOR_TABLE_LENGTH + CODE_LENGTH)),
                      EXTERNAL_ADDRESS: bytearray(b"\xff" * EXTERNAL_LENGTH)}

    def region(self, address, length):
        for start, memory in self.flash.items():
            if start <= address and address + length <= start + len(memory):
                return memory, address - start
        raise Refused(ERROR_OUT_OF_RANGE)

    def handle(self, function_code, data):
        """Carries out one command; returns the reply's data or raises Refused."""
        if function_code == 0x00:
            return b""
        if function_code == 0x02:
            return self.version.encode("ascii")
        if function_code == 0x01 and data == b"\x00":
            return struct.pack(">hhh6i", *INTERNAL_TIMING, VECTOR_TABLE_ADDRESS, VECTOR_TABLE_LENGTH,
                               VECTOR_TABLE_OFFSET, CODE_ADDRESS, CODE_LENGTH, CODE_OFFSET)
        if function_code == 0x01 and data == b"\x01":
            return struct.pack(">hhh3i", *EXTERNAL_TIMING, EXTERNAL_ADDRESS, EXTERNAL_LENGTH, EXTERNAL_OFFSET)
        if function_code in (0x0A, 0x04) and len(data) == 8:
            address, length = struct.unpack(">iI", data)
            memory, offset = self.region(address, length)
            if function_code == 0x04:
                return struct.pack(">H", crc16(memory[offset:offset + length]))
            memory[offset:offset + length] = b"\xff" * length
            return b""
        if function_code == 0x0B and len(data) >= 4:
            memory, offset = self.region(struct.unpack(">i", data[:4])[0], len(data) - 4)
            memory[offset:offset + len(data) - 4] = data[4:]
            return b""
        if function_code in (0x0C, 0x0F):
            return b""
        raise Refused(ERROR_UNKNOWN_COMMAND)


class Board:
    def __init__(self, in_loader):
        self.in_loader = in_loader
        self.host = Loader("host", "V2.1 HOST")
        self.slaves = {}
        self.slave_id = None
        self.buffer = b""

    def log(self, text):
        print(text, file=sys.stderr, flush=True)

    def receive(self, data):
        """Takes bytes from the line; returns the bytes to answer."""
        self.buffer += data
        return self.loader_input() if self.in_loader else self.application_input()

    def application_input(self):
        while b"\n" in self.buffer:
            line, self.buffer = self.buffer.split(b"\n", 1)
            text = line.decode("ascii", "replace").strip()
            if text in REBOOT_COMMANDS:
                self.log("application: %s, rebooting into the loader" % text)
                self.in_loader, self.slave_id = True, None
                self.buffer = b""
        return b""

    def loader_input(self):
        replies = b""
        while True:
            head = self.buffer.find(b"\xaa\x55")
            if head < 0:
                self.buffer = self.buffer[-1:] if self.buffer.endswith(b"\xaa") else b""
                return replies
            self.buffer = self.buffer[head:]
            if len(self.buffer) < 7:
                return replies
            end = 9 + struct.unpack(">H", self.buffer[5:7])[0]
            if len(self.buffer) < end:
                return replies
            frame, self.buffer = self.buffer[:end], self.buffer[end:]
            if struct.unpack(">H", frame[-2:])[0] != crc16(frame[2:-2]):
                self.log("loader: CRC error, telegram dropped")
                continue
            source, destination, function_code, data = frame[2], frame[3], frame[4], frame[7:-2]
            try:
                reply = self.command(function_code, data)
            except Refused as refused:
                self.log("loader: 0x%02X refused with error code %d" % (function_code, refused.code))
                function_code, reply = 0xFF, bytes([function_code, refused.code])
            replies += telegram(destination, source, function_code, reply)
            if function_code == 0x0F:
                self.log("host: running the application")
                self.in_loader = False
                return replies

    def command(self, function_code, data):
        if function_code == 0xF3:
            if len(data) != 2 or data[0] != 1 or data[1] > 7:
                raise Refused(ERROR_UNKNOWN_SLAVE)
            self.slave_id = data[1]
            self.slaves.setdefault(data[1], Loader("slave %d" % data[1], "V2.0 SLAVE%d" % data[1]))
            self.log("host: 0xF3 forwarding to slave %d" % data[1])
            return b""
        if function_code == 0xF0:
            if self.slave_id is None or len(data) < 2:
                raise Refused(ERROR_UNKNOWN_SLAVE)
            slave = self.slaves[self.slave_id]
            reply = slave.handle(data[1], data[2:])
            self.log("%s: 0x%02X %s" % (slave.name, data[1], describe(data[1], data[2:])))
            return bytes([self.slave_id, data[1]]) + reply
        reply = self.host.handle(function_code, data)
        self.log("host: 0x%02X %s" % (function_code, describe(function_code, data)))
        return reply


def describe(function_code, data):
    if function_code in (0x0A, 0x04):
        return "address 0x%08X length %d" % struct.unpack(">iI", data)
    if function_code == 0x0B:
        return "address 0x%08X, %d bytes" % (struct.unpack(">i", data[:4])[0], len(data) - 4)
    return data.hex()


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", required=True, help="link to create, e.g. /dev/ttyACM0")
    parser.add_argument("--loader", action="store_true", help="start in the loader (after a manual restart)")
    parser.add_argument("--usb", metavar="VID:PID", help="enter the port in the WMI stand-in's device table")
    args = parser.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.port):
        os.unlink(args.port)
    os.symlink(os.ttyname(slave), args.port)
    table = os.environ.get("WMI_DEVICE_TABLE", "/tmp/wmi-devices.txt")
    entry = ""
    if args.usb:
        vid, pid = args.usb.split(":")
        entry = "USB\\VID_%s&PID_%s&REV_0200\tUSB Serial Device (%s)\n" % (vid, pid, args.port)
        with open(table, "a") as f:
            f.write(entry)

    def stop(*_):
        os.unlink(args.port)
        if entry and os.path.exists(table):
            with open(table) as f:
                lines = [line for line in f if line != entry]
            with open(table, "w") as f:
                f.writelines(lines)
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    board = Board(args.loader)
    board.log("board: %s -> %s, %s" % (args.port, os.ttyname(slave), "loader" if args.loader else "application"))
    while True:
        select.select([master], [], [])
        reply = board.receive(os.read(master, 65536))
        if reply:
            os.write(master, reply)


if __name__ == "__main__":
    main()
