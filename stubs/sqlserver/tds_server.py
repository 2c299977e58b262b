# Stand-in for Microsoft SQL Server for local runs and tests; not a real server.
# Speaks just enough TDS 7.4 for System.Data.SqlClient and keeps its data in an
# in-memory sqlite3 database. Usage: python3 tds_server.py PORT [SCHEMA.sql ...]
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import threading

LOCK = threading.Lock()
DB = sqlite3.connect(":memory:", check_same_thread=False, isolation_level=None)
PROCS = {}  # lower-case name -> (parameter names, body)
COLLATION = bytes.fromhex("0904d00034")  # Latin1_General_CI_AS


class SqlError(Exception):
    def __init__(self, number, text):
        Exception.__init__(self, text)
        self.number = number


# ---- T-SQL to sqlite ----
SKIP = r"'(?:[^']|'')*'|\[(?:\]\]|[^\]])*\]|--[^\n]*|/\*.*?\*/"
CODE = re.compile("(" + SKIP + r")|\bconvert\s*\(\s*(\w+)\s*(?:\(\s*(\w+)\s*\))?\s*,|(\w)\s*\(\s*max\s*\)", re.I | re.S)
TOK = re.compile(SKIP + r"|'.*|@\w+|\w+|\s+|.", re.S)


def _code(m):
    if m.group(1):
        return m.group(1)
    if m.group(2):
        n = m.group(3)
        return "tsql_convert('%s', %s, " % (m.group(2).lower(), n if n and n.isdigit() else -1)
    return m.group(4)


def translate(sql):
    toks = TOK.findall(CODE.sub(_code, sql))
    toks = [t for i, t in enumerate(toks) if not (t in ("N", "n") and toks[i + 1:i + 2] and toks[i + 1][0] == "'")]
    out, strs, stack = [], set(), []

    def sig(seq, start, step):
        i = start
        while 0 <= i < len(seq) and (seq[i].isspace() or seq[i][:2] in ("--", "/*")):
            i += step
        return i if 0 <= i < len(seq) else None

    for i, t in enumerate(toks):
        if t[:2] in ("--", "/*"):
            t = " "
        elif t[0] == "[":
            t = '"' + t[1:-1].replace("]]", "]").replace('"', '""') + '"'
        elif t[0] == "@":
            t = t.lower()
        elif t == "(":
            p = sig(out, len(out) - 1, -1)
            stack.append(p is not None and out[p].lower() == "tsql_convert")
        elif t == ")":
            if stack and stack.pop():
                strs.add(len(out))
        elif t == "+":
            p, n = sig(out, len(out) - 1, -1), sig(toks, i + 1, 1)
            if p in strs or (n is not None and (toks[n][0] == "'" or toks[n].lower() == "tsql_convert")):
                t = "||"
        if t[0] == "'":
            strs.add(len(out))
        out.append(t)
    return "".join(out)


def split_top(sql, sep):
    """Split on sep outside quotes, brackets and parentheses."""
    parts, cur, depth = [], [], 0
    for t in TOK.findall(sql):
        depth += (t == "(") - (t == ")")
        if t == sep and depth == 0:
            parts.append("".join(cur))
            cur = []
        else:
            cur.append(t)
    parts.append("".join(cur))
    return [p for p in parts if p.strip()]


def getdate():
    return datetime.datetime.now().strftime("%Y-%m-%d %H:%M:%S.%f")[:-3]


def tsql_convert(typ, n, value, style=None):
    if value is None:
        return None
    s = str(value)
    if style in (21, 121, 108):
        d = datetime.datetime.fromisoformat(s)
        s = d.strftime("%H:%M:%S") if style == 108 else d.strftime("%Y-%m-%d %H:%M:%S.%f")[:-3]
    return s[:n] if n > 0 else s


DB.create_function("getdate", 0, getdate)
DB.create_function("tsql_convert", -1, tsql_convert)

