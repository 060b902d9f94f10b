// Stand-in for the native translator library epc-translator-lib (see README.md): the TDS 2.x
// '+' schemes, which carry AI values directly, and the encodings of those values.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

namespace EpcTranslatorStandIn
{
    internal static class Plus
    {
        private enum Part { Fixed, Alphanumeric, Numeric, Delimited }

        /// <summary>
        /// One component of an AI value: its kind, its length (fixed) or most length, and
        /// whether it may be absent.
        /// </summary>
        private class Component
        {
            public Part Kind;
            public int Length;
            public bool Optional;
        }

        private class AiSpec
        {
            public string Ai;
            public Component[] Components;
        }

        /// <summary>
        /// The keys whose first digits end in a check digit, with the count of those digits.
        /// </summary>
        private static readonly Dictionary<string, int> CheckedLengths = new Dictionary<string, int>
        {
            { "00", 18 }, { "01", 14 }, { "414", 13 }, { "8003", 14 }, { "8006", 14 }, { "8017", 18 }, { "8018", 18 }, { "253", 13 }, { "255", 13 }
        };

        private static readonly Dictionary<string, AiSpec[]> Layouts = new Dictionary<string, AiSpec[]>();

        /// <summary>
        /// The date AIs of DSGTIN+, in the order of their date type codes.
        /// </summary>
        private static readonly string[] DateAis = { "11", "13", "15", "16", "17", "7006", "7007" };

        /// <summary>
        /// Table B: the integer bits for 1 to 20 digits.
        /// </summary>
        private static readonly int[] IntegerBits = { 4, 7, 10, 14, 17, 20, 24, 27, 30, 34, 37, 40, 44, 47, 50, 54, 57, 60, 64, 67 };

        private const string FileSafe = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
        private const string Code40 = "\0ABCDEFGHIJKLMNOPQRSTUVWXYZ-.:0123456789";

        /// <summary>
        /// The encoding indicator of each Gs1EpcLib.Encodings value from Integer to Code40.
        /// </summary>
        private static readonly int[] IndicatorOfEncoding = { 0, 2, 1, 3, 4, 5 };

        static Plus()
        {
            AiSpec gtin = Spec("01", Fixed(14)), serial = Spec("21", Alphanumeric(20, false));
            Layouts["sgtin+"] = new AiSpec[] { gtin, serial };
            Layouts["dsgtin+"] = new AiSpec[] { gtin, serial };
            Layouts["sscc+"] = new AiSpec[] { Spec("00", Fixed(18)) };
            Layouts["sgln+"] = new AiSpec[] { Spec("414", Fixed(13)), Spec("254", Alphanumeric(20, true)) };
            Layouts["grai+"] = new AiSpec[] { Spec("8003", Fixed(14), Alphanumeric(16, true)) };
            Layouts["giai+"] = new AiSpec[] { Spec("8004", new Component { Kind = Part.Delimited, Length = 30 }) };
            Layouts["gsrn+"] = new AiSpec[] { Spec("8018", Fixed(18)) };
            Layouts["gsrnp+"] = new AiSpec[] { Spec("8017", Fixed(18)) };
            Layouts["gdti+"] = new AiSpec[] { Spec("253", Fixed(13), Alphanumeric(17, true)) };
            Layouts["sgcn+"] = new AiSpec[] { Spec("255", Fixed(13), new Component { Kind = Part.Numeric, Length = 12, Optional = true }) };
            Layouts["cpi+"] = new AiSpec[] { Spec("8010", new Component { Kind = Part.Delimited, Length = 30 }),
                Spec("8011", new Component { Kind = Part.Numeric, Length = 12 }) };
            Layouts["itip+"] = new AiSpec[] { Spec("8006", Fixed(18)), serial };
        }

        private static Component Fixed(int length)
        {
            return new Component { Kind = Part.Fixed, Length = length };
        }

        private static Component Alphanumeric(int max, bool optional)
        {
            return new Component { Kind = Part.Alphanumeric, Length = max, Optional = optional };
        }

        private static AiSpec Spec(string ai, params Component[] components)
        {
            return new AiSpec { Ai = ai, Components = components };
        }

        // --- binary -> AIs ---

