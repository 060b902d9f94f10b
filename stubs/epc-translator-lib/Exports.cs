// Stand-in for the native translator library epc-translator-lib (see README.md): the entry
// points that Api/GS1EpcLib.cs imports, each returning 0 or an index into its EPC_LIBRARY_ERRORS.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace EpcTranslatorStandIn
{
    public static unsafe class Exports
    {
        private const char GS = (char)29;

        // --- marshalling ---

        private static string In(byte* s)
        {
            return s == null ? null : Marshal.PtrToStringAnsi((IntPtr)s);
        }

        private static string HexToBits(string hex)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                {
                    throw new TdsError(TdsError.Syntax);
                }
                int v = Convert.ToInt32(c.ToString(), 16);
                sb.Append(Convert.ToString(v, 2).PadLeft(4, '0'));
            }
            return sb.ToString();
        }

        private static string BinaryToBits(int bitLength, byte* binary)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bitLength; i++)
            {
                sb.Append((binary[i / 8] >> (7 - i % 8) & 1) == 1 ? '1' : '0');
            }
            return sb.ToString();
        }

        private static string Padded(string bits)
        {
            return bits.PadRight((bits.Length + 15) / 16 * 16, '0');
        }

        private static string BitsToHex(string bits)
        {
            string padded = Padded(bits);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < padded.Length; i += 4)
            {
                sb.Append(Convert.ToInt32(padded.Substring(i, 4), 2).ToString("X"));
            }
            return sb.ToString();
        }

        private static void Put(string s, int length, byte* buffer)
        {
            if (s.Length + 1 > length)
            {
                throw new TdsError(TdsError.BufferTooSmall);
            }
            for (int i = 0; i < s.Length; i++)
            {
                buffer[i] = (byte)s[i];
            }
            buffer[s.Length] = 0;
        }

        /// <summary>
        /// Runs a conversion, writing its text result NUL-terminated; gives its return code.
        /// </summary>
        private static int Text(Func<string> work, int length, byte* buffer)
        {
            try
            {
                Put(work(), length, buffer);
                return 0;
            }
            catch (TdsError e)
            {
                return e.Code;
            }
            catch (Exception)
            {
                return TdsError.InvalidInput;
            }
        }

        /// <summary>
        /// Runs a conversion to bits, writing them as bytes padded to 16-bit words.
        /// </summary>
        private static int Binary(Func<string> work, int length, byte* buffer, int* count)
        {
            try
            {
                string bits = Padded(work());
                if (bits.Length / 8 > length)
                {
                    return TdsError.BufferTooSmall;
                }
                for (int i = 0; i < bits.Length / 8; i++)
                {
                    buffer[i] = Convert.ToByte(bits.Substring(8 * i, 8), 2);
                }
                *count = bits.Length / 8;
                return 0;
            }
            catch (TdsError e)
            {
                return e.Code;
            }
            catch (Exception)
            {
                return TdsError.InvalidInput;
            }
        }

        /// <summary>
        /// Runs a parse into AIs, filling 5-byte AI slots and valueLength-byte value slots.
        /// </summary>
        private static int Ais(Func<List<KeyValuePair<string, string>>> work, int aiCount, int valueLength, byte* ais, byte* values, int* count)
        {
            try
            {
                List<KeyValuePair<string, string>> result = work();
                if (result.Count > aiCount)
                {
                    return TdsError.TooManyAis;
                }
                for (int i = 0; i < result.Count; i++)
                {
                    Put(result[i].Key, 5, ais + 5 * i);
                    Put(result[i].Value, valueLength, values + valueLength * i);
                }
                *count = result.Count;
                return 0;
            }
            catch (TdsError e)
            {
                return e.Code;
            }
            catch (Exception)
            {
                return TdsError.InvalidInput;
            }
        }

        private static Epc TagUri(string uri)
        {
            if (uri == null || !uri.StartsWith("urn:epc:tag:", StringComparison.Ordinal))
            {
                throw new TdsError(TdsError.Syntax);
            }
            return Tds.ParseUri(uri, -1, 0);
        }

        private static List<KeyValuePair<string, string>> Barcode(string barcode)
        {
            return Gs1.ParseBarcodeString(barcode, GS);
        }

        // --- hex and binary to text ---

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToEpcUri")]
        public static int HexToEpcUri(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Tds.PureIdentityUri(Tds.Decode(HexToBits(h))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToEpcTagUri")]
        public static int HexToEpcTagUri(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Tds.TagUri(Tds.Decode(HexToBits(h))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToGS1ElementString")]
        public static int HexToGs1ElementString(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Gs1.ToElementString(Gs1.ToAis(Tds.Decode(HexToBits(h)))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToBarcodeString")]
        public static int HexToBarcodeString(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Gs1.ToBarcodeString(Gs1.ToAis(Tds.Decode(HexToBits(h)))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToDigitalLink")]
        public static int HexToDigitalLink(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Gs1.ToDigitalLink(Gs1.ToAis(Tds.Decode(HexToBits(h)))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_hexToTagSchemeName")]
        public static int HexToTagSchemeName(byte* hex, int length, byte* buffer)
        {
            string h = In(hex);
            return Text(() => Tds.Decode(HexToBits(h)).Scheme.Name, length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToEpcUri")]
        public static int BinaryToEpcUri(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Tds.PureIdentityUri(Tds.Decode(b)), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToEpcTagUri")]
        public static int BinaryToEpcTagUri(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Tds.TagUri(Tds.Decode(b)), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToGs1ElementString")]
        public static int BinaryToGs1ElementString(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Gs1.ToElementString(Gs1.ToAis(Tds.Decode(b))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToAIs")]
        public static int BinaryToAis(int bitLength, byte* binary, int aiCount, int valueLength, byte* ais, byte* values, int* count)
        {
            string b = BinaryToBits(bitLength, binary);
            return Ais(() => Gs1.ToAis(Tds.Decode(b)), aiCount, valueLength, ais, values, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToBarcodeString")]
        public static int BinaryToBarcodeString(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Gs1.ToBarcodeString(Gs1.ToAis(Tds.Decode(b))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToDigitalLink")]
        public static int BinaryToDigitalLink(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Gs1.ToDigitalLink(Gs1.ToAis(Tds.Decode(b))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_binaryToTagSchemeName")]
        public static int BinaryToTagSchemeName(int bitLength, byte* binary, int length, byte* buffer)
        {
            string b = BinaryToBits(bitLength, binary);
            return Text(() => Tds.Decode(b).Scheme.Name, length, buffer);
        }

        // --- URIs to hex and binary ---

        [UnmanagedCallersOnly(EntryPoint = "epc_epcUriToHex")]
        public static int EpcUriToHex(byte* uri, int scheme, int filter, int length, byte* buffer)
        {
            string u = In(uri);
            return Text(() => BitsToHex(Tds.Encode(Tds.ParseUri(u, scheme, filter))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_epcUriToBinary")]
        public static int EpcUriToBinary(byte* uri, int scheme, int filter, int length, byte* buffer, int* count)
        {
            string u = In(uri);
            return Binary(() => Tds.Encode(Tds.ParseUri(u, scheme, filter)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_epcTagUriToHex")]
        public static int EpcTagUriToHex(byte* uri, int length, byte* buffer)
        {
            string u = In(uri);
            return Text(() => BitsToHex(Tds.Encode(TagUri(u))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_epcTagUriToBinary")]
        public static int EpcTagUriToBinary(byte* uri, int length, byte* buffer, int* count)
        {
            string u = In(uri);
            return Binary(() => Tds.Encode(TagUri(u)), length, buffer, count);
        }

        // --- element strings, barcode strings and Digital Links to hex and binary ---

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToHex")]
        public static int Gs1ElementStringToHex(byte* elementString, int scheme, int filter, int gcpLength, int length, byte* buffer)
        {
            string s = In(elementString);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Gs1.ParseElementString(s), scheme, filter, gcpLength, -1))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToHexEnc")]
        public static int Gs1ElementStringToHexEnc(byte* elementString, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer)
        {
            string s = In(elementString);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Gs1.ParseElementString(s), scheme, filter, gcpLength, encoding))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToBinary")]
        public static int Gs1ElementStringToBinary(byte* elementString, int scheme, int filter, int gcpLength, int length, byte* buffer, int* count)
        {
            string s = In(elementString);
            return Binary(() => Tds.Encode(Gs1.FromAis(Gs1.ParseElementString(s), scheme, filter, gcpLength, -1)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToBinaryEnc")]
        public static int Gs1ElementStringToBinaryEnc(byte* elementString, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer, int* count)
        {
            string s = In(elementString);
            return Binary(() => Tds.Encode(Gs1.FromAis(Gs1.ParseElementString(s), scheme, filter, gcpLength, encoding)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_barcodeStringToHex")]
        public static int BarcodeStringToHex(byte* barcodeString, int scheme, int filter, int gcpLength, int length, byte* buffer)
        {
            string s = In(barcodeString);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Barcode(s), scheme, filter, gcpLength, -1))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_barcodeStringToHexEnc")]
        public static int BarcodeStringToHexEnc(byte* barcodeString, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer)
        {
            string s = In(barcodeString);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Barcode(s), scheme, filter, gcpLength, encoding))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_barcodeStringToBinary")]
        public static int BarcodeStringToBinary(byte* barcodeString, int scheme, int filter, int gcpLength, int length, byte* buffer, int* count)
        {
            string s = In(barcodeString);
            return Binary(() => Tds.Encode(Gs1.FromAis(Barcode(s), scheme, filter, gcpLength, -1)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_barcodeStringToBinaryEnc")]
        public static int BarcodeStringToBinaryEnc(byte* barcodeString, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer, int* count)
        {
            string s = In(barcodeString);
            return Binary(() => Tds.Encode(Gs1.FromAis(Barcode(s), scheme, filter, gcpLength, encoding)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_barcodeStringToAIs")]
        public static int BarcodeStringToAis(byte* barcodeString, byte separator, int aiCount, int valueLength, byte* ais, byte* values, int* count)
        {
            string s = In(barcodeString);
            return Ais(() => Gs1.ParseBarcodeString(s, (char)separator), aiCount, valueLength, ais, values, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_digitalLinkToHex")]
        public static int DigitalLinkToHex(byte* digitalLink, int scheme, int filter, int gcpLength, int length, byte* buffer)
        {
            string s = In(digitalLink);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Gs1.ParseDigitalLink(s), scheme, filter, gcpLength, -1))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_digitalLinkToHexEnc")]
        public static int DigitalLinkToHexEnc(byte* digitalLink, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer)
        {
            string s = In(digitalLink);
            return Text(() => BitsToHex(Tds.Encode(Gs1.FromAis(Gs1.ParseDigitalLink(s), scheme, filter, gcpLength, encoding))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_digitalLinkToBinary")]
        public static int DigitalLinkToBinary(byte* digitalLink, int scheme, int filter, int gcpLength, int length, byte* buffer, int* count)
        {
            string s = In(digitalLink);
            return Binary(() => Tds.Encode(Gs1.FromAis(Gs1.ParseDigitalLink(s), scheme, filter, gcpLength, -1)), length, buffer, count);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_digitalLinkToBinaryEnc")]
        public static int DigitalLinkToBinaryEnc(byte* digitalLink, int scheme, int filter, int gcpLength, int encoding, int length, byte* buffer, int* count)
        {
            string s = In(digitalLink);
            return Binary(() => Tds.Encode(Gs1.FromAis(Gs1.ParseDigitalLink(s), scheme, filter, gcpLength, encoding)), length, buffer, count);
        }

        // --- text to text ---

        [UnmanagedCallersOnly(EntryPoint = "epc_epcUriToGs1ElementString")]
        public static int EpcUriToGs1ElementString(byte* uri, int length, byte* buffer)
        {
            string u = In(uri);
            return Text(() => Gs1.ToElementString(Gs1.ToAis(Tds.ParseUri(u, -1, 0))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_epcUriToBarcodeString")]
        public static int EpcUriToBarcodeString(byte* uri, int length, byte* buffer)
        {
            string u = In(uri);
            return Text(() => Gs1.ToBarcodeString(Gs1.ToAis(Tds.ParseUri(u, -1, 0))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_epcTagUriToGs1ElementString")]
        public static int EpcTagUriToGs1ElementString(byte* uri, int length, byte* buffer)
        {
            string u = In(uri);
            return Text(() => Gs1.ToElementString(Gs1.ToAis(TagUri(u))), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToEpcUri")]
        public static int Gs1ElementStringToEpcUri(byte* elementString, int gcpLength, int length, byte* buffer)
        {
            string s = In(elementString);
            return Text(() => Tds.PureIdentityUri(Gs1.FromAis(Gs1.ParseElementString(s), -1, 0, gcpLength, -1)), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToEpcTagUri")]
        public static int Gs1ElementStringToEpcTagUri(byte* elementString, int scheme, int filter, int gcpLength, int length, byte* buffer)
        {
            string s = In(elementString);
            return Text(() => Tds.TagUri(Gs1.FromAis(Gs1.ParseElementString(s), scheme, filter, gcpLength, -1)), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_gs1ElementStringToDigitalLink")]
        public static int Gs1ElementStringToDigitalLink(byte* elementString, int length, byte* buffer)
        {
            string s = In(elementString);
            return Text(() => Gs1.ToDigitalLink(Gs1.ParseElementString(s)), length, buffer);
        }

        [UnmanagedCallersOnly(EntryPoint = "epc_digitalLinkToGs1ElementString")]
        public static int DigitalLinkToGs1ElementString(byte* digitalLink, int length, byte* buffer)
        {
            string s = In(digitalLink);
            return Text(() => Gs1.ToElementString(Gs1.ParseDigitalLink(s)), length, buffer);
        }

        /// <summary>
        /// The number of a tag scheme name; -1 for no name.
        /// </summary>
        [UnmanagedCallersOnly(EntryPoint = "epc_tagSchemeNameToEnum")]
        public static int TagSchemeNameToEnum(byte* schemeName, int* scheme)
        {
            string name = In(schemeName);
            try
            {
                *scheme = name == null ? -1 : Scheme.ByName(name).Index;
                return 0;
            }
            catch (TdsError e)
            {
                return e.Code;
            }
        }
    }
}
