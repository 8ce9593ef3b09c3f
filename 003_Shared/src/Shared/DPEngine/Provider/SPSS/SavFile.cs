/*
 * Parses the dictionary of an SPSS system file once, in the constructor, into the base class's
 * Variables plus private slot and width lists, then reads cases on demand by reopening the file.
 * ReadDictionary walks the records up to the end marker, keeping names, labels, missing values and
 * value labels as raw bytes, and decodes them only after the whole dictionary is read. ReadCase
 * either seeks straight to a fixed-size row or runs Decompress from the first case, over inflated
 * zlib blocks when compression is 2. Value turns each 8-byte element into a trimmed string or a
 * double, with the system-missing value mapped to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// Reads an SPSS system file (.sav): the dictionary (variables, labels, long names, value labels,
    /// missing values, print formats, measurement levels) and the cases, uncompressed, bytecode-compressed
    /// or zlib-compressed (.zsav layout).
    /// </summary>
    public class SavFile : DataFile
    {
        /// <summary>
        /// Indexed by the format-type byte of a print format; codes past the end of the table are
        /// shown as their number.
        /// </summary>
        static readonly string[] FormatTypes = { "", "A", "AHEX", "COMMA", "DOLLAR", "F", "IB", "PIBHEX", "P", "PIB", "PK", "RB", "RBHEX", "", "", "Z", "N", "E", "", "", "DATE", "TIME", "DATETIME", "ADATE", "JDATE", "DTIME", "WKDAY", "MONTH", "MOYR", "QYR", "WKYR", "PCT", "DOT", "CCA", "CCB", "CCC", "CCD", "CCE", "EDATE", "SDATE", "MTIME", "YMDHMS" };
        /// <summary>
        /// Indexed by the first integer of each variable's group in the display record; levels
        /// outside the table give null.
        /// </summary>
        static readonly string[] MeasurementLevels = { "", "Nominal", "Ordinal", "Scale" };

        readonly List<int> _slot = new List<int>();    // first 8-byte element of each variable in a case
        readonly List<int> _width = new List<int>();   // 0 = numeric, else string width
        /// <summary>
        /// Set when the layout code is neither 2 nor 3, meaning the file's byte order differs from
        /// what BinaryReader reads; Int32, Double and Bytes then reverse bytes.
        /// </summary>
        bool _swap;
        /// <summary>
        /// Number of 8-byte elements per case, continuation records included, so a string wider
        /// than 8 takes several elements.
        /// </summary>
        int _caseSize;
        /// <summary>
        /// 0 stores cases as fixed rows, 2 as zlib blocks, and any other value as bytecode read
        /// straight from the file.
        /// </summary>
        int _compression;
        double _bias = 100;
        /// <summary>
        /// Replaced by an extension record with subtype 4; a numeric value equal to it reads as
        /// null.
        /// </summary>
        double _sysmis = -double.MaxValue;
        /// <summary>
        /// Stream position just after the end marker and its filler integer, where the case data
        /// begins.
        /// </summary>
        long _dataStart;
        /// <summary>
        /// UTF-8 until an extension record with subtype 20 names another encoding.
        /// </summary>
        Encoding _encoding = Encoding.UTF8;

        public SavFile(string filename)
            : base(filename)
        {
            // Only the dictionary is read here; the reader and file are closed, and ReadCase
            // reopens the file for each case.
            using (BinaryReader reader = new BinaryReader(File.OpenRead(filename)))
            {
                ReadDictionary(reader);
            }
        }

        int Int32(BinaryReader reader)
        {
            int value = reader.ReadInt32();
            // NetworkToHostOrder converts from big-endian to host order, so on a little-endian
            // host it reverses the four bytes.
            return _swap ? System.Net.IPAddress.NetworkToHostOrder(value) : value;
        }

        double Double(byte[] bytes, int offset)
        {
            if (_swap)
            {
                // The 8 bytes at offset are copied reversed, so the caller's array stays unchanged
                // and the conversion then reads from 0.
                bytes = bytes.Skip(offset).Take(8).Reverse().ToArray();
                offset = 0;
            }
            return BitConverter.ToDouble(bytes, offset);
        }

        double Double(BinaryReader reader)
        {
            return Double(reader.ReadBytes(8), 0);
        }

        string Text(byte[] bytes)
        {
            // Fixed-width fields are padded with spaces or NULs, so an 8-byte name "AGE" followed
            // by five spaces becomes "AGE".
            return _encoding.GetString(bytes).TrimEnd(' ', '\0');
        }

        void ReadDictionary(BinaryReader reader)
        {
            string magic = Encoding.ASCII.GetString(reader.ReadBytes(4));
            if (magic != "$FL2" && magic != "$FL3")
                throw new InvalidDataException("Not an SPSS system file: " + FileName);
            reader.ReadBytes(60);
            // Read without swapping because it decides _swap: a file in the other byte order shows
            // a value other than 2 or 3 here.
            int layout = reader.ReadInt32();
            _swap = layout != 2 && layout != 3;
            Int32(reader);                          // nominal case size
            _compression = Int32(reader);
            Int32(reader);                          // weight index
            ObservationCount = Int32(reader);
            _bias = Double(reader);
            reader.ReadBytes(84);                   // creation date, time, file label, padding

            // Names, labels and missing values stay raw until the loop ends, because the encoding
            // record may come after the variable records.
            List<byte[]> rawNames = new List<byte[]>();
            List<byte[]> rawLabels = new List<byte[]>();
            // Maps each variable's first element slot to its info, so value-label records, which
            // name slots, can find it.
            Dictionary<int, VariableInfo> bySlot = new Dictionary<int, VariableInfo>();
            List<KeyValuePair<List<KeyValuePair<byte[], byte[]>>, int[]>> valueLabels = new List<KeyValuePair<List<KeyValuePair<byte[], byte[]>>, int[]>>();
            List<byte[][]> rawMissing = new List<byte[][]>();
            byte[] longNames = null;
            byte[] display = null;
            int displayCount = 0;

            // One record type code is read per pass until 999; any code not handled below throws,
            // so an unknown record is never skipped over.
            for (int recordType = Int32(reader); recordType != 999; recordType = Int32(reader))
            {
                switch (recordType)
                {
                    case 2:
                        int type = Int32(reader);
                        int hasLabel = Int32(reader);
                        int missingCount = Int32(reader);
                        int print = Int32(reader);
                        Int32(reader);              // write format
                        byte[] name = reader.ReadBytes(8);
                        byte[] label = null;
                        if (hasLabel == 1)
                        {
                            int length = Int32(reader);
                            label = reader.ReadBytes(length);
                            // Pads the label to a 4-byte boundary: a 5-byte label is followed by 3
                            // bytes, an 8-byte label by none.
                            reader.ReadBytes((4 - length % 4) % 4);
                        }
                        // The signed count is kept as MissingValueFormat, while its absolute value
                        // gives how many 8-byte values follow.
                        byte[][] missing = new byte[Math.Abs(missingCount)][];
                        for (int i = 0; i < missing.Length; i++)
                            missing[i] = reader.ReadBytes(8);
                        // Type -1 records only reserve one more 8-byte element for the preceding
                        // string variable and add no variable.
                        if (type == -1)
                        {
                            _caseSize++;
                            break;
                        }
                        // Position is the index in Variables and the slot is the element index;
                        // they differ once a wide string has used continuation elements.
                        VariableInfo info = new VariableInfo(null, Variables.Count);
                        // The print format packs the type, width and decimals into bytes 2, 1 and
                        // 0 of the integer.
                        int formatType = (print >> 16) & 0xFF;
                        info.Type = formatType < FormatTypes.Length ? FormatTypes[formatType] : formatType.ToString();
                        info.Width = (print >> 8) & 0xFF;
                        info.Decimals = print & 0xFF;
                        info.MissingValueFormat = missingCount;
                        rawMissing.Add(missing);
                        rawNames.Add(name);
                        rawLabels.Add(label);
                        bySlot[_caseSize] = info;
                        _slot.Add(_caseSize);
                        _width.Add(type);
                        Variables.Add(info);
                        _caseSize++;
                        break;
                    case 3:
                        List<KeyValuePair<byte[], byte[]>> labels = new List<KeyValuePair<byte[], byte[]>>();
                        int count = Int32(reader);
                        for (int i = 0; i < count; i++)
                        {
                            byte[] value = reader.ReadBytes(8);
                            int length = reader.ReadByte();
                            labels.Add(new KeyValuePair<byte[], byte[]>(value, reader.ReadBytes(length)));
                            // Each label takes one length byte plus its text, padded to a multiple
                            // of 8: a length of 10 gives 11 bytes plus 5 of padding.
                            reader.ReadBytes((8 - (length + 1) % 8) % 8);
                        }
                        // The labels must be followed by a type 4 record listing the element slots
                        // they apply to, 1-based in the file and made 0-based here.
                        if (Int32(reader) != 4)
                            throw new InvalidDataException("Value labels without variables: " + FileName);
                        int[] indexes = new int[Int32(reader)];
                        for (int i = 0; i < indexes.Length; i++)
                            indexes[i] = Int32(reader) - 1;
                        valueLabels.Add(new KeyValuePair<List<KeyValuePair<byte[], byte[]>>, int[]>(labels, indexes));
                        break;
                    case 6:
                        reader.ReadBytes(Int32(reader) * 80);
                        break;
                    case 7:
                        int subtype = Int32(reader);
                        int size = Int32(reader);
                        int number = Int32(reader);
                        // Every extension record is read whole, so subtypes not used below are
                        // passed over without breaking the record sequence.
                        byte[] data = reader.ReadBytes(size * number);
                        if (subtype == 4)
                            _sysmis = Double(data, 0);
                        else if (subtype == 11)
                        {
                            display = data;
                            displayCount = number;
                        }
                        else if (subtype == 13)
                            longNames = data;
                        else if (subtype == 20)
                            _encoding = GetEncoding(Encoding.ASCII.GetString(data));
                        break;
                    default:
                        throw new InvalidDataException(string.Format("Unknown record type {0}: {1}", recordType, FileName));
                }
            }
            Int32(reader);
            _dataStart = reader.BaseStream.Position;

            for (int i = 0; i < Variables.Count; i++)
            {
                VariableInfo info = Variables[i];
                info.Name = Text(rawNames[i]);
                if (rawLabels[i] != null)
                    info.Label = Text(rawLabels[i]);
                info.Sysmiss = _sysmis;
                ((IVariableMissingValues)info).Values = rawMissing[i].Select(m => Value(m, 0, _width[i])).ToArray();
                int perVariable = displayCount / Variables.Count;
                // Only reached with at least one variable, so the division is valid; the record is
                // used only with 2 or 3 integers per variable, e.g. 4 variables and 12 integers
                // give 3, and variable 2 reads the integer at byte 24.
                if (display != null && displayCount % Variables.Count == 0 && (perVariable == 2 || perVariable == 3))
                {
                    int level = BitConverter.ToInt32(display, i * perVariable * 4);
                    info.MeasurementLevel = level >= 0 && level < MeasurementLevels.Length ? MeasurementLevels[level] : null;
                }
            }
            foreach (KeyValuePair<List<KeyValuePair<byte[], byte[]>>, int[]> set in valueLabels)
            {
                foreach (int index in set.Value)
                {
                    VariableInfo info;
                    // Slots that are not a variable's first element, such as continuation
                    // elements, are passed over.
                    if (!bySlot.TryGetValue(index, out info))
                        continue;
                    ((IVariableValueInfo)info).Values = set.Key.Select(l => Value(l.Key, 0, _width[info.Position])).ToArray();
                    info.Labels = set.Key.Select(l => Text(l.Value)).ToArray();
                }
            }
            if (longNames != null)
            {
                // Long names arrive as tab-separated pairs of short name, '=' and long name,
                // matched against the short names decoded above; a pair with nothing before '=' is
                // ignored.
                foreach (string pair in _encoding.GetString(longNames).Split('\t'))
                {
                    int equals = pair.IndexOf('=');
                    VariableInfo info = equals > 0 ? Variables.Find(v => v.Name == pair.Substring(0, equals)) : null;
                    if (info != null)
                        info.Name = pair.Substring(equals + 1).TrimEnd('\0');
                }
            }
        }

        static Encoding GetEncoding(string name)
        {
            try
            {
                return Encoding.GetEncoding(name.TrimEnd('\0'));
            }
            catch (ArgumentException)
            {
                // An encoding name the platform does not know falls back to UTF-8 instead of
                // failing the whole file.
                return Encoding.UTF8;
            }
        }

        object Value(byte[] bytes, int offset, int width)
        {
            // A string takes up to width bytes from offset, cut at the end of the array.
            if (width > 0)
                return Text(bytes.Skip(offset).Take(Math.Min(width, bytes.Length - offset)).ToArray());
            double value = Double(bytes, offset);
            // The comparison is exact, so only the very system-missing value becomes null.
            return value == _sysmis ? (object)null : value;
        }

        protected override object[] ReadCase(int caseNumber)
        {
            byte[] row = new byte[_caseSize * 8];
            using (Stream stream = File.OpenRead(FileName))
            {
                stream.Position = _dataStart;
                if (_compression == 0)
                {
                    // Uncompressed rows have a fixed size, so the case is reached by seeking: with
                    // 5 elements a row is 40 bytes and case 3 starts 80 bytes after _dataStart.
                    stream.Position += (long)(caseNumber - 1) * row.Length;
                    if (stream.Read(row, 0, row.Length) != row.Length)
                        throw new EndOfStreamException(FileName);
                }
                else
                {
                    // The inflated length asked for covers one command byte and 8 data bytes per
                    // element for every case up to this one, plus 8: case 3 with 5 elements asks
                    // for 143 bytes.
                    Stream data = _compression == 2 ? ZlibData(stream, (long)caseNumber * _caseSize * 9 + 8) : stream;
                    // Bytecode has no row index, so Decompress decodes every case from the first
                    // up to the wanted one.
                    Decompress(data, row, caseNumber);
                }
            }
            object[] values = new object[Variables.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = Value(row, _slot[i] * 8, _width[i]);
            return values;
        }

        /// <summary>
        /// Bytecode decompression: blocks of 8 command bytes, each standing for an 8-byte element of the cases.
        /// </summary>
        void Decompress(Stream data, byte[] row, int caseNumber)
        {
            BinaryReader reader = new BinaryReader(data);
            byte[] commands = new byte[0];
            // Starting at 8 makes the first element read a command block.
            int command = 8;
            for (int caseIndex = 1; caseIndex <= caseNumber; caseIndex++)
            {
                for (int element = 0; element < _caseSize; element++)
                {
                    if (command == 8)
                    {
                        commands = reader.ReadBytes(8);
                        command = 0;
                        if (commands.Length < 8)
                            throw new EndOfStreamException(FileName);
                    }
                    byte code = commands[command++];
                    int offset = element * 8;
                    switch (code)
                    {
                        case 0:
                            // Code 0 uses up a command but fills no element, so element is stepped
                            // back and the same element takes the next command.
                            element--;
                            break;
                        case 252:
                            // 252 ends the data, so meeting it before the wanted case is finished
                            // means the file holds fewer cases.
                            throw new EndOfStreamException(FileName);
                        case 253:
                            // The 8 raw bytes follow the current command block in the stream.
                            Buffer.BlockCopy(reader.ReadBytes(8), 0, row, offset, 8);
                            break;
                        case 254:
                            for (int i = 0; i < 8; i++)
                                row[offset + i] = (byte)' ';
                            break;
                        case 255:
                            Buffer.BlockCopy(Bytes(_sysmis), 0, row, offset, 8);
                            break;
                        default:
                            // Other codes hold small numbers as code minus bias: with a bias of
                            // 100, code 105 gives 5.0.
                            Buffer.BlockCopy(Bytes(code - _bias), 0, row, offset, 8);
                            break;
                    }
                }
            }
        }

        byte[] Bytes(double value)
        {
            // The value is written in the file's byte order, so Value reads a decompressed element
            // back exactly as stored data.
            byte[] bytes = BitConverter.GetBytes(value);
            if (_swap)
                Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// The bytecode-compressed cases of a .zsav layout: zlib blocks listed in the trailer after the header,
        /// inflated until they hold the wanted length (at most a command byte and 8 data bytes per element).
        /// </summary>
        Stream ZlibData(Stream stream, long length)
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadInt64();                     // zheader offset
            long trailer = reader.ReadInt64();
            stream.Position = trailer + 8 + 8 + 4;  // bias, zero, block size
            int blocks = Int32(reader);
            MemoryStream data = new MemoryStream();
            // Blocks are inflated in order only until the requested length is reached, so later
            // blocks are never read.
            for (int i = 0; i < blocks && data.Length < length; i++)
            {
                // Each 24-byte block entry follows the trailer's 24-byte head and holds, after 8
                // bytes, the compressed offset, an integer passed over and the compressed size.
                stream.Position = trailer + 24 + i * 24 + 8;
                long offset = reader.ReadInt64();
                Int32(reader);
                int size = Int32(reader);
                // DeflateStream expects raw deflate data, so the 2-byte zlib header is skipped and
                // the size is shortened by 2.
                stream.Position = offset + 2;       // zlib header
                byte[] compressed = reader.ReadBytes(size - 2);
                using (DeflateStream inflate = new DeflateStream(new MemoryStream(compressed), CompressionMode.Decompress))
                {
                    inflate.CopyTo(data);
                }
            }
            // Rewound so that Decompress starts at the first command block.
            data.Position = 0;
            return data;
        }
    }
}