        public static Epc Decode(Scheme s, BitReader r)
        {
            if (r.Int(1) != 0)
            {
                throw new TdsError(TdsError.InvalidInput);
            }
            Epc epc = new Epc { Scheme = s, Filter = r.Int(3), Ais = new List<KeyValuePair<string, string>>() };
            KeyValuePair<string, string>? date = null;
            if (s.Name == "dsgtin+")
            {
                int type = r.Int(4);
                if (type >= DateAis.Length)
                {
                    throw new TdsError(TdsError.FieldOutOfRange);
                }
                int yy = r.Int(7), mm = r.Int(4), dd = r.Int(5);
                date = new KeyValuePair<string, string>(DateAis[type], yy.ToString("D2") + mm.ToString("D2") + dd.ToString("D2"));
            }
            foreach (AiSpec spec in Layouts[s.Name])
            {
                StringBuilder value = new StringBuilder();
                foreach (Component c in spec.Components)
                {
                    if (c.Optional && r.ZerosAhead(c.Kind == Part.Numeric ? 4 : 8))
                    {
                        break;
                    }
                    value.Append(ReadComponent(r, c));
                }
                if (value.Length > 0)
                {
                    epc.Ais.Add(new KeyValuePair<string, string>(spec.Ai, value.ToString()));
                }
                if (date.HasValue && spec.Ai == "01")
                {
                    epc.Ais.Add(date.Value);
                }
            }
            return epc;
        }

        private static string ReadComponent(BitReader r, Component c)
        {
            StringBuilder sb = new StringBuilder();
            switch (c.Kind)
            {
                case Part.Fixed:
                    for (int i = 0; i < c.Length; i++)
                    {
                        sb.Append(Digit(r.Int(4)));
                    }
                    return sb.ToString();
                case Part.Numeric:
                    int n = r.Int(4);
                    if (n < 1 || n > c.Length)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    return ReadValue(r, 0, n);
                case Part.Delimited:
                    for (int nibble = r.Int(4); nibble != 15; nibble = r.Int(4))
                    {
                        if (nibble == 14)
                        {
                            sb.Append(ReadAlphanumeric(r));
                            break;
                        }
                        sb.Append(Digit(nibble));
                    }
                    return sb.ToString();
                default:
                    return ReadAlphanumeric(r);
            }
        }

        private static char Digit(int nibble)
        {
            if (nibble > 9)
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            return (char)('0' + nibble);
        }

        private static string ReadAlphanumeric(BitReader r)
        {
            int indicator = r.Int(3);
            int n = r.Int(5);
            if (indicator > 5)
            {
                throw new TdsError(TdsError.InvalidInput);
            }
            return ReadValue(r, indicator, n);
        }

        private static string ReadValue(BitReader r, int indicator, int n)
        {
            StringBuilder sb = new StringBuilder();
            switch (indicator)
            {
                case 0:
                    BigInteger v = n == 0 ? BigInteger.Zero : r.Big(IntegerBits[n - 1]);
                    string digits = n == 0 ? "" : v.ToString().PadLeft(n, '0');
                    if (digits.Length > n)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    return digits;
                case 1:
                case 2:
                    for (int i = 0; i < n; i++)
                    {
                        string hex = r.Int(4).ToString("X");
                        sb.Append(indicator == 1 ? hex : hex.ToLowerInvariant());
                    }
                    return sb.ToString();
                case 3:
                    for (int i = 0; i < n; i++)
                    {
                        sb.Append(FileSafe[r.Int(6)]);
                    }
                    return sb.ToString();
                case 4:
                    for (int i = 0; i < n; i++)
                    {
                        sb.Append((char)r.Int(7));
                    }
                    return sb.ToString();
                default:
                    for (int i = 0; i < n; i += 3)
                    {
                        int group = r.Int(16) - 1;
                        if (group < 0 || group >= 64000)
                        {
                            throw new TdsError(TdsError.FieldOutOfRange);
                        }
                        sb.Append(Code40[group / 1600]).Append(Code40[group / 40 % 40]).Append(Code40[group % 40]);
                    }
                    return sb.ToString(0, n);
            }
        }

        // --- AIs -> binary ---

        public static string Encode(Epc epc)
        {
            Scheme s = epc.Scheme;
            if (epc.Filter < 0 || epc.Filter > 7)
            {
                throw new TdsError(TdsError.InvalidFilter);
            }
            if (epc.Encoding < -1 || epc.Encoding > 5)
            {
                throw new TdsError(TdsError.ParameterOutOfRange);
            }
            BitWriter w = new BitWriter();
            w.Add(s.Header, 8);
            w.Add(0, 1);
            w.Add(epc.Filter, 3);
            if (s.Name == "dsgtin+")
            {
                int type = 0;
                while (type < DateAis.Length && Gs1.Get(epc.Ais, DateAis[type]) == null)
                {
                    type++;
                }
                if (type == DateAis.Length)
                {
                    throw new TdsError(TdsError.MissingAiForScheme);
                }
                string date = Gs1.Get(epc.Ais, DateAis[type]);
                if (date.Length < 6 || !Tds.IsDigits(date.Substring(0, 6)))
                {
                    throw new TdsError(TdsError.FieldOutOfRange);
                }
                w.Add(type, 4);
                w.Add(int.Parse(date.Substring(0, 2)), 7);
                w.Add(int.Parse(date.Substring(2, 2)), 4);
                w.Add(int.Parse(date.Substring(4, 2)), 5);
            }
            foreach (AiSpec spec in Layouts[s.Name])
            {
                string value = Gs1.Get(epc.Ais, spec.Ai);
                if (value == null)
                {
                    if (spec.Components[0].Optional)
                    {
                        continue;
                    }
                    throw new TdsError(TdsError.NoSecondaryAi);
                }
                int checkedLength;
                if (CheckedLengths.TryGetValue(spec.Ai, out checkedLength))
                {
                    Gs1.CheckKey(value, checkedLength);
                }
                foreach (Component c in spec.Components)
                {
                    if (value.Length == 0 && c.Optional)
                    {
                        break;
                    }
                    int n = c.Kind == Part.Fixed ? c.Length : Math.Min(value.Length, c.Length);
                    if (value.Length < n || (c.Kind == Part.Fixed ? 0 : 1) > value.Length)
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    WriteComponent(w, c, value.Substring(0, n), epc.Encoding);
                    value = value.Substring(n);
                }
                if (value.Length > 0)
                {
                    throw new TdsError(TdsError.FieldOutOfRange);
                }
            }
            return w.ToString();
        }