LEAD = r"(?:\s|--[^\n]*\n|/\*.*?\*/)*"
PROC_RE = re.compile(LEAD + r"create\s+proc(?:edure)?\s+((?:\[[^\]]*\]|[\w.$#])+)(.*?)\bas\b(.*)$", re.I | re.S)
EXEC_RE = re.compile(LEAD + r"exec(?:ute)?\s+((?:\[[^\]]*\]|[\w.$#])+)(.*)$", re.I | re.S)


def proc_key(name):
    return name.replace("[", "").replace("]", "").split(".")[-1].lower()


def run_batch(sql, params):
    """Run T-SQL text; returns a list of (columns or None, rows, rowcount)."""
    m = PROC_RE.match(sql)
    if m:
        names = [p.lower() for p in re.findall(r"@(\w+)", m.group(2))]
        PROCS[proc_key(m.group(1))] = (names, m.group(3))
        return [(None, [], -1)]
    results = []
    for stmt in split_top(sql, ";"):
        m = EXEC_RE.match(stmt)
        if m:
            args = {}
            names = PROCS.get(proc_key(m.group(1)), ([], ""))[0]
            for pos, arg in enumerate(split_top(m.group(2), ",")):
                a = re.match(r"\s*@(\w+)\s*=(.*)$", arg, re.S)
                name, expr = (a.group(1).lower(), a.group(2)) if a else (names[pos] if pos < len(names) else "p%d" % pos, arg)
                args[name] = execute("SELECT " + expr, params)[1][0][0]
            results += run_proc(m.group(1), args)
        else:
            results.append(execute(stmt, params))
    return results


def run_proc(name, args):
    if proc_key(name) not in PROCS:
        raise SqlError(2812, "Could not find stored procedure '%s'." % name)
    names, body = PROCS[proc_key(name)]
    params = dict((n, None) for n in names)
    params.update(args)
    return run_batch(body, params)


def execute(stmt, params):
    cur = DB.cursor()
    try:
        cur.execute(translate(stmt), params)
        if cur.description is None:
            return None, [], cur.rowcount
        rows = cur.fetchall()
        return [d[0] for d in cur.description], rows, len(rows)
    except sqlite3.Error as e:
        text = str(e)
        if isinstance(e, sqlite3.IntegrityError) and "UNIQUE" in text:
            raise SqlError(2601, "Cannot insert duplicate key row (%s)." % text)
        for prefix, number, fmt in (("no such table: ", 208, "Invalid object name '%s'."),
                                    ("no such column: ", 207, "Invalid column name '%s'.")):
            if text.startswith(prefix):
                raise SqlError(number, fmt % text[len(prefix):])
        raise SqlError(50000, text)
    finally:
        cur.close()


# ---- TDS encoding ----
def us(s):  # UCS-2 text
    return (s or "").encode("utf-16-le")


def b_varchar(s):
    return bytes([len(s or "")]) + us(s)


def token(tok, body):
    return bytes([tok]) + struct.pack("<H", len(body)) + body


def envchange(kind, new, old):
    if kind == 7:
        return token(0xE3, bytes([kind, len(new)]) + new + bytes([len(old)]) + old)
    return token(0xE3, bytes([kind]) + b_varchar(new) + b_varchar(old))


def done(tok, status, count=0):
    if count >= 0:
        status |= 0x10
    return bytes([tok]) + struct.pack("<HHQ", status, 0, max(count, 0))


def error_token(number, text, cls=16):
    body = struct.pack("<iBB", number, 1, cls) + struct.pack("<H", len(text)) + us(text)
    body += b_varchar("localhost") + b_varchar("") + struct.pack("<i", 1)
    return token(0xAA, body)


def plp(data):
    if data is None:
        return b"\xff" * 8
    out = struct.pack("<Q", len(data))
    if data:
        out += struct.pack("<I", len(data)) + data
    return out + b"\0\0\0\0"


