using System.Runtime.InteropServices;
using System;
using DALVIREN.EPC.Common;

namespace DALVIREN.EPC.Api
{
    /// <summary>
    /// Static wrapper over the native translator library. Every public or internal conversion
    /// follows the same pattern: it allocates a fixed-size output buffer, passes that buffer and
    /// its length to the native call, turns any nonzero return code into an EpcLibException, and
    /// trims the result. No instance state is held, so calls share only the constant tables below.
    /// </summary>
    public class Gs1EpcLib
    {

        
        /// <summary>
        /// This name is resolved at run time by the platform loader, so the library has to be
        /// findable under this name on the search path. Every DllImport below relies on it.
        /// </summary>
        const string epc_dll = "epc-translator-lib";

        /// <summary>
        /// Capacity, in bytes, of the buffers that receive binary EPC output from the URI and tag
        /// URI conversions. The byte count the library reports afterwards decides how much of the
        /// buffer is kept.
        /// </summary>
        const int max_uri_bin_bytes = 62;
        const int max_uri_hex_bytes = 124; // about double that above since it is represented as ascii hex
        /// <summary>
        /// Size of the ASCII buffers used for pure identity URIs, tag URIs and tag scheme names.
        /// The native side writes a null-terminated string, so the usable text length is one less
        /// than this.
        /// </summary>
        const int max_uri_chars = 95;
        /// <summary>
        /// Size of the buffers used for element strings and barcode strings. The TID serial buffer
        /// uses it as well.
        /// </summary>
        const int max_element_string_chars = 1024;
        /// <summary>
        /// Size of the Digital Link buffers. It is passed as the length argument, so the native
        /// side is told it may write up to this many bytes.
        /// </summary>
        const int max_digital_link_chars = 1024;
        /// <summary>
        /// Maximum number of application identifiers the library is asked to return from one parse.
        /// The AI code buffer in the AI parsing methods is sized for this many entries of 5 bytes
        /// each: 20 × 5 = 100.
        /// </summary>
        const int max_parsed_ais = 20;
        /// <summary>
        /// Fixed stride of one value slot in the flat value buffer. Value i starts at byte i × 90,
        /// and the whole buffer is 20 × 90 = 1800 bytes.
        /// </summary>
        const int max_ai_value_len = 90;  // length for gtin does not include null
        // Hex to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToEpcUri(string hex, int uriBuffLength, [Out] byte[] uriBuff);
        /// <summary>
        /// All of these imports use the Cdecl calling convention and marshal strings as ANSI. Input
        /// strings therefore reach the native side as null-terminated single-byte text. The [Out]
        /// byte arrays are filled in place by the native side.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToEpcTagUri(string hex, int uriBufLength, [Out] byte[] uriBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToGS1ElementString(string hex, int elementStringLength, [Out] byte[] elementString);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToBarcodeString(string hex, int barcodeStringLength, [Out] byte[] barcodeString);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToDigitalLink(string hex, int digitalLinkLength, [Out] byte[] digitalLink);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_hexToTagSchemeName(string hex, int tagBufLength, [Out] byte[] tagBuf);
        // Binary to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToEpcUri(int binaryLength, byte[] binary, int uriBufLength, [Out] byte[] uriBuf);
        /// <summary>
        /// Binary input is passed as a bit length plus a byte array. The bit length can be smaller
        /// than the array's length × 8; for example, 198 bits are carried in 25 bytes.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToEpcTagUri(int binaryLength, byte[] binary, int uriBufLength, [Out] byte[] uriBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToGs1ElementString(int binaryLength, byte[] binary, int elementStringLength, [Out] byte[] elementString);
        /// <summary>
        /// The library writes AI codes and their values into two separate flat buffers and reports
        /// the number of pairs through aiCount_return. AiValStringsToAIS rebuilds the pairs from
        /// those buffers.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToAIs(int binaryLength, byte[] binary, int aiCount, int aiValLength, [Out] byte[] ais, [Out] byte[] vals, ref int aiCount_return);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToBarcodeString(int binaryLength, byte[] binary, int barcodeStringLength, [Out] byte[] barcodeString);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToDigitalLink(int binaryLength, byte[] binary, int digitalLinkLength, [Out] byte[] digitalLink);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_binaryToTagSchemeName(int binaryLength, byte[] binary, int tagBufLength, [Out] byte[] tagBuf);
        // URI to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcUriToHex(string uri, int scheme, int filter, int hexBufLength, [Out] byte[] hexBuf);
        /// <summary>
        /// byteCount_return reports how many bytes of binaryBuf were actually written. The caller
        /// resizes its buffer to that count.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcUriToBinary(string uri, int scheme, int filter, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcTagUriToHex(string uri, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcTagUriToBinary(string uri, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        // Element String to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToHex(string elementString, int scheme, int filter, int gcpLength, int hexBufLength, [Out] byte[] hexBuf);
        /// <summary>
        /// The Enc variants take an extra encoding argument, which is the integer value of the
        /// Encodings enum.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToHexEnc(string elementString, int scheme, int filter, int gcpLength, int encoding, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToBinary(string elementString, int scheme, int filter, int gcpLength, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToBinaryEnc(string elementString, int scheme, int filter, int gcpLength, int encoding, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);        
        // Barcode String to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_barcodeStringToHex(string barcodeString, int scheme, int filter, int gcpLength, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_barcodeStringToHexEnc(string barcodeString, int scheme, int filter, int gcpLength, int encoding, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_barcodeStringToBinary(string barcodeString, int scheme, int filter, int gcpLength, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_barcodeStringToBinaryEnc(string barcodeString, int scheme, int filter, int gcpLength, int encoding, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        /// <summary>
        /// sep is the separator character between AI fields in the barcode string. It is marshalled
        /// as an ANSI char.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_barcodeStringToAIs(string barcodeString, char sep, int aiCount, int aiValLength, [Out] byte[] ais, [Out] byte[] vals, ref int aiCount_return);
        // Digital Link to...
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_digitalLinkToHex(string digitalLink, int scheme, int filter, int gcpLength, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_digitalLinkToHexEnc(string digitalLink, int scheme, int filter, int gcpLength, int encoding, int hexBufLength, [Out] byte[] hexBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_digitalLinkToBinary(string digitalLink, int scheme, int filter, int gcpLength, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_digitalLinkToBinaryEnc(string digitalLink, int scheme, int filter, int gcpLength, int encoding, int binaryBufLength, [Out] byte[] binaryBuf, ref int byteCount_return);
        // x to Web URI
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcUriToGs1ElementString(string uri, int elementStringBufLength, [Out] byte[] elementStringBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcUriToBarcodeString(string uri, int barcodeStringBufLength, [Out] byte[] barcodeStringBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_epcTagUriToGs1ElementString(string uri, int elementStringBufLength, [Out] byte[] elementStringBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToEpcUri(string elementString, int gcpLength, int uriBufLength, [Out] byte[] uriBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToEpcTagUri(string elementString, int scheme, int filter, int gcpLength, int uriBufLength, [Out] byte[] uriBuf);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_gs1ElementStringToDigitalLink(string elementString, int digitalLinkLength, [Out] byte[] digitalLink);
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_digitalLinkToGs1ElementString(string digitalLink, int elementStringBufLength, [Out] byte[] elementStringBuf);
        /// <summary>
        /// Maps a scheme name to the native scheme number, which is then cast to TagSchemes. This
        /// is valid only while the enum order matches the native numbering.
        /// </summary>
        [DllImport(epc_dll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int epc_tagSchemeNameToEnum(string schemeName, ref int scheme);
        // TID
        [DllImport(epc_dll, EntryPoint = "tid_binaryToCompnents", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int tid_binaryToComponents(int binaryLength, byte[] binary, ref UInt16 mdid, ref UInt16 tmn, int serialBufLength, [Out] byte[] serialBuf);



        /// <summary>
        /// Indexed directly by the nonzero return code from the native library. The order of these
        /// entries must therefore match the library's error numbering exactly. Inserting or
        /// reordering an entry would attach the wrong message to an error.
        /// </summary>
        static readonly string[]
          EPC_LIBRARY_ERRORS = { "Success",
				  "Buffer too small",
				  "Premature end of input",
				  "Field out of range",
				  "Input too large",
				  "Invalid EPC binary header",
				  "Invalid partition",
				  "Syntax error",
				  "Parameter out of range",
				  "Inappropriate EPC tag scheme",
				  "Invalid filter",
				  "Unknown EPC tag scheme",
				  "Unknown EPC scheme",
				  "Unknown AI",
				  "Multiple EPC AIs",
				  "No EPC AI",
				  "No secondary AI",
				  "Invalid character",
				  "Invalid output",
				  "Invalid input",
				  "Missing AI for scheme",
				  "Too many AI",
				  "Multiple Digital Link keys",
				  "Invalid Check Digit",
				  "Invalid TID Data",
				  "Tag Schema not avaliable in demo library",
				  "Demo library only supports GCP 9521234" };

        /**
         * Converts from a hex string into the pure identity EPC URI
         * for the tag represented by that hex string.  Only works for
         * tags that encode DALVIREN fields (i.e., no for GID tags).
         *
         * Example: if the hex string is "3074257BF7194E4000001A85",
         * this function returns the string
         * "urn:epc:id:sgtin:0614141.112345.400"
         *
         * By "pure identity" EPC URI, we mean the 3rd format described in
         * "EPC Tag Data Standard", Section 7.
         *
         * @param hex a string containing the hex representation
         * @return the pure identity EPC URI representation of the
         *   input.
         * @throws EpcLibException if the input
         *   is in any way invalid
         */
        public static string EpcHexToEpcUri(string hex)
        {
            // Every string-returning conversion below has this same shape. A buffer of a fixed
            // size is allocated, the native call fills it, any nonzero code throws with a message
            // from EPC_LIBRARY_ERRORS, and the buffer is cut at its first null byte.
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            // The length passed here must equal the real buffer size. Otherwise the native side
            // could write past the end of the managed array.
            epcLibRtn = epc_hexToEpcUri(hex, max_uri_chars, uri);
            // Zero means success. Any other value is used as an index into EPC_LIBRARY_ERRORS.
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // Drops the null terminator and any bytes after it, so the returned string does not
            // contain trailing '\0' characters.
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            // The decoding uses ASCII, so any byte above 127 would come back as '?'.
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        /**
        * Converts from a hex string into the pure URI EPC tag representation
        * for the tag represented by that hex string.  Only works for
        * tags that encode DALVIREN fields (i.e., no for GID tags).
        *
        * Example: if the hex string is "3074257BF7194E4000001A85",
        * this function returns the string
        * "urn:epc:0614141.112345.400"
        *
        * By "pure URI" EPC URI, we mean described in
        * "EPC Tag URI standard, Section 3.2.4.
        *
        * @param hex a string containing the hex representation
        * @return the EPC tag URI representation of the
        *  input.
        * @throws EpcLibException if the input
        *   is in any way invalid
        */
        public static string EpcHexToEpcTagUri(string hex)
        {
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            // Uses the same buffer size as the pure identity URI. Tag URIs are expected to fit in
            // max_uri_chars bytes, terminator included.
            epcLibRtn = epc_hexToEpcTagUri(hex, max_uri_chars, uri);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        /**
        * Converts from a hex string into a DALVIREN element string representation
        * for the tag represented by that hex string.  Only works for
        * tags that encode DALVIREN fields (i.e., no for GID tags).
        *
        * Example: if the hex string is "3074257BF7194E4000001A85",
        * this function returns the string
        * '(01)10614141123452(10)400'
        *
        * @param hex a string containing the hex representation
        * @return the element string representation of the input.
        * @throws EpcLibException if the input
        *   is in any way invalid
        */
        public static string EpcHexToGS1ElementString(string hex)
        {
            int epcLibRtn;
            byte[] elementString = new byte[max_element_string_chars];
            // Element strings can be much longer than URIs, so they get the larger element string
            // buffer.
            epcLibRtn = epc_hexToGS1ElementString(hex, max_element_string_chars, elementString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref elementString, Array.FindIndex(elementString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(elementString);
        }

        /**
        * Converts from a hex string into a linear barcode representation
        * for the tag represented by that hex string.  Only works for
        * tags that encode DALVIREN fields (i.e., no for GID tags).
        *
        * @param hex a string containing the hex representation
        * @return the human readable form of a linear barcode representation of the input.
        * @throws EpcLibException if the input
        *   is in any way invalid
        */
        public static string EpcHexToBarcodeString(string hex)
        {           
            int epcLibRtn;
            byte[] barcodeString = new byte[max_element_string_chars];
            // Barcode strings share the element string buffer size.
            epcLibRtn = epc_hexToBarcodeString(hex, max_element_string_chars, barcodeString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref barcodeString, Array.FindIndex(barcodeString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(barcodeString);
        }

        /**
        * Converts from a hex string into a Digital Link representation
        * for the tag represented by that hex string.  Only works for
        * tags that encode DALVIREN fields (i.e., no for GID tags).
        *
        * @param hex a string containing the hex representation
        * @return the Digital Link representation of the input.
        * @throws EpcLibException if the input
        *   is in any way invalid
        */
        public static string EpcHexToDigitalLink(string hex)
        {
            int epcLibRtn;
            byte[] digitalLink = new byte[max_digital_link_chars];
            epcLibRtn = epc_hexToDigitalLink(hex, max_digital_link_chars, digitalLink);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref digitalLink, Array.FindIndex(digitalLink, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(digitalLink);
        }

        /**
        * Converts from a hex string into a string that names the EPC tag scheme being encoded by the input.  Only works for
        * tags that encode DALVIREN fields (i.e., no for GID tags).
        *
        * Example: if the hex string is "3074257BF7194E4000001A85",
        * this function returns the string "SGTIN-96"
        *
        * @param hex a string containing the hex representation
        * @return the string name of the EPC tag scheme represented by hex input.
        * @throws EpcLibException if the input
        *   is in any way invalid
        */
        public static string EpcHexToTagSchemeName(string hex)
        {
            int epcLibRtn;
            byte[] scheme = new byte[max_uri_chars];
            // A scheme name is short, so it reuses the URI buffer size.
            epcLibRtn = epc_hexToTagSchemeName(hex, max_uri_chars, scheme);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref scheme, Array.FindIndex(scheme, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(scheme);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) into
        /// the pure EPC URI to the tag.
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>Pure EPC URI standard for the input</returns>
        internal static string EpcBinaryToEpcUri(BitString binary)
        {
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            // binary.Length is passed as the bit count. ToBytes supplies the packed bytes, so both
            // have to describe the same bit string.
            epcLibRtn = epc_binaryToEpcUri(binary.Length, binary.ToBytes(), max_uri_chars, uri);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) into
        /// the to the tag represented by that binary data, expresesd in the form of
        /// an EPC Tag URI.
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>Pure EPC Tag URI standard for the input</returns>
        internal static string EpcBinaryToEpcTagUri(BitString binary)
        {
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            epcLibRtn = epc_binaryToEpcTagUri(binary.Length, binary.ToBytes(), max_uri_chars, uri);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) into the element string representation for the tag.
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>Dalviren element string representation of the input</returns>
        /// <exception cref="EpcLibException">Error thrown if input is malformed.</exception>
        internal static string EpcBinaryToGs1ElementString(BitString binary)
        {
            int epcLibRtn;
            byte[] elementString = new byte[max_element_string_chars];
            // The result is an element string, so the buffer uses the element string size.
            epcLibRtn = epc_binaryToGs1ElementString(binary.Length, binary.ToBytes(), max_element_string_chars, elementString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref elementString, Array.FindIndex(elementString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(elementString);
        }

        /// <summary>
        /// Combine the AI and val string arrays into a paired parsed dictionary style aray
        /// </summary>
        private static Gs1Ai[] AiValStringsToAIS(byte[] ais, byte[] vals, int aiCount)
        {
            // Rebuilds pairs from the two flat buffers the library filled. Entry i's AI code is at
            // ais[i × 5 .. i × 5 + 4], and its value is at vals[i × 90 .. i × 90 + 89]. For
            // example, entry 3 reads its code from byte 15 and its value from byte 270. If aiCount
            // is 0, an empty array is returned.
            Gs1Ai[] ret = new Gs1Ai[aiCount];
            for (int ai_index=0; ai_index< aiCount; ai_index++)
            {
                // Get AI from starting point 5 byte paded by eos in byte array paired with the the vals array
                int n;
                
                // get ai
                byte[] ai_ary = new byte[5];
                // Reads at most 5 bytes and stops at the first null. A code that fills all 5 bytes
                // is kept whole, because n reaches 5.
                for (n = 0; n < 5; n++)
                {
                    ai_ary[n] = ais[ai_index * 5 + n];
                    if (ai_ary[n] == '\0') break;
                }
                // Cuts the array to the bytes before the terminator. For the code "01", n is 2, so
                // the result is 2 bytes.
                Array.Resize(ref ai_ary, n);                
                // get value string
                byte[] val_ary = new byte[max_ai_value_len];
                // Same scan as for the code, but over a fixed 90-byte slot. A value that fills the
                // whole slot is kept at 90 characters.
                for (n = 0; n < max_ai_value_len; n++)
                {
                    // The offset uses max_ai_value_len as the stride. The native call is passed
                    // that same constant, so this layout matches how the library wrote the buffer.
                    val_ary[n] = vals[ai_index * max_ai_value_len + n];
                    if (val_ary[n] == '\0') break;
                }
                // Leaves only the value characters, so the Gs1Ai value contains no null bytes.
                Array.Resize(ref val_ary, n);                
                // Pair AI and value
                ret[ai_index] = new Gs1Ai(System.Text.Encoding.ASCII.GetString(ai_ary), System.Text.Encoding.ASCII.GetString(val_ary));
            }
            return ret;
        }
        /// <summary>
        /// Converts from a pure binary to the AI struct {key, value}
        /// </summary>
        internal static Gs1Ai[] EpcBinaryToAIs(BitString binary)
        {
            // The AI parse takes binary input and returns pairs instead of a string.
            // aiCount_return tells AiValStringsToAIS how many slots hold data.
            int epcLibRtn;
            int aiCount_return = 0;
            // Sized at max_parsed_ais × 5 = 100. It has to grow if max_parsed_ais grows.
            byte[] ais = new byte[100];
            // Sized at 20 × 90 = 1800 bytes. The stride must match the max_ai_value_len argument
            // passed below.
            byte[] vals = new byte[max_parsed_ais * max_ai_value_len];
            // The count limit and the slot width passed here describe the buffer layout to the
            // library. Changing either constant changes where each value lands.
            epcLibRtn = epc_binaryToAIs(binary.Length, binary.ToBytes(), max_parsed_ais, max_ai_value_len, ais, vals, ref aiCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC transaltor library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // Only the first aiCount_return entries are decoded. Slots past that count are
            // ignored.
            return AiValStringsToAIS(ais, vals, aiCount_return);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) into the barcode string representation for the tag.
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>Barcode string representation of the input</returns>
        /// <exception cref="EpcLibException">Error thrown if input is malformed.</exception>
        internal static string EpcBinaryToBarcodeString(BitString binary)
        {
            int epcLibRtn;
            byte[] barcodeString = new byte[max_element_string_chars];
            epcLibRtn = epc_binaryToBarcodeString(binary.Length, binary.ToBytes(), max_element_string_chars, barcodeString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref barcodeString, Array.FindIndex(barcodeString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(barcodeString);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) into the Digital Link representation for the tag.
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>Digital Link representation of the input</returns>
        /// <exception cref="EpcLibException">Error thrown if input is malformed.</exception>
        internal static string EpcBinaryToDigitalLink(BitString binary)
        {
            int epcLibRtn;
            byte[] digitalLink = new byte[max_digital_link_chars];
            epcLibRtn = epc_binaryToDigitalLink(binary.Length, binary.ToBytes(), max_digital_link_chars, digitalLink);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref digitalLink, Array.FindIndex(digitalLink, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(digitalLink);
        }

        /// <summary>
        /// Converts from a binary byte array representation (that has length in bits) repesenting
        /// an EPS tag to the name of the scheme the tag is encoding.  Only works for
        /// tags that encode DALVIREN fields (i.e., no for GID tags).
        /// </summary>
        /// <param name="binary">Length-in-bits + byte array representation</param>
        /// <returns>the string name of the EPC tag scheme encoded by the input</returns>
        /// <exception cref="EpcLibException">(a runtime exception) if the input
        /// is in any way invalid</exception>
        internal static string EpcBinaryToTagSchemeName(BitString binary)
        {
            int epcLibRtn;
            byte[] scheme = new byte[max_uri_chars];
            epcLibRtn = epc_binaryToTagSchemeName(binary.Length, binary.ToBytes(), max_uri_chars, scheme);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref scheme, Array.FindIndex(scheme, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(scheme);
        }

        /**
         * Converts from an EPC URI to a hex string of the tag identified
         * by that URI.
         *
         * The input may be the EPC pure identity URI, the EPC tag URI, or 
         * the "legacy" EPC URI (see the Tag Data Standard for all these).
         *
         * The filter argument is the filter to use if the input is the EPC tag URI.
         *
         * @param uri the URI for the tag
         * @param scheme the EPC tag scheme to use for the encoding
         * @param filter the filter value to be encoded into the tag, and represented in the hex
         *  output, if the tag type and input URI require a filter value.
         * @return the tag hex encoding of the result
         * @throws EpcLibException if the input
         *   is in any way invalid
         */
        public static string EpcEpcUriToHex(string uri, Gs1EpcLib.TagSchemes scheme, int filter)
        {
            // Hex output is ASCII, two characters per byte, which is why max_uri_hex_bytes is used
            // here.
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            // The enum is cast to int for the native call, so its numeric order is part of the
            // interface.
            epcLibRtn = epc_epcUriToHex(uri, (int)scheme, filter, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }
        /// <summary>
        /// Convert from EPC URI to hex
        /// </summary>
        public static string EpcEpcUriToHex(string uri, string epcTagSchemeName, int filter)
        {
            // Resolves the name through the native library first. An unknown name throws before
            // any conversion is attempted.
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcEpcUriToHex(uri, scheme, filter);
        }

        /**
         * Converts from a URI (which represents an EPC) into
         * a binary encoding of the IEPC.
         *
         * @param uri the URI of a tag.  The URI may be the "pure identity EPC URI",
         *   the "EPC tag URI", or the legacy EPC URI (see the document
         *   "EPC Tag Data Standard" (also known as EPC-TDS).
         * @param epcTagSchemeName a string that is one of the SGTIN-96, SGLN-96, etc.
         *   strings from the EPC-TDS.
         * @param filter an integer that represents the filter value
         *   to be encoded into the tag.  It really only applies to
         *   the EPC tag URI parameter, it should be 0 otherwise.
         * @return a binary bit-by-bit (left-to-right) representation of the tag.
         *   This result will have a length that depends
         *   on the type of the tag; e.g., a GRAI-96 result will
         *   have length 96 and a GRAI-170 result will have length
         *   170.  This byte array has
         *   size equal to the encodede length rounded upwards;
         *   for example, an input of SGTIN-198 will produce a bit
         *   array of length 198 and an actually byte array
         *   array of length 25.  The slack bits, in this case the
         *   remaining 6 bits of the right-most byte, will be 0.
         * @throws EpcLibException if the input is incorrectly formatted
         */
        internal static BitString EpcEpcUriToBinary(string uri, string epcTagSchemeName, int filter)
        {
            // Binary conversions differ from string conversions in one way: they are trimmed by
            // the reported byte count, not by a null terminator, because binary output can
            // legitimately contain zero bytes.
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_bin_bytes];
            // The name lookup happens before the buffer is used. An invalid scheme name therefore
            // throws from the lookup.
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            epcLibRtn = epc_epcUriToBinary(uri, (int)scheme, filter, max_uri_bin_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // Keeps exactly the bytes the library reports. For a 198-bit scheme that is 25 bytes.
            Array.Resize(ref epcBinary, byteCount_return);
            // The BitString is built from whole bytes only. Any slack bits in the last byte are
            // part of its contents.
            return new BitString(epcBinary);
        }


        /**
         * Converts from a URI (which represents an EPC) into
         * a hex string representation of the tag represented by that URI.
         *
         * @param uri the URI of a tag.  The URI must be the "EPC tag URI".
         * @return a string with the hex representation of the tag.  The string
         *   will be of a length appropriate to the type of the tag being encoded.
         * @throws EpcLibException if the input is incorrectly formatted
         */
        public static string EpcEpcTagUriToHex(string uri)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            // A tag URI already carries its scheme and filter, so this call takes no scheme or
            // filter arguments.
            epcLibRtn = epc_epcTagUriToHex(uri, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /**
        * Converts from a URI (which represents an EPC) into
        * a binary encoding of the IEPC.
        *
        * @param uri the URI of a tag.  The URI must be the "EPC tag URI".
        * @return a binary encoding of the tag.  The result will have a length that depends
        *   on the type of the tag; e.g., a GRAI-96 result will
        *   have length 96 and a GRAI-170 result will have length
        *   170.
        * @throws EpcLibException if the input is incorrectly formatted
        */
        internal static BitString EpcEpcTagUriToBinary(string uri)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_bin_bytes];
            
            // As in EpcEpcUriToBinary, the result is trimmed by byteCount_return and not by a null
            // byte.
            epcLibRtn = epc_epcTagUriToBinary(uri, max_uri_bin_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /**
         * Converts from a DALVIREN element string representation of the EPC
         * data carried by an EPC tag into a hex representation of
         * the tag itself.  THis only works for tags that have DALVIREN
         * fields, and so doesn't work for GID.
         *
         * @param elementString the DALVIREN element string representation
         * @param scheme the EPC tag scheme being represented,
         *   from the EPC Tag Data Standard. (e.g., SGTIN-198)
         * @param filter is the value of the filter value, when required.
         * @return the hex encoding of the tag
         * @throws EpcLibException if the input is incorrectly formatted
         */
        public static String EpcGs1ElementStringToHex(String elementString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            // gcpLength is forwarded to the library unchanged. The overload without it forwards 0.
            epcLibRtn = epc_gs1ElementStringToHex(elementString, (int)scheme, filter, gcpLength, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Convert from a DALVIREN element string representation of the EPC data carried by an EPC tag into a hex representation of the tag itself.
        /// </summary>
        public static String EpcGs1ElementStringToHex(String elementString, String epcTagSchemeName, int filter, int gcpLength)
        {
            // String overload. It resolves the scheme name and then delegates to the enum version.
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcGs1ElementStringToHex(elementString, scheme, filter, gcpLength);
        }

    /// <summary>
    /// Convert from a DALVIREN element string representation of the EPC data carried by an EPC tag into a hex representation of the tag itself.
    /// </summary>
    public static String EpcGs1ElementStringToHex(String elementString, String epcTagSchemeName, int filter)
    {
        // Passes 0 for gcpLength. The value 0 is the default every overload without a gcpLength
        // parameter uses.
        return EpcGs1ElementStringToHex(elementString, epcTagSchemeName, filter, 0);
    }

        /// <summary>
        /// Encoding overload. It calls the Enc entry point with gcpLength fixed at 0.
        /// </summary>
        public static string EpcGs1ElementStringToHex(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            // Passes gcpLength as 0 and the encoding as its enum integer. Encodings.Undefined
            // crosses as -1.
            epcLibRtn = epc_gs1ElementStringToHexEnc(elementString, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding overload above.
        /// </summary>
        public static string EpcGs1ElementStringToHex(string elementString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcGs1ElementStringToHex(elementString, scheme, filter, encoding);
        }


        /**
         * Converts from a DALVIREN element string representation of the EPC
         * into a binary encoding of the "IEPC", i.e., the
         * untagged EPCglobal Tag Data Standard encoding,
         * bit-by-bit (from left-to-right).
         *
         * @param elementString the DALVIREN element string
         * @param scheme the tag scheme encoding the EPC, from
         *   the EPC Tag Data Standard
         * @param filter the filter value
         * @return a binary bit-by-bit (left-to-right) representation of the tag.
         *   This result will have a length that depends
         *   on the type of the tag; e.g., a GRAI-96 result will
         *   have length 96 and a GRAI-170 result will have length
         *   170.  This byte array has
         *   size equal to the encodede length rounded upwards;
         *   for example, an input of SGTIN-198 will produce a bit
         *   array of length 198 and an actually byte array
         *   array of length 25.  The slack bits, in this case the
         *   remaining 6 bits of the right-most byte, will be 0.
         * @throws EpcLibException if the input is incorrectly formatted
         */
        internal static BitString EpcGs1ElementStringToBinary(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            // The buffer has max_uri_hex_bytes capacity, and the same number is passed as its
            // length. The result is then cut to byteCount_return.
            byte[] epcBinary = new byte[max_uri_hex_bytes];
           
            epcLibRtn = epc_gs1ElementStringToBinary(elementString, (int)scheme, filter, gcpLength, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // Zero-byte slack at the end of the buffer is removed here, so only the encoded bytes
            // reach the BitString.
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Name-based overload. An unknown name throws from the scheme lookup before the native
        /// conversion runs.
        /// </summary>
        internal static BitString EpcGs1ElementStringToBinary(string elementString, string epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcGs1ElementStringToBinary(elementString, scheme, filter, gcpLength);
        }

        /// <summary>
        /// The encoding variant always sends gcpLength 0.
        /// </summary>
        internal static BitString EpcGs1ElementStringToBinary(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_hex_bytes];
            
            // The encoding is passed as its underlying int, so the enum values must match what the
            // library expects.
            epcLibRtn = epc_gs1ElementStringToBinaryEnc(elementString, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding overload above.
        /// </summary>
        internal static BitString EpcGs1ElementStringToBinary(string elementString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcGs1ElementStringToBinary(elementString, scheme, filter, encoding);
        }

        /// <summary>
        /// Barcode string input. The parameters and their meaning are the same as for the element
        /// string hex conversion.
        /// </summary>
        public static string EpcBarcodeStringToHex(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            epcLibRtn = epc_barcodeStringToHex(barcodeString, (int)scheme, filter, gcpLength, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Name-based barcode overload. It delegates after the scheme lookup.
        /// </summary>
        public static string EpcBarcodeStringToHex(string barcodeString, String epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcBarcodeStringToHex(barcodeString, scheme, filter, gcpLength);
        }

        /// <summary>
        /// Defaults gcpLength to 0, like the element string overload.
        /// </summary>
        public static string EpcBarcodeStringToHex(string barcodeString, String epcTagSchemeName, int filter)
        {
            return EpcBarcodeStringToHex(barcodeString, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Encoding variant. gcpLength is fixed at 0 on the native call.
        /// </summary>
        public static string EpcBarcodeStringToHex(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            epcLibRtn = epc_barcodeStringToHexEnc(barcodeString, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding barcode overload.
        /// </summary>
        public static string EpcBarcodeStringToHex(string barcodeString, String epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcBarcodeStringToHex(barcodeString, scheme, filter, encoding);
        }


        /**
         * Converts from a barcode string representation of the EPC
         * into a binary encoding of the "IEPC", i.e., the
         * untagged EPCglobal Tag Data Standard encoding,
         * bit-by-bit (from left-to-right).
         *
         * @param barcodeString the barcode string
         * @param scheme the tag scheme encoding the EPC, from
         *   the EPC Tag Data Standard
         * @param filter the filter value
         * @return a binary bit-by-bit (left-to-right) representation of the tag.
         *   This result will have a length that depends
         *   on the type of the tag; e.g., a GRAI-96 result will
         *   have length 96 and a GRAI-170 result will have length
         *   170.  This byte array has
         *   size equal to the encodede length rounded upwards;
         *   for example, an input of SGTIN-198 will produce a bit
         *   array of length 198 and an actually byte array
         *   array of length 25.  The slack bits, in this case the
         *   remaining 6 bits of the right-most byte, will be 0.
         * @throws EpcLibException if the input is incorrectly formatted
         */
        internal static BitString EpcBarcodeStringToBinary(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_hex_bytes];

            // The result is trimmed by byteCount_return and not by a null terminator.
            epcLibRtn = epc_barcodeStringToBinary(barcodeString, (int)scheme, filter, gcpLength, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Name-based binary barcode overload.
        /// </summary>
        internal static BitString EpcBarcodeStringToBinary(string barcodeString, string epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcBarcodeStringToBinary(barcodeString, scheme, filter, gcpLength);
        }

        /// <summary>
        /// Encoding variant of the barcode-to-binary call. It sends gcpLength 0.
        /// </summary>
        internal static BitString EpcBarcodeStringToBinary(string barcodeString, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_hex_bytes];

            epcLibRtn = epc_barcodeStringToBinaryEnc(barcodeString, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding overload above.
        /// </summary>
        internal static BitString EpcBarcodeStringToBinary(string barcodeString, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcBarcodeStringToBinary(barcodeString, scheme, filter, encoding);
        }

        /// <summary>
        /// Parses a barcode string into AI pairs. The buffers have the same layout as in
        /// EpcBinaryToAIs, and sep marks the field boundaries in the input.
        /// </summary>
        internal static Gs1Ai[] EpcBarcodeStringToAIs(string barcodeString, char sep)
        {
            int epcLibRtn;
            int aiCount_return = 0;
            // 100 bytes, which is 20 codes of 5 bytes. The layout must match AiValStringsToAIS.
            byte[] ais = new byte[100];
            byte[] vals = new byte[max_parsed_ais * max_ai_value_len];
            epcLibRtn = epc_barcodeStringToAIs(barcodeString, sep, max_parsed_ais, max_ai_value_len, ais, vals, ref aiCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC transaltor library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // Only the first aiCount_return pairs are returned. If the library reports 0, the
            // result is an empty array.
            return AiValStringsToAIS(ais, vals, aiCount_return);
        }

        /// <summary>
        /// Digital Link input. It has the same shape as the element string and barcode hex
        /// conversions.
        /// </summary>
        public static string EpcDigitalLinkToHex(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            epcLibRtn = epc_digitalLinkToHex(digitalLink, (int)scheme, filter, gcpLength, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Name-based Digital Link overload.
        /// </summary>
        public static string EpcDigitalLinkToHex(string digitalLink, String epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcDigitalLinkToHex(digitalLink, scheme, filter, gcpLength);
        }

        /// <summary>
        /// Defaults gcpLength to 0.
        /// </summary>
        public static string EpcDigitalLinkToHex(string digitalLink, String epcTagSchemeName, int filter)
        {
            return EpcDigitalLinkToHex(digitalLink, epcTagSchemeName, filter, 0);
        }

        /// <summary>
        /// Encoding variant. gcpLength is sent as 0.
        /// </summary>
        public static string EpcDigitalLinkToHex(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            byte[] hex = new byte[max_uri_hex_bytes];
            epcLibRtn = epc_digitalLinkToHexEnc(digitalLink, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, hex);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref hex, Array.FindIndex(hex, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(hex);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding Digital Link overload.
        /// </summary>
        public static string EpcDigitalLinkToHex(string digitalLink, String epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcDigitalLinkToHex(digitalLink, scheme, filter, encoding);
        }

        /// <summary>
        /// Binary output is trimmed by the reported byte count.
        /// </summary>
        internal static BitString EpcDigitalLinkToBinary(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_hex_bytes];

            epcLibRtn = epc_digitalLinkToBinary(digitalLink, (int)scheme, filter, gcpLength, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Name-based binary Digital Link overload.
        /// </summary>
        internal static BitString EpcDigitalLinkToBinary(string digitalLink, string epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcDigitalLinkToBinary(digitalLink, scheme, filter, gcpLength);
        }

        /// <summary>
        /// Encoding variant of the Digital Link to binary conversion. gcpLength is fixed at 0.
        /// </summary>
        internal static BitString EpcDigitalLinkToBinary(string digitalLink, Gs1EpcLib.TagSchemes scheme, int filter, Gs1EpcLib.Encodings encoding)
        {
            int epcLibRtn;
            int byteCount_return = 0;
            byte[] epcBinary = new byte[max_uri_hex_bytes];

            epcLibRtn = epc_digitalLinkToBinaryEnc(digitalLink, (int)scheme, filter, 0, (int)encoding, max_uri_hex_bytes, epcBinary, ref byteCount_return);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref epcBinary, byteCount_return);
            return new BitString(epcBinary);
        }

        /// <summary>
        /// Resolves the scheme name, then delegates to the encoding overload above.
        /// </summary>
        internal static BitString EpcDigitalLinkToBinary(string digitalLink, string epcTagSchemeName, int filter, Gs1EpcLib.Encodings encoding)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcDigitalLinkToBinary(digitalLink, scheme, filter, encoding);
        }

        public static String EpcEpcUriToGs1ElementString(string uri)
        {
            int epcLibRtn;
            // Uses a literal 255-byte buffer instead of a named constant. The same literal is
            // passed as the length, so the two values must change together.
            byte[] elementString = new byte[255];
            epcLibRtn = epc_epcUriToGs1ElementString(uri, 255, elementString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref elementString, Array.FindIndex(elementString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(elementString);
        }

        public static String EpcEpcUriToBarcodeString(string uri)
        {
            int epcLibRtn;
            // 255-byte buffer. The literal length on the next line must stay equal to it.
            byte[] barcodeString = new byte[255];
            epcLibRtn = epc_epcUriToBarcodeString(uri, 255, barcodeString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref barcodeString, Array.FindIndex(barcodeString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(barcodeString);
        }

        public static String EpcEpcTagUriToGs1ElementString(string uri)
        {
            int epcLibRtn;
            // 255-byte buffer for the element string result. The literal length passed on the next
            // line must stay equal to it.
            byte[] elementString = new byte[255];
            epcLibRtn = epc_epcTagUriToGs1ElementString(uri, 255, elementString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref elementString, Array.FindIndex(elementString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(elementString);
        }

        public static string EpcGs1ElementStringToEpcUri(string elementString, int gcpLength)
        {
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            // gcpLength is forwarded unchanged.
            epcLibRtn = epc_gs1ElementStringToEpcUri(elementString, gcpLength, max_uri_chars, uri);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        public static string EpcGs1ElementStringToEpcTagUri(string elementString, Gs1EpcLib.TagSchemes scheme, int filter, int gcpLength)
        {
            int epcLibRtn;
            byte[] uri = new byte[max_uri_chars];
            // The scheme and filter are needed because a tag URI carries them, while an element
            // string does not.
            epcLibRtn = epc_gs1ElementStringToEpcTagUri(elementString, (int)scheme, filter, gcpLength, max_uri_chars, uri);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref uri, Array.FindIndex(uri, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(uri);
        }

        /// <summary>
        /// Name-based overload. It throws on an unknown scheme name before converting.
        /// </summary>
        public static string EpcGs1ElementStringToEpcTagUri(string elementString, String epcTagSchemeName, int filter, int gcpLength)
        {
            TagSchemes scheme = EpcTagSchemeNameToEnum(epcTagSchemeName);
            return EpcGs1ElementStringToEpcTagUri(elementString, scheme, filter, gcpLength);
        }

        public static string EpcGs1ElementStringToDigitalLink(string elementString)
        {
            int epcLibRtn;
            // The Digital Link result goes into a max_digital_link_chars buffer, and that same
            // value is passed as its length.
            byte[] digitalLink = new byte[max_digital_link_chars];
            epcLibRtn = epc_gs1ElementStringToDigitalLink(elementString, max_digital_link_chars, digitalLink);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref digitalLink, Array.FindIndex(digitalLink, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(digitalLink);
        }

        public static string EpcDigitalLinkToGs1ElementString(string digitalLink)
        {
            int epcLibRtn;
            byte[] elementString = new byte[max_element_string_chars];
            epcLibRtn = epc_digitalLinkToGs1ElementString(digitalLink, max_element_string_chars, elementString);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");

            }
            Array.Resize(ref elementString, Array.FindIndex(elementString, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(elementString);
        }

        /// <summary>
        /// Converts a scheme name such as "SGTIN-96" to TagSchemes through the native library, so
        /// name matching follows the library's rules. It throws when the return code is nonzero.
        /// </summary>
        private static TagSchemes EpcTagSchemeNameToEnum(string schemeName)
        {
            // The value -1 is only a starting value. On success the native call overwrites it.
            int enumScheme = -1;
            int epcLibRtn = epc_tagSchemeNameToEnum(schemeName, ref enumScheme);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            // The raw native number is cast straight to the enum, so TagSchemes must list its
            // members in the library's order.
            return (TagSchemes)enumScheme;
        }

        /// <summary>
        /// Splits TID binary into the mdid and tmn values, written through the ref arguments, and a
        /// serial string. The serial string is trimmed at its null terminator like the other string
        /// outputs.
        /// </summary>
        private static string TidBinaryToComponents(BitString binary, ref UInt16 mdid, ref UInt16 tmn)
        {
            int epcLibRtn;
            byte[] serial = new byte[max_element_string_chars];
            // mdid and tmn are 16-bit and are filled by the native side. Their values before the
            // call are not read here.
            epcLibRtn = tid_binaryToComponents(binary.Length, binary.ToBytes(), ref mdid, ref tmn, max_element_string_chars, serial);
            if (epcLibRtn != 0)
            {
                throw new EpcLibException("EPC translator library returned: " +
                                EPC_LIBRARY_ERRORS[epcLibRtn], "EPC Translator Library");
            }
            Array.Resize(ref serial, Array.FindIndex(serial, (byte b) => { return b == 0; }));
            return System.Text.Encoding.ASCII.GetString(serial);
        }

        /// <summary>
        /// Left-pads raw with '0' characters to reach the given number of digits. For example,
        /// ZeroPadLeft(5, "42") gives "00042". When raw is already as long as digits or longer, it
        /// is returned unchanged.
        /// </summary>
        private static string ZeroPadLeft(int digits, string raw)
        {
            int n = raw.Length;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The post-increment compares first and then bumps n. Exactly digits minus raw.Length
            // zeros are appended: for raw "42" and digits 5, n goes 2, 3, 4, giving three zeros.
            while (n++ < digits)
            {
                sb.Append('0');
            }
            sb.Append(raw);
            return sb.ToString();
        }
        /// <summary>
        /// The numeric values are positional, starting at SGTIN_96 = 0, and they are cast to int
        /// for the native calls. Any new member must be appended at the end so the existing values
        /// keep matching the library.
        /// </summary>
        public enum TagSchemes { SGTIN_96, SGTIN_198, SSCC_96, SGLN_96, SGLN_195, GRAI_96, GRAI_170, GIAI_96, GIAI_202, GSRN_96, GSRNP_96, GDTI_96, GDTI_113, GDTI_174, CPI_96, CPI_VAR, SGCN_96, GID_96, USDOD_96, ADI_VAR, ITIP_110, ITIP_212, CPI_PLUS, GRAI_PLUS, SGLN_PLUS, ITIP_PLUS, GSRN_PLUS, GSRNP_PLUS, GDTI_PLUS, SGTIN_PLUS, SGCN_PLUS, SSCC_PLUS, GIAI_PLUS, DSGTIN_PLUS};

        /// <summary>
        /// Undefined is -1, so Integer is 0 and the later members follow in order. The integers are
        /// passed straight to the Enc entry points, so reordering would change the encoding the
        /// library uses.
        /// </summary>
        public enum Encodings { Undefined = -1, Integer, LowerHex, UpperHex, FileSafe, ASCII, Code40 };

    }
}