        private static void WriteComponent(BitWriter w, Component c, string value, int encoding)
        {
            switch (c.Kind)
            {
                case Part.Fixed:
                    if (!Tds.IsDigits(value))
                    {
                        throw new TdsError(TdsError.InvalidCharacter);
                    }
                    foreach (char ch in value)
                    {
                        w.Add(ch - '0', 4);
                    }
                    break;
                case Part.Numeric:
                    if (!Tds.IsDigits(value))
                    {
                        throw new TdsError(TdsError.InvalidCharacter);
                    }
                    w.Add(value.Length, 4);
                    WriteValue(w, 0, value);
                    break;
                case Part.Delimited:
                    int digits = 0;
                    while (digits < value.Length && value[digits] >= '0' && value[digits] <= '9')
                    {
                        w.Add(value[digits++] - '0', 4);
                    }
                    if (digits == value.Length)
                    {
                        w.Add(15, 4);
                        break;
                    }
                    w.Add(14, 4);
                    WriteAlphanumeric(w, value.Substring(digits), encoding);
                    break;
                default:
                    WriteAlphanumeric(w, value, encoding);
                    break;
            }
        }

        private static void WriteAlphanumeric(BitWriter w, string value, int encoding)
        {
            int indicator;
            if (encoding >= 0)
            {
                indicator = IndicatorOfEncoding[encoding];
                if (Bits(indicator, value) < 0)
                {
                    throw new TdsError(TdsError.InvalidCharacter);
                }
            }
            else
            {
                indicator = -1;
                for (int i = 0; i <= 5; i++)
                {
                    if (Bits(i, value) >= 0 && (indicator < 0 || Bits(i, value) < Bits(indicator, value)))
                    {
                        indicator = i;
                    }
                }
                if (indicator < 0)
                {
                    throw new TdsError(TdsError.InvalidCharacter);
                }
            }
            w.Add(indicator, 3);
            w.Add(value.Length, 5);
            WriteValue(w, indicator, value);
        }

        /// <summary>
        /// The data bits that the method of the indicator takes for the value, or -1 where it
        /// can't carry the value.
        /// </summary>
        private static int Bits(int indicator, string value)
        {
            string[] alphabets = { "0123456789", "0123456789ABCDEF", "0123456789abcdef", FileSafe, Tds.Set82, Code40.Substring(1) };
            foreach (char c in value)
            {
                if (alphabets[indicator].IndexOf(c) < 0)
                {
                    return -1;
                }
            }
            int n = value.Length;
            int[] bits = { n == 0 ? 0 : IntegerBits[n - 1], 4 * n, 4 * n, 6 * n, 7 * n, 16 * ((n + 2) / 3) };
            return bits[indicator];
        }

        private static void WriteValue(BitWriter w, int indicator, string value)
        {
            switch (indicator)
            {
                case 0:
                    if (value.Length > 0)
                    {
                        w.Add(BigInteger.Parse(value), IntegerBits[value.Length - 1]);
                    }
                    break;
                case 1:
                case 2:
                    foreach (char c in value)
                    {
                        w.Add(Convert.ToInt32(c.ToString(), 16), 4);
                    }
                    break;
                case 3:
                    foreach (char c in value)
                    {
                        w.Add(FileSafe.IndexOf(c), 6);
                    }
                    break;
                case 4:
                    foreach (char c in value)
                    {
                        w.Add(c, 7);
                    }
                    break;
                default:
                    string padded = value.PadRight((value.Length + 2) / 3 * 3, '\0');
                    for (int i = 0; i < padded.Length; i += 3)
                    {
                        w.Add(1600 * Code40.IndexOf(padded[i]) + 40 * Code40.IndexOf(padded[i + 1]) + Code40.IndexOf(padded[i + 2]) + 1, 16);
                    }
                    break;
            }
        }
    }
}