def result_set(cols, rows):
    kinds = []
    for i in range(len(cols)):
        vals = [r[i] for r in rows if r[i] is not None]
        if vals and all(isinstance(v, int) for v in vals):
            kinds.append("i" if all(-2 ** 31 <= v < 2 ** 31 for v in vals) else "I")
        elif vals and all(isinstance(v, (int, float)) for v in vals):
            kinds.append("f")
        elif vals and all(isinstance(v, bytes) for v in vals):
            kinds.append("b")
        else:
            kinds.append("s")
    typeinfo = {"i": b"\x26\x04", "I": b"\x26\x08", "f": b"\x6d\x08", "b": b"\xa5\xff\xff", "s": b"\xe7\xff\xff" + COLLATION}
    out = b"\x81" + struct.pack("<H", len(cols))
    for name, k in zip(cols, kinds):
        out += struct.pack("<IH", 0, 1) + typeinfo[k] + b_varchar(name)
    for row in rows:
        out += b"\xd1"
        for v, k in zip(row, kinds):
            if v is None and k in "iIf":
                out += b"\0"
            elif k in "iI":
                out += struct.pack("<Bi" if k == "i" else "<Bq", 4 if k == "i" else 8, v)
            elif k == "f":
                out += struct.pack("<Bd", 8, float(v))
            elif k == "b":
                out += plp(v)
            else:
                out += plp(None if v is None else us(str(v)))
    return out


def results_tokens(results, in_proc):
    out = b""
    for i, (cols, rows, count) in enumerate(results):
        if cols is not None:
            out += result_set(cols, rows)
        more = 1 if in_proc or i < len(results) - 1 else 0
        out += done(0xFF if in_proc else 0xFD, more, count)
    if in_proc:
        out += b"\x79\0\0\0\0" + done(0xFE, 0, -1)
    return out or done(0xFD, 0, -1)


# ---- TDS decoding ----
class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]

    def plp(self):
        if self.unpack("Q") == 0xFFFFFFFFFFFFFFFF:
            return None
        chunks = []
        while True:
            n = self.unpack("I")
            if n == 0:
                return b"".join(chunks)
            chunks.append(self.take(n))

    def value(self):
        """Read TYPE_INFO followed by the value; returns a Python value."""
        t = self.unpack("B")
        fixed = {0x30: "B", 0x32: "B", 0x34: "h", 0x38: "i", 0x7F: "q", 0x3E: "d", 0x3B: "f"}
        if t in fixed:
            return self.unpack(fixed[t])
        if t in (0x26, 0x68, 0x6D):  # INTN, BITN, FLTN
            self.take(1)
            n = self.unpack("B")
            fmt = {1: "B", 2: "h", 4: "f" if t == 0x6D else "i", 8: "d" if t == 0x6D else "q"}.get(n)
            return self.unpack(fmt) if n else None
        if t in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD, 0x63, 0x23, 0x22):
            wide, text = t in (0xE7, 0xEF, 0x63), t not in (0xA5, 0xAD, 0x22)
            long_ = t in (0x63, 0x23, 0x22)
            maxlen = self.unpack("I" if long_ else "H")
            if text:
                self.take(5)
            if maxlen == 0xFFFF and not long_:
                raw = self.plp()
            else:
                n = self.unpack("I" if long_ else "H")
                raw = None if n in (0xFFFF, 0xFFFFFFFF) else self.take(n)
            if raw is None or not text:
                return raw
            return raw.decode("utf-16-le") if wide else raw.decode("cp1252", "replace")
        raise SqlError(50000, "Parameter type 0x%02X is not supported by this stand-in." % t)


