/*
 * Parses R's XDR serialization into a tree of RObject nodes and turns the first data frame into
 * the variable list and in-memory columns that DataFile serves. The constructor does all the
 * reading: it detects gzip, checks the header and skips the version fields. Item then reads
 * objects recursively, and all of them share the _references list so that back-references resolve
 * to earlier objects. ReadColumns maps column attributes onto VariableInfo, and ReadCase and Value
 * only index the stored arrays, so the file is closed once the constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// Reads the first data frame of an R data file (.RData/.rda written by save(), or .rds by saveRDS(),
    /// gzip-compressed or not, XDR serialization version 2 or 3): its columns with their attributes
    /// label, labels (value labels), levels (factors), format.spss, na_values and na_range, as haven writes them.
    /// </summary>
    public class RDataFile : DataFile
    {
        /// <summary>
        /// Objects the stream can refer back to, in the order they were read; a reference item
        /// holds a 1-based index into this list, so each case that registers must add in the order
        /// the writer numbered them.
        /// </summary>
        readonly List<RObject> _references = new List<RObject>();
        /// <summary>
        /// One entry per variable, parallel to Variables, so ReadCase can take each column's value
        /// for a case.
        /// </summary>
        readonly List<RObject> _columns = new List<RObject>();
        /// <summary>
        /// Used only while the constructor runs; the stream it wraps is disposed at the end of the
        /// using block.
        /// </summary>
        BinaryReader _reader;

        /// <summary>
        /// The R data file, or the SAS data set that the R merge reads with read_sas.
        /// </summary>
        public static DataFile OpenFile(string filename)
        {
            byte[] start = new byte[32];
            using (Stream stream = File.OpenRead(filename))
            {
                stream.Read(start, 0, start.Length);
            }
            // The first 32 bytes decide: a SAS data set goes to Sas7bdatFile, anything else is
            // parsed as R, which throws InvalidDataException if it is not R data.
            if (Sas7bdatFile.IsSasDataSet(start))
                return new Sas7bdatFile(filename);
            return new RDataFile(filename);
        }

        public RDataFile(string filename)
            : base(filename)
        {
            using (Stream file = File.OpenRead(filename))
            {
                int first = file.ReadByte();
                int second = file.ReadByte();
                file.Position = 0;
                // 0x1F 0x8B is the gzip signature; an uncompressed file is read directly after
                // rewinding.
                Stream stream = first == 0x1F && second == 0x8B ? new GZipStream(file, CompressionMode.Decompress) : file;
                _reader = new BinaryReader(new BufferedStream(stream));
                byte[] magic = _reader.ReadBytes(2);
                // Files written by save() start with "RDX2\n" or "RDX3\n" followed by "X\n"; .rds
                // files start with "X\n" at once. E.g. "RDX3\nX\n" passes both checks.
                bool workspace = magic[0] == 'R' && magic[1] == 'D';
                if (workspace)
                {
                    string header = Encoding.ASCII.GetString(_reader.ReadBytes(3));
                    if (header != "X2\n" && header != "X3\n")
                        throw new InvalidDataException("Not an R data file in XDR format: " + filename);
                    magic = _reader.ReadBytes(2);
                }
                if (magic[0] != 'X' || magic[1] != '\n')
                    throw new InvalidDataException("Not an R data file in XDR format: " + filename);
                // After the format version come the R version that wrote the file and the minimum
                // version to read it, both unused; version 3 adds a length-prefixed encoding name
                // that is skipped.
                int version = Int();
                Int();
                Int();
                if (version == 3)
                    _reader.ReadBytes(Int());
                RObject data = Item();
                // A workspace holds a pairlist of the saved objects, from which the first data
                // frame is taken; an .rds holds the object itself.
                RObject frame = workspace && data != null && data.Type == 2 ? ((RObject[])data.Data).FirstOrDefault(IsDataFrame) : data;
                if (frame == null || !IsDataFrame(frame))
                    throw new InvalidDataException("No data frame in " + filename);
                ReadColumns(frame);
            }
        }

        static bool IsDataFrame(RObject o)
        {
            // A data frame is recognised by "data.frame" among its class values, e.g. c("tbl_df",
            // "tbl", "data.frame").
            RObject cls = o == null ? null : o.Attribute("class");
            return cls != null && ((string[])cls.Data).Contains("data.frame");
        }

        void ReadColumns(RObject frame)
        {
            string[] names = (string[])frame.Attribute("names").Data;
            RObject[] columns = (RObject[])frame.Data;
            RObject rowNames = frame.Attribute("row.names");
            int[] compact = rowNames == null ? null : rowNames.Data as int[];
            // R stores automatic row names as c(NA, -n), and NA integer is int.MinValue, so
            // [int.MinValue, -500] gives 500 cases; explicit row names give their count.
            ObservationCount = compact != null && compact.Length == 2 && compact[0] == int.MinValue ? Math.Abs(compact[1]) : rowNames == null ? 0 : rowNames.Data.Length;
            for (int i = 0; i < columns.Length; i++)
            {
                RObject column = columns[i];
                // The position i is the column index, which GetData uses to pick the value out of
                // ReadCase's array.
                VariableInfo info = new VariableInfo(names[i], i);
                info.Label = column.Text("label");
                RObject labels = column.Attribute("labels");
                RObject levels = column.Attribute("levels");
                // haven labels are a named vector: its values become Values and its names Labels.
                // A factor has no such attribute, so its level strings serve as both, matching
                // what Value returns for factor codes.
                if (labels != null)
                {
                    ((IVariableValueInfo)info).Values = Values(labels);
                    info.Labels = (string[])labels.Attribute("names").Data;
                }
                else if (levels != null)
                {
                    info.Labels = (string[])levels.Data;
                    ((IVariableValueInfo)info).Values = info.Labels.Cast<object>().ToArray();
                }
                // A format.spss of "F8.2" yields Type F, Width 8, Decimals 2; "A20" yields A, 20,
                // 0. Without a match the type is "factor" or the R type name, with width and
                // decimals 0.
                Match format = Regex.Match(column.Text("format.spss") ?? string.Empty, @"^([A-Z]+)(\d+)(?:\.(\d+))?$");
                info.Type = format.Success ? format.Groups[1].Value : levels != null ? "factor" : column.TypeName;
                info.Width = format.Success ? int.Parse(format.Groups[2].Value) : 0;
                info.Decimals = format.Success && format.Groups[3].Success ? int.Parse(format.Groups[3].Value) : 0;
                RObject missing = column.Attribute("na_values");
                RObject range = column.Attribute("na_range");
                object[] missingValues = (missing == null ? new object[0] : Values(missing)).Concat(range == null ? new object[0] : Values(range)).ToArray();
                ((IVariableMissingValues)info).Values = missingValues;
                // Discrete missing values come first, then the range bounds. Trace: na_values c(8,
                // 9) without a range gives 2; a range alone gives -2; a range with na_values gives
                // -3.
                info.MissingValueFormat = range == null ? missingValues.Length : missing == null ? -2 : -3;
                // NaN marks system missing, since Value reports NA numbers as null.
                info.Sysmiss = double.NaN;
                Variables.Add(info);
                _columns.Add(column);
            }
        }

        static object[] Values(RObject vector)
        {
            return Enumerable.Range(0, vector.Data.Length).Select(i => Value(vector, i)).ToArray();
        }

        static object Value(RObject vector, int index)
        {
            object value = vector.Data.GetValue(index);
            // R's NA integer is int.MinValue and NA real is a NaN, so both read as null; the check
            // runs before the logical and factor conversions, so NA logicals and NA factor codes
            // become null as well.
            if (value is int && (int)value == int.MinValue || value is double && double.IsNaN((double)value))
                return null;
            // Logicals are stored as integers; any nonzero value that is not NA is true.
            if (vector.Type == 10)
                return (int)value != 0;
            RObject levels = vector.Attribute("levels");
            // Factor codes are 1-based into levels: code 2 with levels c("no", "yes") gives "yes".
            if (levels != null && value is int)
                return ((string[])levels.Data)[(int)value - 1];
            return value;
        }

        protected override object[] ReadCase(int caseNumber)
        {
            // Case numbers are 1-based, the column arrays 0-based.
            return _columns.Select(c => Value(c, caseNumber - 1)).ToArray();
        }

        int Int()
        {
            byte[] bytes = _reader.ReadBytes(4);
            if (bytes.Length < 4)
                throw new EndOfStreamException(FileName);
            // XDR integers are big-endian: the bytes 00 00 01 02 give 258.
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }

        double Double()
        {
            byte[] bytes = _reader.ReadBytes(8);
            if (bytes.Length < 8)
                throw new EndOfStreamException(FileName);
            // XDR doubles are big-endian; the reversed bytes are what BitConverter reads on a
            // little-endian machine.
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }

        int Length()
        {
            int length = Int();
            // -1 marks a long vector whose length follows as two integers, upper half first; the
            // result is cast to int.
            if (length == -1)
                length = (int)(((long)Int() << 32) | (uint)Int());
            return length;
        }

        string[] Strings(int count)
        {
            string[] strings = new string[count];
            // Each element is a CHARSXP item; an NA string has length -1 and reads as null.
            for (int i = 0; i < count; i++)
                strings[i] = (string)Item().Data.GetValue(0);
            return strings;
        }

        /// <summary>
        /// Reads one serialized R object (ReadItem of R's serialize.c), pairlists as arrays with their tags.
        /// </summary>
        RObject Item()
        {
            // The low byte is the type, 0x200 marks attributes and 0x400 a tag; for references the
            // bits above the low byte carry the index.
            int flags = Int();
            int type = flags & 0xFF;
            bool hasAttributes = (flags & 0x200) != 0;
            bool hasTag = (flags & 0x400) != 0;
            RObject result = new RObject(type);
            switch (type)
            {
                case 254:                                           // NULL
                    return null;
                case 241: case 242: case 250: case 251: case 252: case 253:
                    return result;                                  // base/empty/global environment, ...
                case 255:                                           // reference
                    // An index packed into the flags is used directly; 0 means it follows as a
                    // separate integer.
                    int index = flags >> 8;
                    return _references[(index == 0 ? Int() : index) - 1];
                case 247: case 248: case 249:                       // persistent, package, namespace
                    // The skipped integer precedes the string count; the object is registered so
                    // that later references reach it.
                    Int();
                    result.Data = Strings(Int());
                    _references.Add(result);
                    return result;
                case 1:                                             // symbol
                    // A symbol wraps one CHARSXP; its name is copied and the symbol registered, so
                    // that later uses of the same symbol, written as references, resolve to it.
                    result.Data = Item().Data;
                    _references.Add(result);
                    return result;
                case 4:                                             // environment
                    // Registered before its contents are read, because they may refer back to the
                    // environment; after the skipped integer, four items are read and dropped.
                    _references.Add(result);
                    Int();
                    Item();
                    Item();
                    Item();
                    Item();
                    return result;
                case 2: case 3: case 5: case 6: case 17: case 239: case 240:
                    List<RObject> items = new List<RObject>();
                    List<string> tags = new List<string>();
                    // In pairlist-like items the attributes and the tag come before the value,
                    // whereas other types put attributes after their data; reading in another
                    // order misreads the stream.
                    RObject attributes = hasAttributes ? Item() : null;
                    RObject tag = hasTag ? Item() : null;
                    items.Add(Item());
                    tags.Add(tag == null ? null : (string)tag.Data.GetValue(0));
                    // The rest of the list is read recursively; when it has the same type its
                    // items and tags are appended, so a chain of cells becomes one flat array.
                    // E.g. attributes names, class, row.names give three items with those tags.
                    RObject rest = Item();
                    if (rest != null && rest.Type == type)
                    {
                        items.AddRange((RObject[])rest.Data);
                        tags.AddRange(rest.Tags);
                    }
                    result.Data = items.ToArray();
                    result.Tags = tags.ToArray();
                    result.Attributes = attributes;
                    return result;
                case 9:                                             // CHARSXP
                    int length = Int();
                    // When that flag bit is set the bytes are decoded as Latin-1 (code page
                    // 28591), otherwise as UTF-8; length -1 is NA and gives null.
                    result.Data = new[] { length < 0 ? null : ((flags & (4 << 12)) != 0 ? Encoding.GetEncoding(28591) : Encoding.UTF8).GetString(_reader.ReadBytes(length)) };
                    return result;
                case 10: case 13:                                   // logical, integer
                    int[] ints = new int[Length()];
                    for (int i = 0; i < ints.Length; i++)
                        ints[i] = Int();
                    result.Data = ints;
                    break;
                case 14: case 15:                                   // real, complex
                    // Complex values take two doubles each, so a length of 3 reads 6 doubles.
                    double[] doubles = new double[Length() * (type == 15 ? 2 : 1)];
                    for (int i = 0; i < doubles.Length; i++)
                        doubles[i] = Double();
                    result.Data = doubles;
                    break;
                case 16:                                            // character
                    result.Data = Strings(Length());
                    break;
                case 19: case 20:                                   // list, expression
                    RObject[] elements = new RObject[Length()];
                    for (int i = 0; i < elements.Length; i++)
                        elements[i] = Item();
                    result.Data = elements;
                    break;
                case 24:                                            // raw
                    result.Data = _reader.ReadBytes(Length());
                    break;
                case 7: case 8:                                     // special, builtin
                    result.Data = new[] { Encoding.ASCII.GetString(_reader.ReadBytes(Int())) };
                    break;
                case 22:                                            // external pointer
                    // Registered like an environment, then two items are read and dropped.
                    _references.Add(result);
                    Item();
                    Item();
                    break;
                case 23:                                            // weak reference
                    _references.Add(result);
                    break;
                case 25:                                            // S4 object
                    // An S4 object carries only its attributes, read below.
                    break;
                case 238:                                           // ALTREP
                    // An ALTREP item is its class info pairlist, whose first item is the class
                    // symbol, then its state and its attributes; Altrep expands the state into an
                    // ordinary vector.
                    RObject info = Item();
                    RObject state = Item();
                    RObject altrepAttributes = Item();
                    result = Altrep((string)((RObject[])info.Data)[0].Data.GetValue(0), state);
                    result.Attributes = altrepAttributes;
                    return result;
                default:
                    throw new InvalidDataException(string.Format("R object of type {0} not read: {1}", type, FileName));
            }
            // For vector types the attributes follow the data.
            if (hasAttributes)
                result.Attributes = Item();
            return result;
        }

        RObject Altrep(string kind, RObject state)
        {
            switch (kind)
            {
                case "compact_intseq":
                case "compact_realseq":
                    double[] sequence = (double[])state.Data;
                    // The state of a compact sequence is [length, start, step]: [3, 5, 1] gives 5,
                    // 6, 7, as integers for compact_intseq.
                    IEnumerable<double> values = Enumerable.Range(0, (int)sequence[0]).Select(i => sequence[1] + i * sequence[2]);
                    RObject result = new RObject(kind == "compact_intseq" ? 13 : 14);
                    result.Data = kind == "compact_intseq" ? (Array)values.Select(v => (int)v).ToArray() : values.ToArray();
                    return result;
                case "deferred_string":
                    RObject argument = ((RObject[])state.Data)[0];
                    RObject strings = new RObject(16);
                    // The first element of the state is the vector to convert; its values are
                    // formatted with the invariant culture, e.g. 1.5 as "1.5".
                    strings.Data = Enumerable.Range(0, argument.Data.Length).Select(i => Convert.ToString(Value(argument, i), CultureInfo.InvariantCulture)).ToArray();
                    return strings;
                default:
                    // A wrap_ class holds the wrapped vector as the first element of its state.
                    if (kind.StartsWith("wrap_"))
                        return ((RObject[])state.Data)[0];
                    throw new InvalidDataException(string.Format("R object of class {0} not read: {1}", kind, FileName));
            }
        }

        /// <summary>
        /// An R object: its type (SEXPTYPE), its values, and its attributes as a tagged pairlist.
        /// </summary>
        class RObject
        {
            public RObject(int type)
            {
                Type = type;
            }

            public int Type;
            /// <summary>
            /// Empty defaults keep Data.Length and Tags lookups working on objects whose case sets
            /// no data, such as environments.
            /// </summary>
            public Array Data = new object[0];
            public string[] Tags = new string[0];
            public RObject Attributes;

            public string TypeName
            {
                // Used as the variable type when neither format.spss nor levels apply; other types
                // give their number as text.
                get { return Type == 10 ? "logical" : Type == 13 ? "integer" : Type == 14 ? "numeric" : Type == 16 ? "character" : Type.ToString(); }
            }

            public RObject Attribute(string name)
            {
                // Attributes is a tagged pairlist, so the position of the tag gives the item; null
                // when there are no attributes or no such tag.
                int index = Attributes == null ? -1 : Array.IndexOf(Attributes.Tags, name);
                return index < 0 ? null : ((RObject[])Attributes.Data)[index];
            }

            public string Text(string name)
            {
                RObject attribute = Attribute(name);
                // The first element of the attribute as a string; null when it is absent, empty or
                // not a string.
                return attribute == null || attribute.Data.Length == 0 ? null : attribute.Data.GetValue(0) as string;
            }
        }
    }
}
