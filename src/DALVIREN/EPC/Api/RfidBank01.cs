namespace DALVIREN.EPC.Api {

    using System;
    using System.Text;
    using com.dalviren.java.lang;
    using com.dalviren.java.util.regex;
    using System.Numerics;
    using DALVIREN.EPC.Common;
    using DALVIREN.EPC.Grammar;

    /// <summary>
    /// Represents the entire contents of an 'EPC/UII memory bank' (also known as bank 01) of an
    /// RFID tag. This is achieved by combining the 'UII' (see <seealso cref="UiiBytes"/>)
    /// (Unique Item Identifier) with the 'protocol control' (PC) bits in one string of bits.
    /// If the toggle bit is zero, which means that the tag is formatted for an <code>EPCglobal</code>
    /// application, then part of the protocol control bits are interpreted as the length of the UII
    /// in units of 16 bits (2 octets) which allows the tag to be used in 'open environments' where
    /// tags conforming to various encoding schemes and various UII lengths are used. If the toggle
    /// bit is one, which means that the tag is formatted for an ISO application, then part of the
    /// PC bits represent the 'air filter identifier' (AFI) which is specified by ISO JTC 1 SC 31
    /// <code>(ISO 15962)</code>. This 'open environment' length indication is <em>not</em> present
    /// when using an ISO application. Whether the tag is formatted for an ISO application or an
    /// EPCglobal application, the protocol control bits also contain a bit that indicates whether a
    /// 'user memory B' exists.
    /// </summary>
    public class RfidBank01
    {
        /// <summary>
        /// The raw URI body patterns are tried in FromRawUri in the order hex, AFI, decimal; the
        /// first full match wins.
        /// </summary>
        private static readonly Pattern DECIMAL_RAW_URI_BODY_PATTERN = Pattern.compile(DALVIREN.EPC.Grammar.Grammar.DecimalRawURIBody);
        private static readonly Pattern HEX_RAW_URI_BODY_PATTERN = Pattern.compile(DALVIREN.EPC.Grammar.Grammar.HexRawURIBody);
        private static readonly Pattern AFI_RAW_URI_BODY_PATTERN = Pattern.compile(DALVIREN.EPC.Grammar.Grammar.AFIRawURIBody);
        /// <summary>
        /// Used with repeated find calls in SetControlFields; group 1 is the control name and group
        /// 2 its value text.
        /// </summary>
        private static readonly Pattern CONTROL_FIELD_PATTERN = Pattern.compile(DALVIREN.EPC.Grammar.Grammar.ControlField);
        /// <summary>
        /// Toggle bit of the PC word: zero means an EPCglobal layout with attribute bits in the low
        /// byte, one means an ISO layout with the AFI there.
        /// </summary>
        private static readonly int TOGGLE_MASK = 256; /* 0x100 */
        /// <summary>
        /// When set, one XPC word follows the PC word in backscatter, shifting the EPC or UII start
        /// from byte 2 to byte 4.
        /// </summary>
        private static readonly ushort XPC_MASK = 512; /* 0x200 */
        private static readonly ushort UMI_MASK = 1024; /* 0x400 */
        /// <summary>
        /// Low byte of the PC word; holds the AFI when the toggle bit is set and the attribute bits
        /// otherwise. Also used as a plain 0xff byte mask elsewhere.
        /// </summary>
        private const int AFI_MASK = 255; /* 0xff */
        /// <summary>
        /// Top five bits of the PC word give the EPC or UII length in 16-bit words, so at most 31
        /// words fit.
        /// </summary>
        private const int PC_LENGTH_MASK = 63488; /* 0xf800 */
        private const int PC_LENGTH_SHIFT = 11;

        /// <summary>
        /// Full protocol control word: length, user memory, XPC, toggle and low-byte fields packed
        /// together.
        /// </summary>
        private ushort M_pcWord;

        /// <summary>
        /// First XPC word; only written to backscatter when the XPC bit of the PC word is set.
        /// </summary>
        private ushort M_xpcw1;

        /// <summary>
        /// EPC or UII bits without the PC or XPC words; the only field used by Equals and
        /// GetHashCode.
        /// </summary>
        private BitString M_epcPortion;

 
        /// <summary>
        /// Prevents instantiation except by the factory methods of this class.
        /// </summary>
        private RfidBank01(BitString epcPortion)
        {
            // Rounds the bit length up to whole words, e.g. 96 bits gives 6 and 100 bits gives 7.
            // A length over 31 words does not fit in five bits and the shift overflows into the
            // cast.
            int epcLengthCode = (epcPortion.Length + 15) / 16;
            // Toggle, XPC, user memory and attribute bits all start at zero here, so the instance
            // is an EPCglobal one.
            this.M_pcWord = (ushort) (epcLengthCode << PC_LENGTH_SHIFT);
            this.M_epcPortion = epcPortion;
        }

        /// <summary>
        /// Prevents instantiation except by the factory methods of this class.
        /// </summary>
        private RfidBank01(byte afi, BitString uiiPortion)
        {
            // Same rounding as the EPCglobal constructor, e.g. 40 bits of UII gives a length code
            // of 3.
            int uiiLengthCode = (uiiPortion.Length + 15) / 16;
            // Sets the toggle bit so the low byte is read back as the AFI rather than attribute
            // bits.
            this.M_pcWord = (ushort) (uiiLengthCode << PC_LENGTH_SHIFT | TOGGLE_MASK | (afi & AFI_MASK));
            this.M_epcPortion = uiiPortion;
        }

        /// <summary>
        /// Prevents instantiation except by the factory methods of this class.
        /// </summary>
        private RfidBank01(ushort pcWord, BitString epcPortion, ushort xpcw1)
        {
            // Takes the PC word as given, so its length field may disagree with the bits actually
            // held.
            this.M_pcWord = pcWord;
            this.M_epcPortion = epcPortion;
            this.M_xpcw1 = xpcw1;
        }

        internal virtual BitString EpcBitString
        {
            get
            {
                return M_epcPortion;
            }
        }


        /// <summary>
        /// Creates an instance of this class whose content is specified by an array of bytes which
        /// contains a DALVIREN EPC URI and whose EPC header indicates an EPCglobal application.
        /// </summary>
        /// <param name="bytes"> the sequence of bytes </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromEpcBytes(byte[] bytes)
        {
            // The second argument is assumed to pad the bit string to a multiple of 16 bits, as
            // with PadTo(16) used by the other factories.
            return new RfidBank01(new BitString(bytes, 16));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by an array of half-word
        /// (2-byte) integers which contains a DALVIREN EPC URI and whose EPC header indicates an EPCglobal
        /// application.
        /// </summary>
        /// <param name="words"> the sequence of half-word integers </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromEpcWords(ushort[] words)
        {
            return new RfidBank01(new BitString(words));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by arguments which are
        /// guaranteed to represent an action outside the scope of EPCglobal and by an array of bytes
        /// which contains the T-bit usage (and N-bit numbering system identifier if applicable) and
        /// any state field which may be present (if the numbering system identifier is not in the
        /// reserved range) and whose EPC header indicates use outside the scope of EPCglobal.
        /// </summary>
        /// <param name="afi"> air filter identifier - this is the first octet of the 'protocol
        /// information' (PI) bits of the protocol control bits, as specified in the ISO standard </param>
        /// <param name="uiiBytes"> the sequence of bytes </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromAfiUiiBytes(byte afi, byte[] uiiBytes)
        {
            return new RfidBank01(afi, new BitString(uiiBytes, 16));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by an array of bytes whose
        /// first element is the AFI and whose remaining elements are the UII of an application
        /// outside the scope of EPCglobal.
        /// </summary>
        /// <param name="bytes"> the sequence of bytes </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromAfiUiiBytes(byte[] bytes)
        {
            // An empty array gives AFI zero and an empty UII rather than an exception.
            if (bytes.Length == 0)
            {
                return FromAfiUiiBytes((byte) 0, new byte[0]);
            }
            else
            {
                // Everything after the first byte is the UII; a one-byte array gives an empty UII.
                byte[] uiiBytes = new byte[bytes.Length - 1];
                Array.Copy(bytes, 1, uiiBytes, 0, bytes.Length - 1);
                return FromAfiUiiBytes(bytes[0], uiiBytes);
            }
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by arguments which are
        /// guaranteed to represent an action outside the scope of EPCglobal and by an array of
        /// half-word integers which contains the T-bit usage (and N-bit numbering system identifier
        /// if applicable) and any state field which may be present (if the numbering system
        /// identifier is not in the reserved range) and whose EPC header indicates use outside the
        /// scope of EPCglobal.
        /// </summary>
        /// <param name="afi"> air filter identifier - this is the first octet of the 'protocol
        /// information' (PI) bits of the protocol control bits, as specified in the ISO standard </param>
        /// <param name="words"> the sequence of half-word integers </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromAfiUiiWords(byte afi, ushort[] words)
        {
            return new RfidBank01(afi, new BitString(words));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by an array of bytes which
        /// contains a 'protocol control' (PC) word, then any 'XPC' word (only allowed in a memory
        /// that's readable by first tags, such as memory programmed at manufacturing time), then a
        /// DALVIREN EPC URI followed by any extra data, which would typically be a CRC code.
        /// </summary>
        /// <param name="bytes"> the sequence of bytes starting with the PC word and any XPC word </param>
        /// <param name="adjustEpcUiiLength"> if <code>true</code> the PC word in the given array is
        ///        ignored and is instead computed by counting the octets actually supplied </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromBackscatterBytes(byte[] bytes, bool adjustEpcUiiLength)
        {
            // Missing bytes read as zero, so an array shorter than two bytes yields a PC word of
            // zero or a partial one instead of failing.
            ushort pcWord = (ushort) (GetByteOrZero(bytes, 0) << 8 | GetByteOrZero(bytes, 1));
            // This is the index of the first octet that contains the EPC or UII
            int i = 2;
            ushort xpcWord = 0;
            // The XPC bit decides whether the payload starts at byte 2 or byte 4.
            if ((pcWord & XPC_MASK) != 0)
            {
                xpcWord = (ushort) (GetByteOrZero(bytes, 2) << 8 | GetByteOrZero(bytes, 3));
                i = 4;
            }
            // Compute number of bytes of EPC or UII in backscatter
            int epcLen = Math.Max(0, bytes.Length - i);
            // Compute number of words of EPC or UII in backscatter (round up)
            int epcLenWords = (epcLen + 1) / 2;
            // If we're permitted to adjust the (X)PC bits to reflect the actual length
            // of the EPC or UII, then we'll use the computed number of words; else we'll
            // use whatever's in the (X)PC bits.
            int epcUiiLenWords = adjustEpcUiiLength ? epcLenWords : (pcWord & PC_LENGTH_MASK) >> PC_LENGTH_SHIFT;
            // Compute number of bytes of EPC or UII that are to be filled into an EPC or UII
            int epcUiiLenBytes = epcUiiLenWords * 2;
            // Initialize array of octets into which we'll extract the EPC or UII
            byte[] epcBytes = new byte[epcUiiLenBytes];
            // Extract the EPC or UII from the input array into array EPC bytes is supposed to have,
            // truncating or padding as necessary. (This is how we handle the case where
            // permitted to adjust the (X)PC bits and the case where the input (X)PC bits
            // tell the truth and the case where the (X)PC bits don't tell the truth and
            // the input is messed up and the (X)PC bits don't match the actual length.)
            if (epcLen > 0)
            {
                // Copies no more than both sizes allow; any shortfall stays zero and any excess is
                // dropped.
                Array.Copy(bytes, i, epcBytes, 0, Math.Min(epcUiiLenBytes, epcLen));
            }
            // Adjust the PC bits to reflect the actual EPC or UII length
            if (adjustEpcUiiLength)
            {
                // Only the five length bits are replaced; toggle, XPC, user memory and low-byte
                // bits are kept. The mask drops counts above 31.
                pcWord = (ushort) ((pcWord & ~PC_LENGTH_MASK) | ((epcUiiLenWords << PC_LENGTH_SHIFT) & PC_LENGTH_MASK));
            }
            // Make the object!
            return new RfidBank01(pcWord, new BitString(epcBytes, 16), xpcWord);
        }

        /// <summary>
        /// Returns zero past the end so short input can still yield a PC or XPC word.
        /// </summary>
        private static byte GetByteOrZero(byte[] bytes, int i)
        {
            if (i >= bytes.Length)
            {
                return 0;
            }
            else
            {
                return (byte) ((bytes[i] & 0xff));
            }
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by an array of half-word
        /// (2-byte) integers which contains the contents of the 'EPC/UII memory bank' as received
        /// from an RFID tag.
        /// </summary>
        /// <param name="words"> the sequence of half-word integers </param>
        /// <param name="adjustEpcUiiLength"> if <code>true</code> the <code>epcUiiLength</code> is computed
        ///        from the length of the specified array, else it is computed from the first 5
        ///        bits of the first element of the array </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromBackscatterWords(ushort[] words, bool adjustEpcUiiLength)
        {
            return FromBackscatterBytes(WordsToBytes(words), adjustEpcUiiLength);
        }

        /// <summary>
        /// Big-endian: the high byte of each word comes first, e.g. 0x3000 becomes 0x30, 0x00.
        /// </summary>
        private static byte[] WordsToBytes(ushort[] words)
        {
            byte[] result = new byte[words.Length * 2];
            for (int i = 0; i < words.Length; i++)
            {
                result[i * 2] = (byte) (words[i] >> 8);
                result[i * 2 + 1] = (byte) (words[i] & 0xff);
            }
            return result;
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by a 12-field DALVIREN EPC tag
        /// URI or DALVIREN EPC raw URI, optionally preceded by control fields, as defined by the EPC
        /// Tag Data Standard.
        /// </summary>
        /// <param name="uri"> the text of the URI </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromTagOrRawUri(string uri)
        {
            if (uri == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            // Control fields are only looked for right after the 12-character prefix
            // "urn:epc:tag:" or "urn:epc:raw:".
            string controlFields = ExtractControlFields(uri);
            string uriWithoutControlFields;
            if (controlFields == null)
            {
                uriWithoutControlFields = uri;
            }
            else
            {
                // Cuts out the control fields and the colon after them, e.g.
                // "urn:epc:raw:[umi=1]:96.x..." becomes "urn:epc:raw:96.x...".
                uriWithoutControlFields = uri.Substring(0, 12) + uri.Substring(13 + controlFields.Length);
            }
            RfidBank01 result;
            if (uriWithoutControlFields.StartsWith("urn:epc:tag:", StringComparison.Ordinal))
            {
                result = FromTagUri(uriWithoutControlFields);
            }
            else if (uriWithoutControlFields.StartsWith("urn:epc:raw:", StringComparison.Ordinal))
            {
                result = FromRawUri(uriWithoutControlFields);
            }
            else
            {
                throw new EpcException("Not a tag uri or raw uri", "RfidBank01.1");
            }
            if (controlFields != null)
            {
                // Applied after decoding because the check on att needs the toggle bit that
                // decoding sets.
                SetControlFields(result, controlFields);
            }
            return result;
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme name, filter value, and GCP length for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, string epcTagSchemeName, int filter, int gcpLength)
        {
            if (elementString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            // The encoding is padded to whole words so the length code in the PC word covers all
            // its bits.
            return new RfidBank01(Gs1EpcLib.EpcGs1ElementStringToBinary(elementString, epcTagSchemeName, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme, filter value, and GCP length. for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            if (elementString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcGs1ElementStringToBinary(elementString, scheme, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme name and filter value, which is permitted till persist
        /// only when using the canonical scheme name, plus explicit determination of which
        /// encodings of GDTI and GSRN are to be supported. This method also does not encode GCPs of
        /// length 6.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, string epcTagSchemeName, int filter)
        {
            // A GCP length of zero is passed on to the four-argument overload.
            return FromGs1ElementString(elementString, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme and filter value which is permitted till persist only when
        /// using the canonical scheme name, plus explicit determination of which encodings of GDTI
        /// and GSRN are to be supported. This method also does not encode GCPs of length 6.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, Gs1EpcLib.TagSchemes scheme, int filter)
        {
            return FromGs1ElementString(elementString, scheme, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme name, filter value, and encoding for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element
        ///        string or <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            if (elementString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcGs1ElementStringToBinary(elementString, epcTagSchemeName, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on the content of an element string, with
        /// accompanying DALVIREN EPC tag scheme, filter value, and encoding for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            if (elementString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcGs1ElementStringToBinary(elementString, scheme, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a <code>Gs1ElementString</code>, with
        /// accompanying DALVIREN EPC tag scheme name, filter value, and GCP length for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(Gs1ElementString elementString, string epcTagSchemeName, int filter, int gcpLength)
        {
            // The element string is encoded through its barcode characters, not through its text.
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(elementString.BarCodeCharactersInOrder, epcTagSchemeName, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a <code>Gs1ElementString</code>, with
        /// accompanying DALVIREN EPC tag scheme, filter value, and GCP length for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(Gs1ElementString elementString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(elementString.BarCodeCharactersInOrder, scheme, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a <code>Gs1ElementString</code>, with
        /// accompanying DALVIREN EPC tag scheme name and filter value which is permitted till persist
        /// only when using the canonical scheme name, plus explicit determination of which encodings
        /// of GDTI and GSRN are to be supported. This method also does not encode GCPs of length 6.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(Gs1ElementString elementString, string epcTagSchemeName, int filter)
        {
            return FromGs1ElementString(elementString, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class based on a <code>Gs1ElementString</code>, with
        /// accompanying DALVIREN EPC tag scheme name, filter value, and encoding for use when encoding DALVIREN
        /// general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(Gs1ElementString elementString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(elementString.BarCodeCharactersInOrder, epcTagSchemeName, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a <code>Gs1ElementString</code>, with
        /// accompanying DALVIREN EPC tag scheme, filter value, and encoding for use when encoding DALVIREN
        /// general manager number based URIs.
        /// </summary>
        /// <param name="elementString"> the element string </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromGs1ElementString(Gs1ElementString elementString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(elementString.BarCodeCharactersInOrder, scheme, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by barcode character data
        /// (in Syntax Dictionary AI order, without FNC1s), with accompanying DALVIREN EPC tag scheme name,
        /// filter value, and GCP length for use when encoding DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="barcodeString"> the barcode character data </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element
        ///        string or <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromBarCodeCharacters(string barcodeString, string epcTagSchemeName, int filter, int gcpLength)
        {
            if (barcodeString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(barcodeString, epcTagSchemeName, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by barcode character data
        /// (in Syntax Dictionary AI order, without FNC1s), with accompanying DALVIREN EPC tag scheme,
        /// filter value, and GCP length for use when encoding DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="barcodeString"> the barcode character data </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromBarCodeCharacters(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            if (barcodeString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(barcodeString, scheme, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by barcode character data
        /// (in Syntax Dictionary AI order, without FNC1s), with accompanying DALVIREN EPC tag scheme name
        /// and filter value which is permitted till persist only when using the canonical scheme
        /// name, plus explicit determination of which encodings of GDTI and GSRN are to be
        /// supported.  This method also does not encode GCPs of length 6.
        /// </summary>
        /// <param name="barcodeString"> the barcode character data </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromBarCodeCharacters(string barcodeString, string epcTagSchemeName, int filter)
        {
            return FromBarCodeCharacters(barcodeString, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by barcode character data
        /// (in Syntax Dictionary AI order, without FNC1s), with accompanying DALVIREN EPC tag scheme and
        /// filter value which is permitted till persist only when using the canonical scheme name,
        /// plus explicit determination of which encodings of GDTI and GSRN are to be supported. This
        /// method also does not encode GCPs of length 6.
        /// </summary>
        /// <param name="barcodeString"> the barcode character data </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromBarCodeCharacters(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter)
        {
            return FromBarCodeCharacters(barcodeString, scheme, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class whose content is specified by barcode character data
        /// (in Syntax Dictionary AI order, without FNC1s), with accompanying DALVIREN EPC tag scheme name,
        /// filter value, and encoding for use when encoding DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="barcodeString"> the barcode character data </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element
        ///        string or <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified element string
        ///         under the specified conditions </returns>
        public static RfidBank01 FromBarCodeCharacters(string barcodeString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            if (barcodeString == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcBarcodeStringToBinary(barcodeString, epcTagSchemeName, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Returns the text from the opening bracket up to, not including, the next colon, or null
        /// if there is no bracket at position 12 or no later colon.
        /// </summary>
        private static string ExtractControlFields(string uri)
        {
            if (uri.Length > 12 && uri[12] == '[')
            {
                int i = uri.IndexOf(':', 12);
                if (i < 0)
                {
                    return null;
                }
                return uri.Substring(12, i - 12);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link URI or DALVIREN Element string,
        /// with accompanying DALVIREN EPC tag scheme name, filter value, and GCP length for use when
        /// encoding DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="digitalLink"> the Digital Link URI or Element string </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the digital link or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, string epcTagSchemeName, int filter, int gcpLength)
        {
            if (digitalLink == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcDigitalLinkToBinary(digitalLink, epcTagSchemeName, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link URI or DALVIREN Element string,
        /// with accompanying DALVIREN EPC tag scheme, filter value, and GCP length.
        /// </summary>
        /// <param name="digitalLink"> the Digital Link URI or Element String </param>
        /// <param name="scheme"> the scheme to use when encoding the digital link or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="gcpLength"> the length of the DALVIREN company prefix to be encoded in the
        ///        EPC numeric </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            if (digitalLink == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcDigitalLinkToBinary(digitalLink, scheme, filter, gcpLength).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link URI or DALVIREN Element String,
        /// with accompanying DALVIREN EPC tag scheme name and filter value which is permitted till
        /// persist only when using the canonical scheme name, plus explicit determination of which
        /// encodings of GDTI and GSRN are to be supported. This method also does not encode GCPs of
        /// length 6.
        /// </summary>
        /// <param name="digitalLink"> the DALVIREN Digital Link URI or Element String </param>
        /// <param name="epcTagSchemeName"> the scheme to use when encoding the digital link or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, string epcTagSchemeName, int filter)
        {
            return FromDigitalLink(digitalLink, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link or DALVIREN Element string, with
        /// accompanying DALVIREN EPC tag scheme and filter value which is permitted till persist only
        /// when using the canonical scheme name, plus explicit determination of which encodings of
        /// GDTI and GSRN are to be supported. This method also does not encode GCPs of length 6.
        /// </summary>
        /// <param name="digitalLink"> the DALVIREN Digital Link or Element String </param>
        /// <param name="scheme"> the scheme to use when encoding the digital link or
        ///        <code>null</code> to use the canonical scheme; see table above for legal values </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*"; see table
        ///        above for legal values </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter)
        {
            return FromDigitalLink(digitalLink, scheme, filter, 0);
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link URI or DALVIREN Element string,
        /// with accompanying DALVIREN EPC tag scheme name, filter value, and encoding for use when
        /// encoding DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="digitalLink"> the DALVIREN Digital Link URI or Element String </param>
        /// <param name="epcTagSchemeName"> the scheme name to use when encoding the element
        ///        string or <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            if (digitalLink == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcDigitalLinkToBinary(digitalLink, epcTagSchemeName, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Creates an instance of this class based on a DALVIREN Digital Link URI or DALVIREN Element String,
        /// with accompanying DALVIREN EPC tag scheme, filter value, and encoding for use when encoding
        /// DALVIREN general manager number based URIs.
        /// </summary>
        /// <param name="digitalLink"> the DALVIREN Digital Link String or Element String </param>
        /// <param name="scheme"> the scheme to use when encoding the element string or
        ///        <code>null</code> to use the canonical scheme </param>
        /// <param name="filter"> the filter value; a value of -1 will be encoded as "*" </param>
        /// <param name="encoding"> which encoding of GDTI and GSRN to support </param>
        /// <returns> an <code>RfidBank01</code> containing the encoding of the specified digital
        ///         link under the specified conditions </returns>
        public static RfidBank01 FromDigitalLink(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            if (digitalLink == null)
            {
                throw new EpcException("Null argument", "RfidBank01.0");
            }
            return new RfidBank01(Gs1EpcLib.EpcDigitalLinkToBinary(digitalLink, scheme, filter, encoding).PadTo(16));
        }

        /// <summary>
        /// Each control must begin exactly where the previous one ended; a gap, stray text or
        /// unknown name throws. A name may appear only once.
        /// </summary>
        private static void SetControlFields(RfidBank01 result, string controlFields)
        {
            bool hasAttributeBits = false;
            bool hasUserMemory = false;
            bool hasXpcBits = false;
            Matcher controlFieldMatcher = CONTROL_FIELD_PATTERN.matcher(controlFields);
            for (int i = 0; i < controlFields.Length; )
            {
                if (!controlFieldMatcher.find() || controlFieldMatcher.start() != i)
                {
                    throw new EpcException("Syntax error in control fields", "RfidBank01.2");
                }
                i = controlFieldMatcher.end();
                string controlName = controlFieldMatcher.group(1);
                int controlValue = ParseControlValue(controlFieldMatcher.group(2));
                if (controlName.Equals("att"))
                {
                    if (hasAttributeBits)
                    {
                        throw new EpcException("URI contains two or more '[att=...]' controls", "RfidBank01.3");
                    }
                    // The low byte already holds an AFI when the toggle bit is set, so attribute
                    // bits cannot share it.
                    if ((result.M_pcWord & TOGGLE_MASK) != 0)
                    {
                        throw new EpcException("'[att=...]' control not allowed when an AFI is specified", "RfidBank01.4");
                    }
                    if (controlValue >= 256)
                    {
                        throw new EpcException("Value of '[att=...]' control is out of range", "RfidBank01.5");
                    }
                    // ORed in, relying on the low byte still being zero from the constructors used
                    // by FromTagUri and FromRawUri.
                    result.M_pcWord |= (ushort) controlValue;
                    hasAttributeBits = true;
                }
                else if (controlName.Equals("umi"))
                {
                    if (hasUserMemory)
                    {
                        throw new EpcException("URI contains two or more '[umi=...]' controls", "RfidBank01.6");
                    }
                    if (controlValue >= 2)
                    {
                        throw new EpcException("Value of '[umi=...]' control is out of range", "RfidBank01.7");
                    }
                    // A value of zero is accepted and recorded but leaves the user memory bit
                    // clear.
                    if (controlValue != 0)
                    {
                        result.M_pcWord |= UMI_MASK;
                    }
                    hasUserMemory = true;
                }
                else if (controlName.Equals("xpc"))
                {
                    if (hasXpcBits)
                    {
                        throw new EpcException("URI contains two or more '[xpc=...]' controls", "RfidBank01.8");
                    }
                    if (controlValue > 65535)
                    {
                        throw new EpcException("Value of '[xpc=...]' control is out of range", "RfidBank01.9");
                    }
                    result.M_xpcw1 = (ushort) controlValue;
                    // A zero XPC value leaves the XPC bit clear, so no XPC word is written to
                    // backscatter.
                    if (controlValue != 0)
                    {
                        result.M_pcWord |= XPC_MASK;
                    }
                    hasXpcBits = true;
                }
                else
                {
                    throw new EpcException("Illegal control name", "RfidBank01.10");
                }
            }
        }

        /// <summary>
        /// Values other than "0" and "1" are taken as a one-character prefix followed by hex
        /// digits, e.g. "x3F" gives 63; the leading "0" keeps an empty remainder parseable.
        /// </summary>
        private static int ParseControlValue(string controlValueString)
        {
            if (controlValueString.Equals("0"))
            {
                return 0;
            }
            else if (controlValueString.Equals("1"))
            {
                return 1;
            }
            else
            {
                return Convert.ToInt32("0" + controlValueString.Substring(1), 16);
            }
        }

        private static RfidBank01 FromTagUri(string uri)
        {
            return new RfidBank01(Gs1EpcLib.EpcEpcTagUriToBinary(uri).PadTo(16));
        }

        private static RfidBank01 FromRawUri(string uri)
        {
            string rest = uri.Substring("urn:epc:raw:".Length);
            Matcher decimalRawUriMatcher = DECIMAL_RAW_URI_BODY_PATTERN.matcher(rest);
            Matcher hexRawUriMatcher = HEX_RAW_URI_BODY_PATTERN.matcher(rest);
            Matcher afiRawUriMatcher = AFI_RAW_URI_BODY_PATTERN.matcher(rest);
            RfidBank01 result;
            // Hex form is tried before AFI form, so a body that fits both is read without an AFI.
            if (hexRawUriMatcher.matches())
            {
                // The declared bit count governs the length passed to ParseHex, not the count of
                // hex digits.
                int lengthInBits = Convert.ToInt32(hexRawUriMatcher.group(1));
                string uiiHex = hexRawUriMatcher.group(2);
                try
                {
                    result = new RfidBank01(BitString.ParseHex(uiiHex, lengthInBits, 16));
                }
                catch (EpcLibException e)
                {
                    throw new EpcException(e);
                }
            }
            else if (afiRawUriMatcher.matches())
            {
                int lengthInBits = Convert.ToInt32(afiRawUriMatcher.group(1));
                string afiHex = afiRawUriMatcher.group(2);
                string uiiHex = afiRawUriMatcher.group(3);
                try
                {
                    BitString uii = BitString.ParseHex(uiiHex, lengthInBits, 16);
                    // Only the low byte of the parsed AFI value is kept by the cast.
                    result = new RfidBank01((byte) Convert.ToInt32(afiHex, 16), uii);
                }
                catch (EpcLibException e)
                {
                    throw new EpcException(e);
                }
            }
            else if (decimalRawUriMatcher.matches())
            {
                int lengthInBits = Convert.ToInt32(decimalRawUriMatcher.group(1));
                // The decimal value is turned into hex so the same ParseHex path and its length
                // checks apply.
                string uiiHex = com.dalviren.java.lang.Util.bigIntegerToRadix(BigInteger.Parse(decimalRawUriMatcher.group(2)), 16);
                try
                {
                    result = new RfidBank01(BitString.ParseHex(uiiHex, lengthInBits, 16));
                }
                catch (EpcLibException e)
                {
                    throw new EpcException(e);
                }
            }
            else
            {
                throw new EpcException("Syntax error in raw URI", "RfidBank01.11");
            }
            return result;
        }

        /// <summary>
        /// Instantiates an instance of this class whose EPC portion is the byte array resulting
        /// from interpreting the specified hexadecimal numeral string as an unsigned
        /// numeral. If the given string's length is odd then the odd nybble is assumed to
        /// be the most significant bits of the final byte.
        /// </summary>
        /// <param name="epcHex"> the hexadecimal numeral string </param>
        /// <returns> the requested instance  </returns>
        public static RfidBank01 FromEpcHex(string epcHex)
        {
            try
            {
                return new RfidBank01(BitString.ParseHex(epcHex, 16));
            }
            catch (EpcLibException e)
            {
                throw new EpcException(e);
            }
        }

        /// <summary>
        /// Instantiates an instance of this class whose AFI byte is the byte resulting from
        /// interpreting the first two characters of the given string as an unsigned
        /// numeral, and the remainder of the string is the UII which is the string
        /// resulting from interpreting each successive four-character sub-string of the
        /// given argument as a hexadecimal numeral. If the given string's length (after the
        /// AFI has been removed) is not a multiple of four then the final unpaired
        /// character is assumed to be the most significant nybble of the final UII byte.
        /// </summary>
        /// <param name="afiUiiHex"> the hexadecimal numeral string </param>
        /// <returns> the requested instance  </returns>
        public static RfidBank01 FromAfiUiiHex(string afiUiiHex)
        {
            // Rejected up front because Convert.ToInt32 with base 16 does not treat a leading
            // minus sign as an error for every input.
            if (afiUiiHex.Contains("-"))
            {
                throw new UiiException("Input cannot be parsed as a hexadecimal numeral", "RfidBank01.12");
            }
            try
            {
                int len = afiUiiHex.Length;
                if (len == 0)
                {
                    return FromAfiUiiBytes((byte) 0, new byte[0]);
                }
                else if (len == 1)
                {
                    // A single character is taken as the high nybble of the AFI, e.g. "A" gives
                    // AFI 0xA0 with an empty UII.
                    return FromAfiUiiBytes((byte) Convert.ToInt32(afiUiiHex + "0", 16), new byte[0]);
                }
                else
                {
                    return new RfidBank01((byte) Convert.ToInt32(afiUiiHex.Substring(0, 2), 16), BitString.ParseHex(afiUiiHex.Substring(2), 16));
                }
            }
            catch (EpcLibException e)
            {
                throw new UiiException(e);
            }
            catch (Exception)
            {
                throw new UiiException("Input cannot be parsed as a hexadecimal numeral", "RfidBank01.12");
            }
        }

        /// <summary>
        /// Instantiates an instance of this class whose content is specified by a string of
        /// hexadecimal characters which contains a 'protocol control' (PC) word, then any
        /// 'XPC' word (only allowed in a memory that's readable by first tags, such as
        /// memory programmed at manufacturing time), then a DALVIREN EPC URI followed by any
        /// extra data, which would typically be a CRC code.
        /// </summary>
        /// <param name="backscatterHex"> a hexadecimal string starting with the PC word and any
        ///        XPC word </param>
        /// <param name="adjustEpcUiiLength"> if <code>true</code> the PC word in the given string
        ///        is ignored and is instead computed by counting the octets actually
        ///        supplied </param>
        /// <returns> the new instance </returns>
        public static RfidBank01 FromBackscatterHex(string backscatterHex, bool adjustEpcUiiLength)
        {
            return FromBackscatterBytes(HexToBytes(backscatterHex), adjustEpcUiiLength);
        }

        private static byte[] HexToBytes(string hex)
        {
            // An odd digit count rounds up and the last digit fills the high nybble, e.g. "ABC"
            // gives 0xAB, 0xC0.
            byte[] result = new byte[(hex.Length + 1) / 2];
            for (int i = 0; i < hex.Length; i++)
            {
                int digit = com.dalviren.java.lang.Util.charDigit(hex[i], 16);
                if (digit < 0)
                {
                    throw new EpcLibException("Illegal hexadecimal character", "RfidBank01.13");
                }
                if (i % 2 == 0)
                {
                    // Even positions fill the high nybble and odd ones the low, so digits pair in
                    // input order.
                    result[i / 2] |= (byte) (digit << 4);
                }
                else
                {
                    result[i / 2] |= (byte) digit;
                }
            }
            return result;
        }

        /// <summary>
        /// Indicates whether the tag is formatted in accordance with the <code>EPCglobal Gen 2 UHF Class-1</code> Tag Air Interface Protocol.
        /// This is determined by the value of "toggle bit".
        /// </summary>
        /// <returns> <code>true</code> iff the tag is formatted in accordance with the specified
        ///         EPCglobal specification </returns>
        public virtual bool EPCglobal
        {
            get
            {
                return (M_pcWord & TOGGLE_MASK) == 0;
            }
        }

        /// <summary>
        /// Indicates whether the tag is formatted in accordance with the <code>ISO/IEC 18000-63</code>
        /// RFID Protocol. This is determined by the value of "toggle bit".
        /// </summary>
        /// <returns> <code>true</code> iff the tag is formatted in accordance with the specified ISO
        ///         standard </returns>
        public virtual bool ISO
        {
            get
            {
                return (M_pcWord & TOGGLE_MASK) != 0;
            }
        }

        /// <summary>
        /// Indicates whether the tag has a user memory bank, as shown by the user memory indicator
        /// bit of the protocol control word.
        /// </summary>
        /// <returns> <code>true</code> iff the user memory indicator bit is set </returns>
        public virtual bool HasUserMemory
        {
            get
            {
                return (M_pcWord & UMI_MASK) != 0;
            }
        }

        /// <summary>
        /// Indicates whether the tag has XPC bits. This is only allowed in a memory that's readable
        /// by first tags, such as memory programmed at manufacturing time.
        /// </summary>
        /// <returns> <code>true</code> iff the tag has XPC bits </returns>
        public virtual bool HasXpc
        {
            get
            {
                return (M_pcWord & XPC_MASK) != 0;
            }
        }

        /// <summary>
        /// Returns the tag's first XPC word, in which optional bits if set to "1," indicate a factory
        /// provisioned feature that is configured to specialized behavior.
        /// 
        /// The reported value allows the caller to determine which feature has been provisioned.
        /// </summary>
        /// <returns> the XPC word as an unsigned 16-bit integer </returns>
        public virtual ushort Xpc
        {
            get
            {
                return M_xpcw1;
            }
        }

        /// <summary>
        /// Returns an array of bytes which represents the UII of an ISO application. This is only
        /// applicable when the tag is formatted in accordance with the specified ISO standard
        /// (applications outside the scope of EPCglobal). It is not applicable when the tag is
        /// formatted in accordance with the specified EPCglobal specification - there are no
        /// nonzero AFI values in the EPCglobal applications, and in particular the byte used to
        /// hold the AFI is used to hold the length indicator bits.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual byte[] UiiBytes
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                return M_epcPortion.ToBytes();
            }
        }

        /// <summary>
        /// Returns an array of half-word (2-byte) integers which represents the UII. See
        /// <code>UiiBytes</code> for details.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual ushort[] UiiWords
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                return M_epcPortion.ToWords();
            }
        }

        /// <summary>
        /// Returns a string of hexadecimal characters which represents the UII. See
        /// <code>UiiBytes</code> for details.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual string UiiHex
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                return M_epcPortion.ToHexString();
            }
        }

        /// <summary>
        /// Returns an array of bytes which represent both the AFI and the UII of an ISO application.
        /// The AFI byte is the first element of the array. This is only applicable when the tag is
        /// formatted in accordance with the specified ISO standard (applications outside the scope
        /// of EPCglobal). It is not applicable when the tag is formatted in accordance with the
        /// specified EPCglobal specification - there are no nonzero AFI values in the EPCglobal
        /// applications, and in particular the byte used to hold the AFI is used to hold the length
        /// indicator bits.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual byte[] AfiUiiBytes
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                byte[] uii = M_epcPortion.ToBytes();
                byte[] result = new byte[uii.Length + 1];
                // The AFI comes from the low byte of the PC word; ISO was checked just above.
                result[0] = (byte) (M_pcWord & AFI_MASK);
                Array.Copy(uii, 0, result, 1, uii.Length);
                return result;
            }
        }

        /// <summary>
        /// Returns a string of hexadecimal characters which represents the AFI and UII. See
        /// <code>AfiUiiBytes</code> for details.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual string AfiUiiHex
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                return this.AfiHex + M_epcPortion.ToHexString();
            }
        }

        private string AfiHex
        {
            get
            {
                int afi = (M_pcWord & AFI_MASK);
                return Util.BytesToHex(new byte[] { (byte)afi });
            }
        }

        /// <summary>
        /// Returns the byte which is the AFI field of an ISO application. This is only applicable
        /// when the tag is formatted in accordance with the specified ISO standard (applications
        /// outside the scope of EPCglobal). It is not applicable when the tag is formatted in
        /// accordance with the specified EPCglobal specification - there are no nonzero AFI values
        /// in the EPCglobal applications, and in particular the byte used to hold the AFI is used to
        /// hold the length indicator bits.
        /// </summary>
        /// <exception cref="UiiException"> iff the toggle bit is zero </exception>
        public virtual byte Afi
        {
            get
            {
                if (!ISO)
                {
                    throw new UiiException("Toggle bit is zero, so tag not formatted for an ISO application", "RfidBank01.14");
                }
                return (byte) (M_pcWord & AFI_MASK);
            }
        }

        /// <summary>
        /// Returns an array of bytes which represents the EPC of an EPCglobal application.
        /// </summary>
        /// <exception cref="EpcException"> iff the toggle bit is one </exception>
        public virtual byte[] EpcBytes
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                return M_epcPortion.ToBytes();
            }
        }

        /// <summary>
        /// Returns an array of half-word (2-byte) integers which represents the EPC. See
        /// <code>EpcBytes</code> for details.
        /// </summary>
        /// <exception cref="EpcException"> iff the toggle bit is one </exception>
        public virtual ushort[] EpcWords
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                // Goes through EpcBytes, so the toggle check also runs there.
                return Util.BytesToWords(EpcBytes);
            }
        }

        /// <summary>
        /// Returns a string of hexadecimal characters which represents the EPC. See
        /// <code>EpcBytes</code> for details.
        /// </summary>
        /// <exception cref="EpcException"> iff the toggle bit is one </exception>
        public virtual string EpcHex
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                return M_epcPortion.ToHexString();
            }
        }

        /// <summary>
        /// Returns the byte which is the attribute bits field of an EPCglobal application. This is
        /// only applicable when the tag is formatted in accordance with the specified EPCglobal
        /// specification. It is not applicable when the tag is formatted in accordance with the
        /// specified ISO standard (applications outside the scope of EPCglobal) - there the same
        /// bits hold the AFI.
        /// </summary>
        /// <exception cref="EpcException"> iff the toggle bit is one </exception>
        public virtual byte AttributeBits
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                return (byte) (M_pcWord & AFI_MASK);
            }
        }

        /// <summary>
        /// Returns an array of bytes which contains a 'protocol control' (PC) word, then any 'XPC'
        /// word (only allowed in a memory that's readable by first tags, such as memory programmed
        /// at manufacturing time), then the EPC or UII portion of an RFID tag.
        /// </summary>
        public virtual byte[] BackscatterBytes
        {
            get
            {
                byte[] epcBytes = M_epcPortion.ToBytes();
                byte[] result;
                // The XPC word is written only when the XPC bit is set, whatever M_xpcw1 holds.
                if ((M_pcWord & XPC_MASK) == 0)
                {
                    result = new byte[epcBytes.Length + 2];
                    result[0] = (byte) ((M_pcWord & 0xff00) >> 8);
                    result[1] = (byte) (M_pcWord & 0xff);
                    Array.Copy(epcBytes, 0, result, 2, epcBytes.Length);
                    return result;
                }
                else
                {
                    result = new byte[epcBytes.Length + 4];
                    result[0] = (byte) ((M_pcWord & 0xff00) >> 8);
                    result[1] = (byte) (M_pcWord & 0xff);
                    result[2] = (byte) ((M_xpcw1 & 0xff00) >> 8);
                    result[3] = (byte) (M_xpcw1 & 0xff);
                    Array.Copy(epcBytes, 0, result, 4, epcBytes.Length);
                    return result;
                }
            }
        }

        /// <summary>
        /// Returns an array of half-word (2-byte) integers which represents backscattered data. See
        /// <code>BackscatterBytes</code> for details.
        /// </summary>
        public virtual ushort[] BackscatterWords
        {
            get
            {
                return Util.BytesToWords(this.BackscatterBytes);
            }
        }

        /// <summary>
        /// Returns a string of hexadecimal characters which represents backscattered data. See
        /// <code>BackscatterBytes</code> for details.
        /// </summary>
        public virtual string BackscatterHex
        {
            get
            {
                return Util.BytesToHex(this.BackscatterBytes);
            }
        }

        /// <summary>
        /// Returns a URI which may be either a DALVIREN EPC tag URI in accordance with the EPC Tag Data
        /// Standard (which is done if the tag is formatted for an EPCglobal application and the tag
        /// data can be coerced into one of the EPCglobal schemes), or a DALVIREN EPC raw URI in
        /// accordance with the EPC Tag Data Standard (which is done otherwise). In
        /// either case a list of control fields, which is the empty list if there are none of
        /// interest, is prepended. The list may include information about the user memory bank of
        /// the tag if the tag includes such memory.
        /// </summary>
        /// <seealso cref="Epc.TagOrRawUri"/>
        /// <seealso cref="DigitalLink"/>
        public virtual string TagOrRawUri
        {
            get
            {
                try
                {
                    // Any EPC or library failure to build a tag URI falls back to the raw URI,
                    // which builds for both toggle settings.
                    return this.TagUri;
                }
                catch (EpcException)
                {
                    // Continue trying other URI formats.
                }
                catch (EpcLibException)
                {
                    // Continue trying other URI formats.
                }
                return this.RawUri;
            }
        }

        /// <summary>
        /// Returns a DALVIREN EPC tag URI in conformance with the EPC Tag Data Standard. A list of
        /// control fields, which is the empty list if there are none of interest, is prepended.
        /// The list may include information about the user memory bank of the tag if the tag
        /// includes such memory.
        /// </summary>
        /// <exception cref="EpcException"> iff the URI cannot be generated for any reason, for example
        ///                     if the tag contains <code>ISO</code> UII, or the
        ///                     EPC UII is not in a recognized DALVIREN EPC scheme, or the
        ///                     EPC/UII is incorrectly constructed and does not
        ///                     conform to any of the DALVIREN EPC schemes </exception>
        public virtual string TagUri
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                string controlFields = this.ControlFields;
                string epcUri = this.TagUriNoControlFields;
                if (controlFields == null)
                {
                    return epcUri;
                }
                else
                {
                    // Inserts the control fields after the 12-character prefix, e.g.
                    // "urn:epc:tag:[umi=1]:sgtin-96:...".
                    return "urn:epc:tag:" + controlFields + ":" + epcUri.Substring(12);
                }
            }
        }

        private string TagUriNoControlFields
        {
            get
            {
                return Gs1EpcLib.EpcBinaryToEpcTagUri(this.M_epcPortion);
            }
        }

        /// <summary>
        /// Returns a DALVIREN EPC raw URI in conformance with the EPC Tag Data Standard. A list of
        /// control fields, which is the empty list if there are none of interest, is prepended.
        /// The list may include information about the user memory bank of the tag if the tag
        /// includes such memory.
        /// </summary>
        public virtual string RawUri
        {
            get
            {
                StringBuilder result = new StringBuilder();
                result.Append("urn:epc:raw:");
                string controlFields = ControlFields;
                if (controlFields != null)
                {
                    result.Append(controlFields);
                    result.Append(":");
                }
                string uii = M_epcPortion.ToHexString();
                // The reported length is the hex digit count times four, so it is a multiple of 4
                // and may exceed the bits held.
                int bits = uii.Length * 4;
                result.Append(Convert.ToString(bits));
                // ISO tags get an AFI term before the UII so FromRawUri can match the AFI form.
                if ((M_pcWord & TOGGLE_MASK) != 0)
                {
                    result.Append(".x");
                    result.Append(Util.BytesToHex(new byte[] { (byte)(M_pcWord & AFI_MASK) }));
                }
                result.Append(".x");
                result.Append(uii);
                return result.ToString();
            }
        }

        /// <summary>
        /// Returns a DALVIREN EPC raw URI using decimal rather than hexadecimal notation, in conformance
        /// with the EPC Tag Data Standard. A list of control fields, which is the empty list if
        /// there are none of interest, is prepended.  The list may include information about the
        /// user memory bank of the tag if the tag includes such memory.
        /// </summary>
        /// <exception cref="EpcException"> iff the URI cannot be generated from the content of this
        ///                     instance, for example if the tag contains <code>ISO</code> UII </exception>
        public virtual string RawDecimalUri
        {
            get
            {
                if (!EPCglobal)
                {
                    throw new EpcException("Toggle bit is one, so tag not formatted for an EPCglobal application", "RfidBank01.15");
                }
                int length = M_epcPortion.Length;
                string value = M_epcPortion.ToDecimalString();
                string controlFields = ControlFields;
                if (controlFields == null)
                {
                    return "urn:epc:raw:" + length.ToString() + "." + value;
                }
                else
                {
                    return "urn:epc:raw:" + controlFields + ":" + length.ToString() + "." + value;
                }
            }
        }

        private string ControlFields
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Attribute bits are only reported for EPCglobal tags, and only when nonzero. The
                // non-short-circuit & evaluates both sides, with the same result.
                if ((M_pcWord & TOGGLE_MASK) == 0 & (M_pcWord & AFI_MASK) != 0)
                {
                    sb.Append("[att=x");
                    sb.Append(Util.BytesToHex(new byte[] { (byte)(M_pcWord & AFI_MASK) }));
                    sb.Append("]");
                }
                if ((M_pcWord & UMI_MASK) != 0)
                {
                    sb.Append("[umi=1]");
                }
                if ((M_pcWord & XPC_MASK) != 0)
                {
                    sb.Append("[xpc=x");
                    // The XPC word is written as four hex digits, high byte first, matching the
                    // "x" prefix ParseControlValue expects.
                    sb.Append(Util.BytesToHex(new byte[] { (byte)((M_xpcw1 >> 8) & AFI_MASK), (byte)(M_xpcw1 & AFI_MASK) }));
                    sb.Append("]");
                }
                // Null, not an empty string, means no control fields, so callers add no brackets
                // or colon.
                return sb.Length > 0 ? sb.ToString() : null;
            }
        }

        /// <summary>
        /// Returns the DALVIREN EPC tag scheme of the tag content.
        /// </summary>
        /// <returns> the DALVIREN EPC tag scheme of the tag content or null if the tag content is not in a
        ///         recognized DALVIREN EPC tag scheme </returns>
        public virtual EpcTagScheme EpcTagScheme
        {
            get
            {
                return Api.EpcTagScheme.FromSchemeName(Gs1EpcLib.EpcBinaryToTagSchemeName(this.M_epcPortion));
            }
        }

        /// <summary>
        /// Returns an <code>Epc</code> object for the tag contents, built from the EPC URI of the
        /// tag contents.
        /// </summary>
        /// <returns> the <code>Epc</code> object representing the tag contents </returns>
        public virtual Epc ToEpc()
        {
            return Epc.FromEpcUri(Gs1EpcLib.EpcBinaryToEpcUri(M_epcPortion));
        }

        /// <summary>
        /// Returns a human readable element string. Examples of element strings:
        /// 
        /// (00)012345678904152345(416)0123456789011(3923)2045
        /// (8003)01234567890123456000720170315185500131530109
        /// 
        /// </summary>
        public virtual string HumanReadable
        {
            get
            {
                return Gs1EpcLib.EpcBinaryToGs1ElementString(M_epcPortion);
            }
        }

        /// <summary>
        /// Returns the sequence of character data that would be encoded in a barcode version of the
        /// DALVIREN EPC tag or raw URI, in Syntax Dictionary AI order, without FNC1s. Note that the use
        /// of barcodes in this way is not a recommended DALVIREN EPCglobal practice and is not
        /// interoperable with respect to DALVIREN EPCglobal standardization.
        /// </summary>
        public virtual string BarCodeCharacters
        {
            get
            {
                return Gs1EpcLib.EpcBinaryToBarcodeString(M_epcPortion);
            }
        }

        /// <summary>
        /// Returns the element string in the form of a <code>GS1ElementString</code> object.
        /// </summary>
        public virtual Gs1ElementString ToGs1ElementString()
        {
            return Gs1ElementString.FromAis(Gs1EpcLib.EpcBinaryToAIs(M_epcPortion));
        }

        /// <summary>
        /// Returns a DALVIREN Digital Link which represents the EPC of this object.
        /// </summary>
        public virtual string DigitalLink
        {
            get
            {
                return Gs1EpcLib.EpcBinaryToDigitalLink(M_epcPortion);
            }
        }

        /// <summary>
        /// Returns the scheme name of the DALVIREN tag encoding scheme that can represent this tag
        /// content, or null if this tag content cannot be represented by any known scheme.
        /// </summary>
        public virtual string TagSchemeName
        {
            get
            {
                return Gs1EpcLib.EpcBinaryToTagSchemeName(this.M_epcPortion);
            }
        }

        /// <summary>
        /// Returns a hash code value for the object.
        /// </summary>
        public override int GetHashCode()
        {
            int prime = 31;
            int result = 1;
            // Only the EPC or UII bits are hashed, matching Equals, so instances differing only in
            // PC or XPC bits share a hash.
            result = prime * result + ((M_epcPortion == null) ? 0 : M_epcPortion.GetHashCode());
            return result;
        }

        /// <summary>
        /// Equality is defined by the EPC or UII portion: one instance of this type is equal to
        /// another if their EPC or UII portions are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (!(obj is RfidBank01))
            {
                return false;
            }
            RfidBank01 other = (RfidBank01) obj;
            // PC and XPC words are ignored: tags that differ only in toggle, user memory or AFI
            // compare equal.
            if (M_epcPortion == null)
            {
                if (other.M_epcPortion != null)
                {
                    return false;
                }
            }
            else if (!M_epcPortion.Equals(other.M_epcPortion))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A convenience method to build an instance out of a URI and the control fields stored
        /// independently.
        /// </summary>
        internal static RfidBank01 FromTagOrRawUri(bool umi, ushort xpcBits, byte attributeBits, string tagUri)
        {
            // Control fields embedded in the URI are applied first; the flags below are then ORed
            // on top.
            RfidBank01 result = FromTagOrRawUri(tagUri);
            if (umi)
            {
                result.M_pcWord |= UMI_MASK;
            }
            if (xpcBits != 0)
            {
                result.M_pcWord |= XPC_MASK;
                result.M_xpcw1 = xpcBits;
            }
            // ORed into the low byte without a toggle check, so for an ISO URI this merges into
            // the AFI.
            result.M_pcWord |= (ushort) (attributeBits & AFI_MASK);
            return result;
        }
    }
}