def parse_rpc(data):
    """Yields (procedure name or id, {param: value}, [values in order])."""
    r = Reader(data)
    r.take(r.unpack("I") - 4)  # ALL_HEADERS
    while r.pos < len(r.data):
        n = r.unpack("H")
        name = r.unpack("H") if n == 0xFFFF else r.take(2 * n).decode("utf-16-le")
        r.take(2)  # option flags
        params, ordered = {}, []
        while r.pos < len(r.data) and r.data[r.pos] not in (0x80, 0xFF):
            pname = r.take(2 * r.unpack("B")).decode("utf-16-le")
            status = r.unpack("B")
            v = r.value()
            if not status & 0x02:  # 0x02: use default
                params[pname.lstrip("@").lower()] = v
            ordered.append(v)
        yield name, params, ordered
        r.take(1)


def login_info(data):
    size = struct.unpack_from("<I", data, 8)[0]
    off, n = struct.unpack_from("<HH", data, 68)
    return size, data[off:off + 2 * n].decode("utf-16-le")


class Handler(socketserver.BaseRequestHandler):
    def recv_exact(self, n):
        buf = b""
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                raise EOFError
            buf += chunk
        return buf

    def read_message(self):
        data = b""
        while True:
            head = self.recv_exact(8)
            kind, status, length = struct.unpack(">BBH", head[:4])
            data += self.recv_exact(length - 8)
            if status & 0x01:
                return kind, data

    def send(self, payload, kind=0x04):
        step, pid = self.packet_size - 8, 1
        for i in range(0, max(len(payload), 1), step):
            chunk = payload[i:i + step]
            last = i + step >= len(payload)
            self.request.sendall(struct.pack(">BBHHBB", kind, 1 if last else 0, len(chunk) + 8, 0, pid % 256, 0) + chunk)
            pid += 1

    def handle(self):
        self.packet_size = 4096
        try:
            while True:
                kind, data = self.read_message()
                self.send(self.answer(kind, data))
        except (EOFError, ConnectionError):
            pass

    def answer(self, kind, data):
        if kind == 0x12:  # PRELOGIN: version 11.0, no encryption
            opts = [(0, bytes([11, 0, 0, 0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (3, b""), (4, b"\x00")]
            head, body, off = b"", b"", 5 * len(opts) + 1
            for o, v in opts:
                head += struct.pack(">BHH", o, off + len(body), len(v))
                body += v
            return head + b"\xff" + body
        if kind == 0x10:  # LOGIN7; the SSPI token is accepted unchecked
            size, database = login_info(data)
            ack = b"\x01\x74\x00\x00\x04" + b_varchar("Microsoft SQL Server") + bytes([11, 0, 0x0B, 0xB8])
            out = envchange(1, database or "master", "master") + envchange(7, COLLATION, b"")
            out += envchange(4, str(size), "4096") + token(0xAD, ack) + done(0xFD, 0, -1)
            self.packet_size = size
            return out
        if kind == 0x06:  # ATTENTION
            return done(0xFD, 0x20, -1)
        in_proc = kind == 0x03
        try:
            with LOCK:
                if kind == 0x01:  # SQL batch
                    text = data[struct.unpack_from("<I", data)[0]:].decode("utf-16-le")
                    return results_tokens(run_batch(text, {}), False)
                if kind == 0x03:  # RPC
                    out = b""
                    for name, params, ordered in parse_rpc(data):
                        if name in (10, "sp_executesql"):
                            results = run_batch(ordered[0], params)
                        elif isinstance(name, int):
                            raise SqlError(50000, "RPC procedure id %d is not supported." % name)
                        else:
                            results = run_proc(name, params)
                        out += results_tokens(results, True)
                    return out
                raise SqlError(50000, "TDS packet type 0x%02X is not supported." % kind)
        except SqlError as e:
            cls = 14 if e.number == 2601 else 16
            return error_token(e.number, str(e), cls) + done(0xFE if in_proc else 0xFD, 0x02, -1)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    port = int(sys.argv[1])
    for path in sys.argv[2:]:
        with open(path, encoding="utf-8-sig") as f:
            for batch in re.split(r"(?im)^\s*go\s*$", f.read()):
                if batch.strip():
                    run_batch(batch, {})
    Server(("127.0.0.1", port), Handler).serve_forever()


if __name__ == "__main__":
    main()
