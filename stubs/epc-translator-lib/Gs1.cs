// Stand-in for the native translator library epc-translator-lib (see README.md): GS1
// Application Identifiers, element strings, barcode strings, Digital Links, and the GS1 keys of
// the EPC schemes.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace EpcTranslatorStandIn
{
    /// <summary>
    /// Converts GS1 Application Identifier lists, held as ordered key/value pairs, to and from
    /// parenthesised element strings, separator-delimited barcode strings and id.gs1.org Digital
    /// Links. The parsers reject AIs outside the known table and take AI and value lengths from
    /// leading digits. KeyScheme maps the single primary-key AI to its EPC scheme. KeyToComponents
    /// checks that key's length, digits and, for most schemes, its check digit, then splits it at
    /// the company prefix length. ToAis rebuilds the key, recomputing the check digit for most
    /// schemes. FromAis hands the split key to Tds.Canonical, but a Plus scheme keeps the AI list
    /// itself. Failures throw TdsError codes.
    /// </summary>
    internal static class Gs1
    {
        private const char GS = (char)29;

        /// <summary>
        /// The AIs of the GS1 Barcode Syntax Dictionary, single or as ranges.
        /// </summary>
        private const string KnownAis = "00-03 10-13 15-17 20-22 235 240-243 250 251 253-255 30 3100-3105 3110-3115 3120-3125 " +
            "3130-3135 3140-3145 3150-3155 3160-3165 3200-3205 3210-3215 3220-3225 3230-3235 3240-3245 3250-3255 3260-3265 " +
            "3270-3275 3280-3285 3290-3295 3300-3305 3310-3315 3320-3325 3330-3335 3340-3345 3350-3355 3360-3365 3370-3375 " +
            "3400-3405 3410-3415 3420-3425 3430-3435 3440-3445 3450-3455 3460-3465 3470-3475 3480-3485 3490-3495 3500-3505 " +
            "3510-3515 3520-3525 3530-3535 3540-3545 3550-3555 3560-3565 3570-3575 3600-3605 3610-3615 3620-3625 3630-3635 " +
            "3640-3645 3650-3655 3660-3665 3670-3675 3680-3685 3690-3695 37 3900-3909 3910-3919 3920-3929 3930-3939 3940-3943 " +
            "3950-3955 400-403 410-417 420-427 4300-4326 4330-4333 7001-7011 7020-7023 7030-7041 710-717 7230-7242 7250-7259 " +
            "8001-8014 8017-8020 8026 8030 8040-8043 8110-8112 8200 90-99";

        /// <summary>
        /// First two AI digits of the element strings of predefined length, with that length
        /// including the AI.
        /// </summary>
        private static readonly Dictionary<string, int> PredefinedLength = new Dictionary<string, int>
        {
            { "00", 20 }, { "01", 16 }, { "02", 16 }, { "03", 16 }, { "04", 18 }, { "11", 8 }, { "12", 8 }, { "13", 8 },
            { "14", 8 }, { "15", 8 }, { "16", 8 }, { "17", 8 }, { "18", 8 }, { "19", 8 }, { "20", 4 }, { "31", 10 },
            { "32", 10 }, { "33", 10 }, { "34", 10 }, { "35", 10 }, { "36", 10 }, { "41", 16 }
        };

        /// <summary>
        /// The primary key AI of each EPC scheme that has one.
        /// </summary>
        private static readonly Dictionary<string, string> KeyAis = new Dictionary<string, string>
        {
            { "00", "sscc" }, { "01", "sgtin" }, { "414", "sgln" }, { "8003", "grai" }, { "8004", "giai" }, { "8018", "gsrn" },
            { "8017", "gsrnp" }, { "253", "gdti" }, { "255", "sgcn" }, { "8010", "cpi" }, { "8006", "itip" }
        };

        /// <summary>
        /// The AI that stands in a Digital Link path after each primary key.
        /// </summary>
        private static readonly Dictionary<string, string> KeyQualifiers = new Dictionary<string, string>
        {
            { "01", "21" }, { "8006", "21" }, { "414", "254" }, { "8010", "8011" }
        };

        public static bool IsKnownAi(string ai)
        {
            if (ai.Length < 2 || ai.Length > 4 || !Tds.IsDigits(ai))
            {
                return false;
            }
            foreach (string range in KnownAis.Split(' '))
            {
                string[] ends = range.Split('-');
                string last = ends[ends.Length - 1];
                if (ends[0].Length == ai.Length && string.CompareOrdinal(ends[0], ai) <= 0 && string.CompareOrdinal(ai, last) <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsPredefined(string ai)
        {
            return PredefinedLength.ContainsKey(ai.Substring(0, 2));
        }

        /// <summary>
        /// How many digits the AI starting at the given position has.
        /// </summary>
        private static int AiLength(string s, int pos)
        {
            int two = int.Parse(s.Substring(pos, 2));
            if (two <= 3 || (two >= 10 && two <= 22) || two == 30 || two == 37 || two >= 90)
            {
                return 2;
            }
            if (pos + 3 > s.Length || !Tds.IsDigits(s.Substring(pos, 3)))
            {
                throw new TdsError(TdsError.UnknownAi);
            }
            int three = int.Parse(s.Substring(pos, 3));
            if ((three >= 235 && three <= 255) || (three >= 400 && three <= 427) || (three >= 710 && three <= 717))
            {
                return 3;
            }
            return 4;
        }

        // --- text forms ---

        public static List<KeyValuePair<string, string>> ParseElementString(string s)
        {
            List<KeyValuePair<string, string>> ais = new List<KeyValuePair<string, string>>();
            MatchCollection matches = Regex.Matches(s, "\\(([0-9]{2,4})\\)");
            if (matches.Count == 0 || matches[0].Index != 0)
            {
                throw new TdsError(TdsError.Syntax);
            }
            for (int i = 0; i < matches.Count; i++)
            {
                string ai = matches[i].Groups[1].Value;
                if (!IsKnownAi(ai))
                {
                    throw new TdsError(TdsError.UnknownAi);
                }
                int start = matches[i].Index + matches[i].Length;
                int end = i + 1 < matches.Count ? matches[i + 1].Index : s.Length;
                ais.Add(new KeyValuePair<string, string>(ai, s.Substring(start, end - start)));
            }
            return ais;
        }

        public static List<KeyValuePair<string, string>> ParseBarcodeString(string s, char sep)
        {
            List<KeyValuePair<string, string>> ais = new List<KeyValuePair<string, string>>();
            int pos = 0;
            while (pos < s.Length)
            {
                if (s[pos] == sep)
                {
                    pos++;
                    continue;
                }
                if (pos + 2 > s.Length || !Tds.IsDigits(s.Substring(pos, 2)))
                {
                    throw new TdsError(TdsError.Syntax);
                }
                int n = AiLength(s, pos);
                if (pos + n > s.Length)
                {
                    throw new TdsError(TdsError.PrematureEnd);
                }
                string ai = s.Substring(pos, n);
                if (!IsKnownAi(ai))
                {
                    throw new TdsError(TdsError.UnknownAi);
                }
                pos += n;
                int end;
                if (IsPredefined(ai))
                {
                    end = pos + PredefinedLength[ai.Substring(0, 2)] - n;
                    if (end > s.Length)
                    {
                        throw new TdsError(TdsError.PrematureEnd);
                    }
                }
                else
                {
                    end = s.IndexOf(sep, pos);
                    end = end < 0 ? s.Length : end;
                }
                ais.Add(new KeyValuePair<string, string>(ai, s.Substring(pos, end - pos)));
                pos = end;
            }
            return ais;
        }

        public static string ToElementString(List<KeyValuePair<string, string>> ais)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> ai in ais)
            {
                sb.Append('(').Append(ai.Key).Append(')').Append(ai.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The predefined-length AIs first, then the others with a GS between them.
        /// </summary>
        public static string ToBarcodeString(List<KeyValuePair<string, string>> ais)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> ai in ais)
            {
                if (IsPredefined(ai.Key))
                {
                    sb.Append(ai.Key).Append(ai.Value);
                }
            }
            bool gsNeeded = false;
            foreach (KeyValuePair<string, string> ai in ais)
            {
                if (!IsPredefined(ai.Key))
                {
                    sb.Append(gsNeeded ? GS.ToString() : "").Append(ai.Key).Append(ai.Value);
                    gsNeeded = true;
                }
            }
            return sb.ToString();
        }

        private static string PercentEncode(string value)
        {
            return Tds.Escape(value, "!\"%&'()*+,/:;<=>?");
        }

        /// <summary>
        /// The key and its qualifier in the path, any other AI in the query.
        /// </summary>
        public static string ToDigitalLink(List<KeyValuePair<string, string>> ais)
        {
            string key = KeyOf(KeyScheme(ais));
            string qualifier;
            KeyQualifiers.TryGetValue(key, out qualifier);
            StringBuilder path = new StringBuilder("https://id.gs1.org/" + key + "/" + PercentEncode(Get(ais, key)));
            if (qualifier != null && Get(ais, qualifier) != null)
            {
                path.Append('/').Append(qualifier).Append('/').Append(PercentEncode(Get(ais, qualifier)));
            }
            char separator = '?';
            foreach (KeyValuePair<string, string> ai in ais)
            {
                if (ai.Key != key && ai.Key != qualifier)
                {
                    path.Append(separator).Append(ai.Key).Append('=').Append(PercentEncode(ai.Value));
                    separator = '&';
                }
            }
            return path.ToString();
        }

        /// <summary>
        /// Reads a Digital Link, or an element string in its place.
        /// </summary>
        public static List<KeyValuePair<string, string>> ParseDigitalLink(string s)
        {
            if (s.StartsWith("(", StringComparison.Ordinal))
            {
                return ParseElementString(s);
            }
            int scheme = s.IndexOf("://", StringComparison.Ordinal);
            int slash = scheme < 0 ? -1 : s.IndexOf('/', scheme + 3);
            if (slash < 0)
            {
                throw new TdsError(TdsError.Syntax);
            }
            string rest = s.Substring(slash + 1);
            string query = "";
            int q = rest.IndexOf('?');
            if (q >= 0)
            {
                query = rest.Substring(q + 1);
                rest = rest.Substring(0, q);
            }
            string[] segments = rest.Split('/');
            List<KeyValuePair<string, string>> ais = new List<KeyValuePair<string, string>>();
            int keys = 0;
            for (int i = 0; i + 1 < segments.Length; i += 2)
            {
                keys += KeyAis.ContainsKey(segments[i]) ? 1 : 0;
                AddLinkAi(ais, segments[i], segments[i + 1]);
            }
            if (segments.Length % 2 != 0)
            {
                throw new TdsError(TdsError.Syntax);
            }
            if (keys > 1)
            {
                throw new TdsError(TdsError.MultipleDigitalLinkKeys);
            }
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && Tds.IsDigits(pair.Substring(0, eq)))
                {
                    AddLinkAi(ais, pair.Substring(0, eq), pair.Substring(eq + 1));
                }
            }
            return ais;
        }

        private static void AddLinkAi(List<KeyValuePair<string, string>> ais, string ai, string value)
        {
            if (!IsKnownAi(ai))
            {
                throw new TdsError(TdsError.UnknownAi);
            }
            ais.Add(new KeyValuePair<string, string>(ai, Uri.UnescapeDataString(value)));
        }

        // --- GS1 keys of the EPC schemes ---

        public static string Get(List<KeyValuePair<string, string>> ais, string ai)
        {
            foreach (KeyValuePair<string, string> pair in ais)
            {
                if (pair.Key == ai)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public static int CheckDigit(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            }
            return (10 - sum % 10) % 10;
        }

        /// <summary>
        /// Checks that the first n characters of a key are digits ending in their check digit.
        /// </summary>
        public static void CheckKey(string value, int n)
        {
            if (value.Length < n)
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
            if (!Tds.IsDigits(value.Substring(0, n)))
            {
                throw new TdsError(TdsError.InvalidCharacter);
            }
            if (CheckDigit(value.Substring(0, n - 1)) != value[n - 1] - '0')
            {
                throw new TdsError(TdsError.InvalidCheckDigit);
            }
        }

        /// <summary>
        /// The EPC scheme of the one primary key among the AIs.
        /// </summary>
        public static string KeyScheme(List<KeyValuePair<string, string>> ais)
        {
            string scheme = null;
            foreach (KeyValuePair<string, string> ai in ais)
            {
                string s;
                if (KeyAis.TryGetValue(ai.Key, out s))
                {
                    if (scheme != null)
                    {
                        throw new TdsError(TdsError.MultipleEpcAis);
                    }
                    scheme = s;
                }
            }
            if (scheme == null)
            {
                throw new TdsError(TdsError.NoEpcAi);
            }
            return scheme;
        }

        private static string Need(List<KeyValuePair<string, string>> ais, string ai)
        {
            string v = Get(ais, ai);
            if (v == null || v.Length == 0)
            {
                throw new TdsError(TdsError.NoSecondaryAi);
            }
            return v;
        }

        /// <summary>
        /// The URI components of the key of an EPC scheme, with the given company prefix length.
        /// </summary>
        public static string[] KeyToComponents(string epcName, List<KeyValuePair<string, string>> ais, int gcpLength)
        {
            if (gcpLength < 6 || gcpLength > 12)
            {
                throw new TdsError(TdsError.ParameterOutOfRange);
            }
            int l = gcpLength;
            string v = Get(ais, KeyOf(epcName));
            string serial;
            switch (epcName)
            {
                case "sgtin":
                    CheckKey(v, 14);
                    Exact(v, 14);
                    return new string[] { v.Substring(1, l), v[0] + v.Substring(l + 1, 12 - l), Need(ais, "21") };
                case "sscc":
                    CheckKey(v, 18);
                    Exact(v, 18);
                    return new string[] { v.Substring(1, l), v[0] + v.Substring(l + 1, 16 - l) };
                case "sgln":
                    CheckKey(v, 13);
                    Exact(v, 13);
                    return new string[] { v.Substring(0, l), v.Substring(l, 12 - l), Get(ais, "254") ?? "0" };
                case "grai":
                    CheckKey(v, 14);
                    if (v[0] != '0')
                    {
                        throw new TdsError(TdsError.FieldOutOfRange);
                    }
                    serial = v.Substring(14);
                    return new string[] { v.Substring(1, l), v.Substring(l + 1, 12 - l), serial.Length > 0 ? serial : throw new TdsError(TdsError.NoSecondaryAi) };
                case "giai":
                case "cpi":
                    if (v.Length <= l)
                    {
                        throw new TdsError(TdsError.ParameterOutOfRange);
                    }
                    if (!Tds.IsDigits(v.Substring(0, l)))
                    {
                        throw new TdsError(TdsError.InvalidCharacter);
                    }
                    return epcName == "giai" ? new string[] { v.Substring(0, l), v.Substring(l) }
                        : new string[] { v.Substring(0, l), v.Substring(l), Need(ais, "8011") };
                case "gsrn":
                case "gsrnp":
                    CheckKey(v, 18);
                    Exact(v, 18);
                    return new string[] { v.Substring(0, l), v.Substring(l, 17 - l) };
                case "gdti":
                case "sgcn":
                    CheckKey(v, 13);
                    serial = v.Substring(13);
                    return new string[] { v.Substring(0, l), v.Substring(l, 12 - l), serial.Length > 0 ? serial : throw new TdsError(TdsError.NoSecondaryAi) };
                default:
                    CheckKey(v, 14);
                    Exact(v, 18);
                    return new string[] { v.Substring(1, l), v[0] + v.Substring(l + 1, 12 - l), v.Substring(14, 2), v.Substring(16, 2), Need(ais, "21") };
            }
        }

        private static void Exact(string value, int n)
        {
            if (value.Length != n || !Tds.IsDigits(value))
            {
                throw new TdsError(TdsError.FieldOutOfRange);
            }
        }

        public static string KeyOf(string epcName)
        {
            foreach (KeyValuePair<string, string> key in KeyAis)
            {
                if (key.Value == epcName)
                {
                    return key.Key;
                }
            }
            throw new TdsError(TdsError.InappropriateScheme);
        }

        private static string WithCheckDigit(string digits)
        {
            return digits + CheckDigit(digits);
        }

        /// <summary>
        /// The AIs of an EPC: the key first, then its serial or extension.
        /// </summary>
        public static List<KeyValuePair<string, string>> ToAis(Epc epc)
        {
            if (epc.Scheme.Plus)
            {
                return epc.Ais;
            }
            string[] c = epc.Components;
            string name = epc.Scheme.EpcName;
            string key = KeyOf(name);
            string value;
            string second = null;
            string secondValue = null;
            switch (name)
            {
                case "sgtin":
                case "sscc":
                    value = WithCheckDigit(c[1][0] + c[0] + c[1].Substring(1));
                    second = name == "sgtin" ? "21" : null;
                    secondValue = name == "sgtin" ? c[2] : null;
                    break;
                case "sgln":
                    value = WithCheckDigit(c[0] + c[1]);
                    second = c[2] == "0" ? null : "254";
                    secondValue = c[2];
                    break;
                case "grai":
                    value = WithCheckDigit("0" + c[0] + c[1]) + c[2];
                    break;
                case "giai":
                    value = c[0] + c[1];
                    break;
                case "gsrn":
                case "gsrnp":
                    value = WithCheckDigit(c[0] + c[1]);
                    break;
                case "gdti":
                case "sgcn":
                    value = WithCheckDigit(c[0] + c[1]) + c[2];
                    break;
                case "cpi":
                    value = c[0] + c[1];
                    second = "8011";
                    secondValue = c[2];
                    break;
                default:
                    value = WithCheckDigit(c[1][0] + c[0] + c[1].Substring(1)) + c[2] + c[3];
                    second = "21";
                    secondValue = c[4];
                    break;
            }
            List<KeyValuePair<string, string>> ais = new List<KeyValuePair<string, string>>();
            ais.Add(new KeyValuePair<string, string>(key, value));
            if (second != null)
            {
                ais.Add(new KeyValuePair<string, string>(second, secondValue));
            }
            return ais;
        }

        /// <summary>
        /// The EPC of the key among the AIs in the given tag scheme (-1: the canonical one).
        /// AIs that the scheme doesn't carry are left out.
        /// </summary>
        public static Epc FromAis(List<KeyValuePair<string, string>> ais, int scheme, int filter, int gcpLength, int encoding)
        {
            string epcName = KeyScheme(ais);
            List<Scheme> candidates;
            if (scheme >= 0)
            {
                Scheme s = Scheme.ByIndex(scheme);
                string name = s.EpcName == "dsgtin" ? "sgtin" : s.EpcName;
                if (name != epcName)
                {
                    throw new TdsError(TdsError.InappropriateScheme);
                }
                if (s.Plus)
                {
                    return new Epc { Scheme = s, Filter = filter, Ais = ais, Encoding = encoding };
                }
                candidates = new List<Scheme> { s };
            }
            else
            {
                candidates = Scheme.ForEpcName(epcName, false);
            }
            return Tds.Canonical(candidates, filter, KeyToComponents(epcName, ais, gcpLength));
        }
    }
}
