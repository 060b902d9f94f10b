// Stand-in for the native translator library epc-translator-lib (see README.md): the binary
// layouts of the EPC Tag Data Standard schemes and their pure identity and tag URIs.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

namespace EpcTranslatorStandIn
{
    /// <summary>
    /// A failure with its return code, an index into EPC_LIBRARY_ERRORS of GS1EpcLib.cs.
    /// </summary>
    internal class TdsError : Exception
    {
        public const int BufferTooSmall = 1, PrematureEnd = 2, FieldOutOfRange = 3, InvalidHeader = 5,
            InvalidPartition = 6, Syntax = 7, ParameterOutOfRange = 8, InappropriateScheme = 9, InvalidFilter = 10,
            UnknownTagScheme = 11, UnknownEpcScheme = 12, UnknownAi = 13, MultipleEpcAis = 14, NoEpcAi = 15,
            NoSecondaryAi = 16, InvalidCharacter = 17, InvalidInput = 19, MissingAiForScheme = 20, TooManyAis = 21,
            MultipleDigitalLinkKeys = 22, InvalidCheckDigit = 23;

        public readonly int Code;

        public TdsError(int code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// Bits written most significant first, as a string of '0' and '1'.
    /// </summary>
    internal class BitWriter
    {
        private readonly StringBuilder M_bits = new StringBuilder();

        public void Add(BigInteger value, int width)
        {
            if (value.Sign < 0 || value >= BigInteger.One << width)
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            for (int i = width - 1; i >= 0; i--)
            {
                M_bits.Append(((value >> i) & 1) == 1 ? '1' : '0');
            }
        }

        public override string ToString()
        {
            return M_bits.ToString();
        }
    }

    /// <summary>
    /// Reads bits most significant first from a string of '0' and '1'.
    /// </summary>
    internal class BitReader
    {
        private readonly string M_bits;
        private int M_pos;

        public BitReader(string bits)
        {
            M_bits = bits;
        }

        public int Remaining
        {
            get { return M_bits.Length - M_pos; }
        }

        public BigInteger Big(int width)
        {
            if (width > Remaining)
            {
                throw new TdsError(TdsError.PrematureEnd);
            }
            BigInteger v = BigInteger.Zero;
            for (int i = 0; i < width; i++)
            {
                v = (v << 1) + (M_bits[M_pos++] - '0');
            }
            return v;
        }

        public int Int(int width)
        {
            return (int)Big(width);
        }

        /// <summary>
        /// True when the next width bits are all zero, or fewer than width bits remain.
        /// </summary>
        public bool ZerosAhead(int width)
        {
            return Remaining < width || M_bits.Substring(M_pos, width).IndexOf('1') < 0;
        }
    }

    /// <summary>
    /// How a field after the company prefix is encoded in a TDS 1.x scheme.
    /// </summary>
    internal enum FieldKind
    {
        Digits,     // a fixed number of digits, zero-padded, as an integer
        Integer,    // a decimal integer with no leading zeros
        String7,    // 7-bit characters, the rest of the field zero
        Numeric1,   // digits stored as the integer of "1" + digits
        Zero,       // reserved bits, all zero, not in the URI
        TwoDigits,  // exactly two digits (ITIP piece and total)
        Chars6      // 6-bit characters ended by 000000 (CPI-var reference)
    }

    internal class Field
    {
        public FieldKind Kind;
        public int Bits;
        public int Max;     // most characters or digits

        public Field(FieldKind kind, int bits, int max)
        {
            Kind = kind;
            Bits = bits;
            Max = max;
        }
    }

    /// <summary>
    /// A tag scheme, numbered as Gs1EpcLib.TagSchemes.
    /// </summary>
    internal class Scheme
    {
        public int Index;
        public string Name;        // "sgtin-96", "sgtin+"
        public string EpcName;     // "sgtin"
        public int Header;
        public bool Plus;
        public int[,] RefTable;    // bits and digits of the second field for partitions 0-6
        public FieldKind RefKind;
        public Field[] Tail;

        public static readonly int[,] GCP = { { 40, 12 }, { 37, 11 }, { 34, 10 }, { 30, 9 }, { 27, 8 }, { 24, 7 }, { 20, 6 } };
        private static readonly int[,] ItemRef = { { 4, 1 }, { 7, 2 }, { 10, 3 }, { 14, 4 }, { 17, 5 }, { 20, 6 }, { 24, 7 } };
        private static readonly int[,] SerialRef = { { 18, 5 }, { 21, 6 }, { 24, 7 }, { 28, 8 }, { 31, 9 }, { 34, 10 }, { 38, 11 } };
        private static readonly int[,] LocRef = { { 1, 0 }, { 4, 1 }, { 7, 2 }, { 11, 3 }, { 14, 4 }, { 17, 5 }, { 21, 6 } };
        private static readonly int[,] AssetType = { { 4, 0 }, { 7, 1 }, { 10, 2 }, { 14, 3 }, { 17, 4 }, { 20, 5 }, { 24, 6 } };
        private static readonly int[,] Giai96Ref = { { 42, 13 }, { 45, 14 }, { 48, 15 }, { 52, 16 }, { 55, 17 }, { 58, 18 }, { 62, 19 } };
        private static readonly int[,] Giai202Ref = { { 148, 18 }, { 151, 19 }, { 154, 20 }, { 158, 21 }, { 161, 22 }, { 164, 23 }, { 168, 24 } };
        private static readonly int[,] Cpi96Ref = { { 11, 3 }, { 14, 4 }, { 17, 5 }, { 21, 6 }, { 24, 7 }, { 27, 8 }, { 31, 9 } };
        private static readonly int[,] CpiVarRef = { { 114, 18 }, { 120, 19 }, { 126, 20 }, { 132, 21 }, { 138, 22 }, { 144, 23 }, { 150, 24 } };

        public static readonly List<Scheme> All = new List<Scheme>();

        static Scheme()
        {
            Field int38 = new Field(FieldKind.Integer, 38, 12), str140 = new Field(FieldKind.String7, 140, 20),
                zero24 = new Field(FieldKind.Zero, 24, 0), int41 = new Field(FieldKind.Integer, 41, 13),
                two = new Field(FieldKind.TwoDigits, 7, 2);
            Add("sgtin-96", "sgtin", 0x30, ItemRef, FieldKind.Digits, int38);
            Add("sgtin-198", "sgtin", 0x36, ItemRef, FieldKind.Digits, str140);
            Add("sscc-96", "sscc", 0x31, SerialRef, FieldKind.Digits, zero24);
            Add("sgln-96", "sgln", 0x32, LocRef, FieldKind.Digits, int41);
            Add("sgln-195", "sgln", 0x39, LocRef, FieldKind.Digits, str140);
            Add("grai-96", "grai", 0x33, AssetType, FieldKind.Digits, int38);
            Add("grai-170", "grai", 0x37, AssetType, FieldKind.Digits, new Field(FieldKind.String7, 112, 16));
            Add("giai-96", "giai", 0x34, Giai96Ref, FieldKind.Integer);
            Add("giai-202", "giai", 0x38, Giai202Ref, FieldKind.String7);
            Add("gsrn-96", "gsrn", 0x2D, SerialRef, FieldKind.Digits, zero24);
            Add("gsrnp-96", "gsrnp", 0x2E, SerialRef, FieldKind.Digits, zero24);
            Add("gdti-96", "gdti", 0x2C, LocRef, FieldKind.Digits, int41);
            Add("gdti-113", "gdti", 0x3A, LocRef, FieldKind.Digits, new Field(FieldKind.Numeric1, 58, 17));
            Add("gdti-174", "gdti", 0x3E, LocRef, FieldKind.Digits, new Field(FieldKind.String7, 119, 17));
            Add("cpi-96", "cpi", 0x3C, Cpi96Ref, FieldKind.Integer, new Field(FieldKind.Integer, 31, 10));
            Add("cpi-var", "cpi", 0x3D, CpiVarRef, FieldKind.Chars6, new Field(FieldKind.Integer, 40, 12));
            Add("sgcn-96", "sgcn", 0x3F, LocRef, FieldKind.Digits, new Field(FieldKind.Numeric1, 41, 12));
            Add("gid-96", "gid", 0x35, null, FieldKind.Integer);
            Add("usdod-96", "usdod", 0x2F, null, FieldKind.Integer);
            Add("adi-var", "adi", 0x3B, null, FieldKind.Integer);
            Add("itip-110", "itip", 0x40, ItemRef, FieldKind.Digits, two, two, int38);
            Add("itip-212", "itip", 0x41, ItemRef, FieldKind.Digits, two, two, str140);
            string[] plus = { "cpi+", "grai+", "sgln+", "itip+", "gsrn+", "gsrnp+", "gdti+", "sgtin+", "sgcn+", "sscc+", "giai+", "dsgtin+" };
            int[] plusHeaders = { 0xF0, 0xF1, 0xF2, 0xF3, 0xF4, 0xF5, 0xF6, 0xF7, 0xF8, 0xF9, 0xFA, 0xFB };
            for (int i = 0; i < plus.Length; i++)
            {
                Scheme s = Add(plus[i], plus[i].TrimEnd('+'), plusHeaders[i], null, FieldKind.Integer);
                s.Plus = true;
            }
        }

        private static Scheme Add(string name, string epcName, int header, int[,] refTable, FieldKind refKind, params Field[] tail)
        {
            Scheme s = new Scheme { Index = All.Count, Name = name, EpcName = epcName, Header = header, RefTable = refTable, RefKind = refKind, Tail = tail };
            All.Add(s);
            return s;
        }

        public static Scheme ByIndex(int index)
        {
            if (index < 0 || index >= All.Count)
            {
                throw new TdsError(TdsError.UnknownTagScheme);
            }
            return All[index];
        }

        public static Scheme ByHeader(int header)
        {
            foreach (Scheme s in All)
            {
                if (s.Header == header)
                {
                    return s;
                }
            }
            throw new TdsError(TdsError.InvalidHeader);
        }

        /// <summary>
        /// Accepts "sgtin-96", "SGTIN-96", "SGTIN_96", "sgtin+", "SGTIN+" and "SGTIN_PLUS".
        /// </summary>
        public static Scheme ByName(string name)
        {
            string n = name.ToLowerInvariant().Replace("_plus", "+").Replace('_', '-');
            foreach (Scheme s in All)
            {
                if (s.Name == n)
                {
                    return s;
                }
            }
            throw new TdsError(TdsError.UnknownTagScheme);
        }

        /// <summary>
        /// The TDS 1.x schemes of an EPC scheme, the 96-bit one first.
        /// </summary>
        public static List<Scheme> ForEpcName(string epcName, bool plus)
        {
            List<Scheme> result = new List<Scheme>();
            foreach (Scheme s in All)
            {
                if (s.EpcName == epcName && s.Plus == plus && s.Name != "gdti-113")
                {
                    result.Add(s);
                }
            }
            return result;
        }

        public int FilterLimit
        {
            get { return Name == "usdod-96" ? 16 : Name == "adi-var" ? 64 : 8; }
        }
    }

    /// <summary>
    /// One EPC: its tag scheme and filter, with the URI components (TDS 1.x) or the AIs ('+').
    /// </summary>
    internal class Epc
    {
        public Scheme Scheme;
        public int Filter;
        public string[] Components;
        public List<KeyValuePair<string, string>> Ais;
        public int Encoding = -1;
    }

    /// <summary>
    /// TDS 1.x binary encoding and decoding, and the pure identity and tag URIs.
    /// </summary>
    internal static class Tds
    {
        public const string Set82 = "!\"%&'()*+,-./0123456789:;<=>?ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private const string CageChars = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string AdiChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-/";
        private const string CpiChars = "#-/0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static bool IsDigits(string s)
        {
            foreach (char c in s)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        private static BigInteger ParseInteger(string s, int maxDigits)
        {
            if (s.Length == 0 || !IsDigits(s))
            {
                throw new TdsError(TdsError.InvalidCharacter);
            }
            if ((s.Length > 1 && s[0] == '0') || s.Length > maxDigits)
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            return BigInteger.Parse(s);
        }

        private static void CheckChars(string s, string alphabet)
        {
            foreach (char c in s)
            {
                if (alphabet.IndexOf(c) < 0)
                {
                    throw new TdsError(TdsError.InvalidCharacter);
                }
            }
        }

        // --- binary -> EPC ---

        public static Epc Decode(string bits)
        {
            BitReader r = new BitReader(bits);
            Scheme s = Scheme.ByHeader(r.Int(8));
            if (s.Plus)
            {
                return Plus.Decode(s, r);
            }
            Epc epc = new Epc { Scheme = s };
            switch (s.Name)
            {
                case "gid-96":
                    epc.Components = new string[] { r.Big(28).ToString(), r.Big(24).ToString(), r.Big(36).ToString() };
                    return epc;
                case "usdod-96":
                    epc.Filter = r.Int(4);
                    StringBuilder cage = new StringBuilder();
                    for (int i = 0; i < 6; i++)
                    {
                        cage.Append((char)r.Int(8));
                    }
                    epc.Components = new string[] { cage.ToString().TrimStart(' '), r.Big(36).ToString() };
                    return epc;
                case "adi-var":
                    epc.Filter = r.Int(6);
                    StringBuilder adiCage = new StringBuilder();
                    for (int i = 0; i < 6; i++)
                    {
                        adiCage.Append(Char6(r.Int(6)));
                    }
                    epc.Components = new string[] { adiCage.ToString().TrimStart(' '), ReadChars6(r, 32), ReadChars6(r, 30) };
                    return epc;
            }
            epc.Filter = r.Int(3);
            int p = r.Int(3);
            if (p > 6)
            {
                throw new TdsError(TdsError.InvalidPartition);
            }
            List<string> comps = new List<string>();
            comps.Add(ReadDigits(r, Scheme.GCP[p, 0], Scheme.GCP[p, 1]));
            comps.Add(ReadField(r, new Field(s.RefKind, s.RefTable[p, 0], s.RefTable[p, 1])));
            foreach (Field f in s.Tail)
            {
                string v = ReadField(r, f);
                if (f.Kind != FieldKind.Zero)
                {
                    comps.Add(v);
                }
            }
            epc.Components = comps.ToArray();
            return epc;
        }

        private static string ReadDigits(BitReader r, int bits, int digits)
        {
            BigInteger v = r.Big(bits);
            if (v >= BigInteger.Pow(10, digits))
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            return digits == 0 ? "" : v.ToString().PadLeft(digits, '0');
        }

        private static string ReadField(BitReader r, Field f)
        {
            switch (f.Kind)
            {
                case FieldKind.Digits:
                case FieldKind.TwoDigits:
                    return ReadDigits(r, f.Bits, f.Kind == FieldKind.TwoDigits ? 2 : f.Max);
                case FieldKind.Integer:
                    return r.Big(f.Bits).ToString();
                case FieldKind.Numeric1:
                    string n = r.Big(f.Bits).ToString();
                    if (n[0] != '1')
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    return n.Substring(1);
                case FieldKind.Zero:
                    r.Big(f.Bits);
                    return "";
                case FieldKind.Chars6:
                    return ReadChars6(r, f.Max);
                default:
                    StringBuilder sb = new StringBuilder();
                    int used = 0;
                    bool ended = false;
                    for (; used + 7 <= f.Bits; used += 7)
                    {
                        int c = r.Int(7);
                        if (c == 0)
                        {
                            ended = true;
                        }
                        else if (!ended)
                        {
                            sb.Append((char)c);
                        }
                    }
                    r.Big(f.Bits - used);
                    return sb.ToString();
            }
        }

        private static char Char6(int v)
        {
            return (char)(v < 32 ? v + 64 : v);
        }

        private static string ReadChars6(BitReader r, int max)
        {
            StringBuilder sb = new StringBuilder();
            for (int c = r.Int(6); c != 0; c = r.Int(6))
            {
                sb.Append(Char6(c));
                if (sb.Length > max)
                {
                    throw new TdsError(TdsError.FieldOutOfRange);
                }
            }
            return sb.ToString();
        }

        // --- EPC -> binary ---

        public static string Encode(Epc epc)
        {
            Scheme s = epc.Scheme;
            if (s.Plus)
            {
                return Plus.Encode(epc);
            }
            // GID-96 has no filter: the one given with a pure identity URI is not used.
            if (s.Name != "gid-96" && (epc.Filter < 0 || epc.Filter >= s.FilterLimit))
            {
                throw new TdsError(TdsError.InvalidFilter);
            }
            string[] c = epc.Components;
            BitWriter w = new BitWriter();
            w.Add(s.Header, 8);
            switch (s.Name)
            {
                case "gid-96":
                    Count(c, 3);
                    w.Add(ParseInteger(c[0], 9), 28);
                    w.Add(ParseInteger(c[1], 8), 24);
                    w.Add(ParseInteger(c[2], 11), 36);
                    return w.ToString();
                case "usdod-96":
                    Count(c, 2);
                    w.Add(epc.Filter, 4);
                    foreach (char ch in Cage(c[0]).PadLeft(6, ' '))
                    {
                        w.Add(ch, 8);
                    }
                    w.Add(ParseInteger(c[1], 11), 36);
                    return w.ToString();
                case "adi-var":
                    Count(c, 3);
                    w.Add(epc.Filter, 6);
                    WriteChars6(w, Cage(c[0]).PadLeft(6, ' '));
                    CheckChars(c[1], AdiChars);
                    CheckChars(c[2].Length > 0 && c[2][0] == '#' ? c[2].Substring(1) : c[2], AdiChars);
                    if (c[1].Length > 32 || c[2].Length < 1 || c[2].Length > 30)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    WriteChars6(w, c[1] + "\0");
                    WriteChars6(w, c[2] + "\0");
                    return w.ToString();
            }
            int fields = 2;
            foreach (Field f in s.Tail)
            {
                fields += f.Kind == FieldKind.Zero ? 0 : 1;
            }
            Count(c, fields);
            if (!IsDigits(c[0]))
            {
                throw new TdsError(TdsError.InvalidCharacter);
            }
            int p = 12 - c[0].Length;
            if (p < 0 || p > 6)
            {
                throw new TdsError(TdsError.InvalidPartition);
            }
            w.Add(epc.Filter, 3);
            w.Add(p, 3);
            w.Add(BigInteger.Parse(c[0]), Scheme.GCP[p, 0]);
            WriteField(w, new Field(s.RefKind, s.RefTable[p, 0], s.RefTable[p, 1]), c[1]);
            int i = 2;
            foreach (Field f in s.Tail)
            {
                WriteField(w, f, f.Kind == FieldKind.Zero ? "" : c[i++]);
            }
            return w.ToString();
        }

        private static void Count(string[] components, int n)
        {
            if (components.Length != n)
            {
                throw new TdsError(TdsError.Syntax);
            }
        }

        private static string Cage(string cage)
        {
            CheckChars(cage, CageChars);
            if (cage.Length < 5 || cage.Length > 6)
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            return cage;
        }

        private static void WriteChars6(BitWriter w, string s)
        {
            foreach (char ch in s)
            {
                w.Add(ch & 0x3F, 6);
            }
        }

        private static void WriteField(BitWriter w, Field f, string v)
        {
            switch (f.Kind)
            {
                case FieldKind.Digits:
                case FieldKind.TwoDigits:
                    if (!IsDigits(v))
                    {
                        throw new TdsError(TdsError.InvalidCharacter);
                    }
                    if (v.Length != (f.Kind == FieldKind.TwoDigits ? 2 : f.Max))
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    w.Add(v.Length == 0 ? BigInteger.Zero : BigInteger.Parse(v), f.Bits);
                    break;
                case FieldKind.Integer:
                    w.Add(ParseInteger(v, f.Max), f.Bits);
                    break;
                case FieldKind.Numeric1:
                    if (!IsDigits(v))
                    {
                        throw new TdsError(TdsError.InvalidCharacter);
                    }
                    if (v.Length > f.Max)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    w.Add(BigInteger.Parse("1" + v), f.Bits);
                    break;
                case FieldKind.Zero:
                    w.Add(0, f.Bits);
                    break;
                case FieldKind.Chars6:
                    CheckChars(v, CpiChars);
                    if (v.Length < 1 || v.Length > f.Max)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    WriteChars6(w, v + "\0");
                    break;
                default:
                    CheckChars(v, Set82);
                    if (v.Length < 1 || v.Length > f.Max)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    foreach (char ch in v)
                    {
                        w.Add(ch, 7);
                    }
                    w.Add(0, f.Bits - 7 * v.Length);
                    break;
            }
        }

        // --- URIs ---

        /// <summary>
        /// Writes each of the special characters as %XX.
        /// </summary>
        public static string Escape(string component, string special)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in component)
            {
                if (special.IndexOf(c) >= 0)
                {
                    sb.Append('%').Append(((int)c).ToString("X2"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        public static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '%')
                {
                    int v;
                    if (i + 2 >= s.Length || !int.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out v))
                    {
                        throw new TdsError(TdsError.Syntax);
                    }
                    sb.Append((char)v);
                    i += 2;
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private static string JoinComponents(Epc epc)
        {
            if (epc.Scheme.Plus)
            {
                throw new TdsError(TdsError.InappropriateScheme);
            }
            string[] escaped = new string[epc.Components.Length];
            for (int i = 0; i < escaped.Length; i++)
            {
                escaped[i] = Escape(epc.Components[i], "\"%&/<>?#");
            }
            return string.Join(".", escaped);
        }

        public static string PureIdentityUri(Epc epc)
        {
            return "urn:epc:id:" + epc.Scheme.EpcName + ":" + JoinComponents(epc);
        }

        public static string TagUri(Epc epc)
        {
            string body = JoinComponents(epc);
            return "urn:epc:tag:" + epc.Scheme.Name + ":" + (epc.Scheme.Name == "gid-96" ? "" : epc.Filter + ".") + body;
        }

        /// <summary>
        /// Reads a tag URI, which brings its own scheme and filter, or a pure identity URI, which
        /// takes the given scheme (-1: the canonical one) and filter.
        /// </summary>
        public static Epc ParseUri(string uri, int scheme, int filter)
        {
            if (uri.StartsWith("urn:epc:tag:", StringComparison.Ordinal))
            {
                string rest = uri.Substring(12);
                int colon = rest.IndexOf(':');
                if (colon < 0)
                {
                    throw new TdsError(TdsError.Syntax);
                }
                Scheme s = Scheme.ByName(rest.Substring(0, colon));
                if (s.Plus || s.Name != rest.Substring(0, colon))
                {
                    throw new TdsError(TdsError.UnknownTagScheme);
                }
                string body = rest.Substring(colon + 1);
                int tagFilter = 0;
                if (s.Name != "gid-96")
                {
                    int dot = body.IndexOf('.');
                    if (dot < 1 || !IsDigits(body.Substring(0, dot)) || dot > 2)
                    {
                        throw new TdsError(TdsError.Syntax);
                    }
                    tagFilter = int.Parse(body.Substring(0, dot));
                    body = body.Substring(dot + 1);
                }
                Epc epc = new Epc { Scheme = s, Filter = tagFilter, Components = SplitComponents(body) };
                Encode(epc);
                return epc;
            }
            if (!uri.StartsWith("urn:epc:id:", StringComparison.Ordinal) || uri.IndexOf(':', 11) < 0)
            {
                throw new TdsError(TdsError.Syntax);
            }
            string epcName = uri.Substring(11, uri.IndexOf(':', 11) - 11);
            string[] comps = SplitComponents(uri.Substring(12 + epcName.Length));
            List<Scheme> candidates = Scheme.ForEpcName(epcName, false);
            if (candidates.Count == 0)
            {
                throw new TdsError(TdsError.UnknownEpcScheme);
            }
            if (scheme >= 0)
            {
                Scheme s = Scheme.ByIndex(scheme);
                if (s.EpcName != epcName || s.Plus)
                {
                    throw new TdsError(TdsError.InappropriateScheme);
                }
                candidates = new List<Scheme> { s };
            }
            return Canonical(candidates, filter, comps);
        }

        /// <summary>
        /// The first of the candidate schemes that can carry the EPC; the error of the last one
        /// tried when none can.
        /// </summary>
        public static Epc Canonical(List<Scheme> candidates, int filter, string[] comps)
        {
            TdsError last = null;
            foreach (Scheme s in candidates)
            {
                Epc epc = new Epc { Scheme = s, Filter = filter, Components = comps };
                try
                {
                    Encode(epc);
                    return epc;
                }
                catch (TdsError e)
                {
                    last = e;
                }
            }
            throw last;
        }

        private static string[] SplitComponents(string body)
        {
            string[] parts = body.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Unescape(parts[i]);
            }
            return parts;
        }
    }
}
