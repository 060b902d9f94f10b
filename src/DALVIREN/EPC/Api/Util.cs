namespace DALVIREN.EPC.Api {

    using System;
    using System.Text;

    /// <summary>
    /// Miscellaneous utility methods.
    /// </summary>
    internal class Util
    {

        /// <summary>
        /// Converts an array of bytes to an array of 16-bit words. Useful for converting from legacy
        /// programming interfaces to new ones, and for easier displaying of bytes.
        /// </summary>
        /// <param name="bytes"> the array of bytes, perhaps from reading an RFID tag </param>
        /// <returns> the array of words constructed from the input </returns>
        public static ushort[] BytesToWords(byte[] bytes)
        {
            // An odd byte count gives a last word whose low byte is zero, e.g. 0x12, 0x34, 0x56
            // gives 0x1234, 0x5600.
            int len = (bytes.Length + 1) / 2;
            ushort[] result = new ushort[len];
            for (int i = 0; i < len; i++)
            {
                int b1 = bytes[i * 2];
                int b2 = i * 2 + 1 < bytes.Length ? bytes[i * 2 + 1] : 0;
                // Masks the second byte to 0 to 255 before it is ORed into the low half of the
                // word.
                b2 &= 0xff;
                result[i] = (ushort) ((b1 << 8) | b2);
            }
            return result;
        }

        /// <summary>
        /// Converts an array of bytes to hexadecimal notation.
        /// </summary>
        /// <param name="bytes"> the array of bytes </param>
        /// <returns> the hexadecimal string constructed from the input </returns>
        public static string BytesToHex(byte[] bytes)
        {
            StringBuilder result = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // Uppercase and zero-padded to two digits per byte, e.g. 10 becomes "0A"; raw URIs
                // and control fields rely on this.
                string hex = Convert.ToString(b & 0xff, 16).ToUpper();
                if (hex.Length < 2)
                {
                    result.Append('0');
                }
                result.Append(hex);
            }
            return result.ToString();
        }
    }
}
