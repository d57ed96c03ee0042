#!/usr/bin/env python3
"""Makes the game's data files from the plain text tables beside this script:

  tables/<Name>.txt   -> Datamaps/<Name>.bdm.bytes (+ one Datamaps/StringTable.bytes for them all)
  lang/<lang>/<group>.txt -> LangFiles/<lang>/<group>.lvb (+ an empty one in DLC0EA/LangFiles/<lang>/)

A table has one record a line, tab-separated. Its first line names the columns as Name:Type, the types being
the loader's (BinaryDataMapLoader): I int, F float, S string, B bool (0/1), J int list, G float list,
T string list (items split by ","), L int dictionary ("key:value" items split by ","), V vector "x,y,z".
"-" is an empty string or list. Every column the record class reads must stand in its table.

A language line is: id <tab> NAME <tab> text [<tab> var ...]; texts may hold {0}, {1} ... for the vars.

Formats (little-endian):
  StringTable.bytes: int32 version, int32 count, count x (uint8 length, ASCII bytes).
  <Name>.bdm.bytes:  int32, uint16 columns, columns x (type byte [+ key and value type bytes for L],
                     int32 name index), int32 records, then each record's values in column order
                     (S as int32 string index; lists as uint8 count + items; T items as uint8 length + ASCII).
  <group>.lvb:       int32 count, count x (int32 size, record): int32 id, uint8 strings,
                     strings x (int32 4+n, int32 n, n UTF-8 bytes) = [name, text, vars...].

Run it from anywhere: python3 LORVOLIA/Data/make_data.py
"""
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
# Lv imports each group from every module's LangFiles folder in turn and fails on a folder that lacks a group no
# folder before it held, so the DLC's folder holds every group too; it adds no strings (its own are not here).
DLC_LANGFILES = os.path.join(HERE, "..", "..", "DLC0EA", "LangFiles")


def read_table(path):
    with open(path, encoding="utf-8") as f:
        lines = [l.rstrip("\n") for l in f if l.strip() and not l.startswith("#")]
    columns = [c.split(":") for c in lines[0].split("\t")]
    rows = [l.split("\t") for l in lines[1:]]
    for r in rows:
        if len(r) != len(columns):
            raise SystemExit("%s: %d values for %d columns: %s" % (path, len(r), len(columns), r))
    return columns, rows


def items(text):
    return [] if text == "-" else text.split(",")


def value(kind, text, strings):
    if kind == "I":
        return struct.pack("<i", int(text))
    if kind == "F":
        return struct.pack("<f", float(text))
    if kind == "B":
        return struct.pack("<B", int(text))
    if kind == "S":
        return struct.pack("<i", strings.index("" if text == "-" else text))
    if kind == "V":
        return struct.pack("<3f", *[float(x) for x in text.split(",")])
    lst = items(text)
    out = struct.pack("<B", len(lst))
    for x in lst:
        if kind == "J":
            out += struct.pack("<i", int(x))
        elif kind == "G":
            out += struct.pack("<f", float(x))
        elif kind == "T":
            out += struct.pack("<B", len(x)) + x.encode("ascii")
        elif kind == "L":
            k, v = x.split(":")
            out += struct.pack("<ii", int(k), int(v))
    return out


def make_datamaps():
    names = sorted(n[:-4] for n in os.listdir(os.path.join(HERE, "tables")) if n.endswith(".txt"))
    tables = {n: read_table(os.path.join(HERE, "tables", n + ".txt")) for n in names}
    strings = []
    for columns, rows in tables.values():
        for i, (name, kind) in enumerate(columns):
            texts = [name] + ["" if r[i] == "-" else r[i] for r in rows if kind == "S"]
            strings += [s for s in texts if s not in strings]
    out = os.path.join(HERE, "Datamaps")
    os.makedirs(out, exist_ok=True)
    with open(os.path.join(out, "StringTable.bytes"), "wb") as f:
        f.write(struct.pack("<ii", 1, len(strings)))
        for s in strings:
            f.write(struct.pack("<B", len(s)) + s.encode("ascii"))
    for n, (columns, rows) in tables.items():
        with open(os.path.join(out, n + ".bdm.bytes"), "wb") as f:
            f.write(struct.pack("<iH", len(rows), len(columns)))
            for name, kind in columns:
                f.write(kind.encode() + (b"II" if kind == "L" else b"") + struct.pack("<i", strings.index(name)))
            f.write(struct.pack("<i", len(rows)))
            for r in rows:
                for (name, kind), text in zip(columns, r):
                    f.write(value(kind, text, strings))


def tiny(text):
    b = text.encode("utf-8")
    return struct.pack("<ii", 4 + len(b), len(b)) + b


def make_langfiles():
    for lang in sorted(os.listdir(os.path.join(HERE, "lang"))):
        out = os.path.join(HERE, "LangFiles", lang)
        os.makedirs(out, exist_ok=True)
        for name in sorted(os.listdir(os.path.join(HERE, "lang", lang))):
            with open(os.path.join(HERE, "lang", lang, name), encoding="utf-8") as f:
                lines = [l.rstrip("\n").split("\t") for l in f if l.strip() and not l.startswith("#")]
            records = []
            for l in lines:
                strs = l[1:]
                records.append(struct.pack("<iB", int(l[0]), len(strs)) + b"".join(tiny(s) for s in strs))
            with open(os.path.join(out, name[:-4] + ".lvb"), "wb") as f:
                f.write(struct.pack("<i", len(records)))
                for r in records:
                    f.write(struct.pack("<i", len(r)) + r)
            os.makedirs(os.path.join(DLC_LANGFILES, lang), exist_ok=True)
            with open(os.path.join(DLC_LANGFILES, lang, name[:-4] + ".lvb"), "wb") as f:
                f.write(struct.pack("<i", 0))


if __name__ == "__main__":
    make_datamaps()
    make_langfiles()
