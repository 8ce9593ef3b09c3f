# Writes students_rle.sas7bdat and students_rdc.sas7bdat from students.sas7bdat (no served writer compresses a
# .sas7bdat): the rows move from the data page into compressed row subheaders of the meta page, the compression
# literal goes into the first column text. Checked with pandas.read_sas. Run in this folder: python3 compress_sas.py
import struct

src = open('students.sas7bdat', 'rb').read()
H, P = 8192, 4096                                   # header length, page size (64-bit layout of haven/ReadStat)


def runs(row, longest):
    i = 0
    while i < len(row):
        j = i
        while j < len(row) and row[j] == row[i] and j - i < longest:
            j += 1
        yield i, j
        i = j if j - i >= 3 else i + 1


def rle(row):                                       # commands 0xC (run), 0xF (zeros), 0x8 (1-16 literal bytes)
    out, literal = bytearray(), bytearray()
    for i, j in list(runs(row, 17)) + [(len(row), len(row) + 3)]:
        if j - i >= 3:
            out += bytes([0x80 | (len(literal) - 1)]) + literal if literal else b''
            out += bytes([0xF0 | (j - i - 2)]) if row[i:i + 1] == b'\0' else bytes([0xC0 | (j - i - 3)]) + row[i:i + 1]
            literal = bytearray()
        else:
            literal.append(row[i])
    return bytes(out[:-1])


def rdc(row):                                       # short runs, short back references, literals
    items, i = [], 0
    while i < len(row):
        j = i
        while j < len(row) and row[j] == row[i] and j - i < 18:
            j += 1
        if j - i >= 3:
            items.append(bytes([j - i - 3, row[i]]))
            i = j
            continue
        best = max(((l, ofs) for ofs in range(3, i + 1)
                    for l in [next((l for l in range(15) if i + l >= len(row) or row[i + l] != row[i - ofs + l]), 15)]), default=(0, 0))
        if best[0] >= 3:
            items.append(bytes([(best[0] << 4) | ((best[1] - 3) & 0xF), (best[1] - 3) >> 4]))
            i += best[0]
        else:
            items.append(row[i:i + 1])
            i += 1
    out = bytearray()
    for k in range(0, len(items), 16):
        group = items[k:k + 16]
        out += struct.pack('>H', sum(0x8000 >> b for b, it in enumerate(group) if len(it) > 1)) + b''.join(group)
    return bytes(out)


def write(name, literal, compress):
    page, data = bytearray(src[H:H + P]), src[H + P:H + 2 * P]
    pointers = struct.unpack('<h', page[36:38])[0]
    texts = [struct.unpack('<q', page[40 + s * 24:48 + s * 24])[0] for s in range(pointers)]
    text = next(o for o in texts if page[o:o + 4] == b'\xfd\xff\xff\xff')
    row_size = next(o for o in texts if page[o:o + 4] == b'\xf7\xf7\xf7\xf7')
    row_length, rows = struct.unpack('<qq', page[row_size + 40:row_size + 56])
    page[text + 20:text + 28] = literal
    at = 2000
    for r in range(rows):
        c = compress(data[40 + r * row_length:40 + (r + 1) * row_length])
        page[at:at + len(c)] = c
        struct.pack_into('<qqBB', page, 40 + (pointers + r) * 24, at, len(c), 4, 1)
        at += len(c) + 8
    struct.pack_into('<hh', page, 34, pointers + rows, pointers + rows)
    header = bytearray(src[:H])
    struct.pack_into('<q', header, 204, 1)          # one page
    open(name, 'wb').write(bytes(header + page))


write('students_rle.sas7bdat', b'SASYZCRL', rle)
write('students_rdc.sas7bdat', b'SASYZCR2', rdc)
