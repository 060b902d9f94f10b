using System;
using System.Numerics;
using System.Text;

using com.dalviren.java.lang;
using DALVIREN.EPC.Api;
using Util = com.dalviren.java.lang.Util;

namespace DALVIREN.EPC.Common
{
    /// <summary>
    /// <para>
    /// Represents a bit-stream as a sequence of bits added one-by-one, most significant bit first or as an
    /// array of arbitrary-length unsigned integers.
    /// </para>
    /// 
    /// <para>
    /// A BitString can either be initialized as a hexadecimal string, a decimal string (which 
    /// also means leading zeros must be included until the desired length is reached), 
    /// an array of unsigned integers (can be a byte array or an
    /// array of arbitrarily-big unsigned integers), or as a pure bit-string where bits are
    /// added one-by-one -- initialized originally with an unsigned integer and a bit-count to 
    /// represent the bits of the unsigned integer.
    /// </para>
    /// 
    /// <para>
    /// Once created, bits can be added to the right. Bits cannot be added to the left. 
    /// </para>
    /// 
    /// <para>
    /// Bits can be extracted as individual bits, bytes, or bit substrings up to 64bits each, and
    /// the bits are shifted and renumbered such that the LSB position of the sub-string is bit position 0..  
    /// </para>
    /// 
    /// <para>
    /// Arrays of bytes returned by the class will always have the correct number of bytes such that
    /// when the bits are appended to each other      
    /// they will precisely reflect the bit lengths with no padding in the middle.
    /// </para> 
    /// 
    /// <para>
    /// Standard Utility functions: the standard .net methods <code>.ToString()</code>,
    /// <code>.GetHashCode()</code>, and <code>.Equals()</code> are overridden to provide value 
    /// semantics for hash-tables.
    /// </para>
    /// 
    /// <para>
    /// Static method <code>ParseHex(...)</code> returns a BitString if
    /// the string parameter is a valid hex-string.  Otherwise, for parameter
    /// validation errors, the method throws <code>EpcLibException</code>.
    /// </para>
    /// <para>
    /// All create/shift/add/extract methods return a new instance to
    /// help maintain immutability -- no instance is ever altered after construction.
    /// This provides easy thread-safety as well.
    /// </para>
    /// </summary>
    internal class BitString
    {
        /// <summary>
        /// Invariant: M_bits fits in M_length bits, and the first bit of the string is bit M_length
        /// - 1.
        /// </summary>
        private int M_length;
        private BigInteger M_bits;

        /// <summary>
        /// Checks every character first, so no value is built from bad input. The value is then
        /// checked against length and padded on the right with zeros up to a multiple of alignment.
        /// </summary>
        public static BitString ParseHex(string s, int length, int alignment)
        {
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (!(c >= '0' && c <= '9' || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f'))
                {
                    throw new EpcLibException("Illegal character in hexadecimal numeral", "BitString.0");
                }
            }
            BigInteger numValue = BigInteger.Zero;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                numValue = (numValue << 4) | Util.bigIntegerFromBytes(new byte[] { (byte)Util.charDigit(c, 16) });
            }
            if (Util.bigIntegerBitLength(numValue) > length)
            {
                throw new EpcLibException("Hexadecimal value is out of range for specified length", "BitString.1");
            }
            // Gives the number of zero bits needed to reach the next multiple, or 0 if already
            // aligned. For length 8 and alignment 6: (6 - 2) % 6 = 4, so the value is shifted by 4
            // and the length becomes 12.
            int remainder = (alignment - length % alignment) % alignment;
            if (remainder > 0)
            {
                numValue <<= remainder;
                length += remainder;
            }
            return new BitString(length, numValue);
        }

        public static BitString ParseHex(string s, int alignment)
        {
            // Four bits per hex digit, so leading zero digits count toward the length.
            return BitString.ParseHex(s, s.Length * 4, alignment);
        }

        public static BitString ParseHex(string s)
        {
            return BitString.ParseHex(s, s.Length * 4, 4);
        }

        public BitString()
        {
            M_length = 0;
            M_bits = Util.bigIntegerFromBytes(new byte[1]);
        }

        public BitString(byte[] bytes, int alignment)
        {
            int length = bytes.Length * 8;
            int remainder = (alignment - length % alignment) % alignment;

            // pad on right with zeros to multiple of alignment
            int newLength = length + remainder;
            this.M_length = newLength;

            int pad;
            // A leading zero byte is added when the first byte's top bit is set or the array is
            // empty.
            if (M_length != 0 && ((bytes[0] & 0x80) == 0))
            {
                pad = 0;
            }
            else
            {
                pad = 1;
            }
            // Zero bytes placed after the data shift the value left, which is how the right-hand
            // padding is done. One byte with alignment 16 gives remainder 8 and one extra trailing
            // byte; a remainder that is not a whole number of bytes is shifted back to fit.
            int newCapacity = pad + bytes.Length + ((remainder + 7) / 8);
            if (newCapacity > bytes.Length)
            {
                byte[] newBytes = new byte[newCapacity];
                for (int i = 0; i < bytes.Length; i++)
                {
                    newBytes[i + pad] = bytes[i];
                }
                this.M_bits = Util.bigIntegerFromBytes(newBytes) >> ((remainder + 7) / 8 * 8 - remainder);
            }
            else
            {
                this.M_bits = Util.bigIntegerFromBytes(bytes);
            }
        }

        public BitString(byte[] bytes)
            : this(bytes, 8)
        {
        }

        public BitString(ushort[] words, int alignment)
            : this(WordsToBytes(words), alignment)
        {
        }

        public BitString(ushort[] words)
            : this(words, 16)
        {
        }

        //Will not allocate too much memory as long as bytes.length smaller than Integer.MAX_VALUE
        private static byte[] WordsToBytes(ushort[] words)
        {
            int length = words.Length;
            byte[] bytes = new byte[length * 2];
            for (int i = 0; i < length; i++)
            {
                // Big-endian split: 0x1234 gives 0x12 and then 0x34.
                bytes[i * 2] = (byte)((words[i] & 0xff00) >> 8);
                bytes[i * 2 + 1] = (byte)(words[i] & 0x00ff);
            }
            return bytes;
        }

        //ACCESSORS
        public virtual int Length
        {
            get
            {
                return this.M_length;
            }
        }

        public virtual BigInteger Bits
        {
            get
            {
                return this.M_bits;
            }
        }

        /// <summary>
        /// Create a BitString from an unsigned integer and a bit-length.  Leading zeros must be
        /// supplied to yield aproper bit count.
        /// </summary>
        /// <param name="value"> A byte to be added </param>
        /// <param name="length"> The number of bits in the value</param>
        public BitString(int length, byte value)
        {
            this.M_length = length;
            this.M_bits = Util.bigIntegerFromBytes(new byte[] { value });
        }

        /// <summary>
        /// <para>
        /// Normal, fully qualified constructor.
        /// </para>
        /// 
        /// <para>
        /// The parameters are not checked and assumed to be consistent.
        /// </para>
        /// </summary>
        /// <param name="length"> A bit length of the bit string </param>
        /// <param name="bits"> An unsigned integer value for the bits. The bits must be consistent with the bit length. </param>
        public BitString(int length, BigInteger bits)
        {
            this.M_length = length;
            this.M_bits = bits;
        }

        public virtual BitString AppendToRight(BitString b)
        {
            // b.M_bits must fit in b.M_length bits, or its high bits run into this value.
            BigInteger newValue = (M_bits << (b.M_length)) | (b.M_bits);
            return new BitString(M_length + b.M_length, newValue);
        }

        public virtual BitString PadTo(int multiple)
        {
            if (Length % multiple != 0)
            {
                // For length 10 and multiple 8, 6 zero bits are appended, giving 16.
                int padLength = multiple - (Length % multiple);
                return AppendToRight(new BitString(padLength, BigInteger.Zero));
            }
            else
            {
                return this;
            }
        }

        public virtual byte[] ToBytes()
        {
            // Left-aligns the bits to a byte boundary: 12 bits are shifted by 4 into 2 bytes.
            int remainder = (8 - M_length % 8) % 8;

            var byteArray = Util.bigIntegerToByteArray(M_bits << remainder);
            var l = (M_length + remainder) / 8;

            if (byteArray.Length == l)
            {
                return byteArray;
            }
            else if (l == 0)
            {
                return new byte[0];
            }
            else if (l > byteArray.Length)
            {
                // assume that leading values of tagBytes are 0, so copy bytes to end of array
                byte[] expanded = new byte[l];
                Array.Copy(byteArray, 0, expanded, l - byteArray.Length, byteArray.Length); // maintains trivial leading bytes
                return expanded;
            }
            else
            {
                // keep only the trailing bytes
                byte[] compressed = new byte[l];
                Array.Copy(byteArray, byteArray.Length - l, compressed, 0, l);
                return compressed;
            }
        }

        public virtual ushort[] ToWords()
        {
            if (M_length == 0)
            {
                return new ushort[0];
            }
            // Same left-alignment as ToBytes, but to 16 bits.
            int remainder = (16 - M_length % 16) % 16;

            byte[] byteArray = Util.bigIntegerToByteArray(M_bits << remainder);
            int wordCount = (M_length + remainder) / 16;
            ushort[] u = new ushort[wordCount];
            // The number of leading bytes missing from byteArray; negative indices below read as
            // zero.
            int nulls = wordCount * 2 - byteArray.Length;
            for (int i = 0; i < wordCount; i++)
            {
                int i0 = i * 2 - nulls;
                int i1 = i * 2 + 1 - nulls;
                int h0 = (i0 >= 0) ? byteArray[i0] : 0;
                int h1 = (i1 >= 0 && i1 < byteArray.Length) ? byteArray[i1] : 0;
                h1 = h1 & 0xff;
                u[i] = (ushort)(h0 << 8 | h1);
            }
            return u;
        }

        public virtual string ToHexString()
        {
            if (M_length == 0)
            {
                return "";
            }
            else
            {
                // 10 bits are shifted by 2 to fill 3 hex digits, so the last digit carries the
                // padding.
                int remainder = (4 - M_length % 4) % 4;

                string h = Util.bigIntegerToRadix(M_bits << remainder, 16).ToUpper();
                // Restores leading zero digits lost by the radix conversion.
                int zeros = (M_length + 3) / 4 - h.Length;
                if (zeros > 0)
                {
                    StringBuilder buf = new StringBuilder();
                    for (int i = 0; i < zeros; i++)
                    {
                        buf.Append('0');
                    }
                    buf.Append(h);
                    return buf.ToString();
                }
                else
                {
                    return h;
                }
            }
        }

        public virtual string ToDecimalString()
        {
            if (M_length == 0)
            {
                // An empty string reads as "0" here, but the Decimal property has no such special
                // case.
                return "0";
            }
            else
            {
                return Util.bigIntegerToRadix(M_bits, 10);
            }
        }

        public override string ToString()
        {
            return ToHexString();
        }

        public virtual string ToBinaryString()
        {
            if (M_length == 0)
            {
                return "";
            }
            else
            {
                // only the leading zeros need to be accounted for

                string s = Util.bigIntegerToRadix(M_bits, 2);
                int sl = s.Length;
                if (sl >= M_length)
                {
                    return s;
                }
                else
                {
                    int lz = M_length - sl;
                    StringBuilder buf = new StringBuilder();
                    for (int i = 0; i < lz; i++)
                    {
                        buf.Append('0');
                    }
                    buf.Append(s);
                    return buf.ToString();
                }
            }
        }

        /// <summary>
        /// Truncate <code>n</code> bits from the left end.
        /// </summary>
        /// <param name="n"> The number of bits to remove from the left end of this number.
        /// </param>
        /// <returns> A new <code>BitString</code> object, but if n == 0 the same <code>BitString</code> object on which this method was invoked.
        /// </returns>
        public virtual BitString TruncateLeft(int n)
        {
            if (n == 0)
            {
                return this;
            }
            else
            {
                BigInteger one = BigInteger.One;
                // Keeps the low M_length - n bits.
                BigInteger mask = one << (M_length - n);
                return new BitString(M_length - n, M_bits & (mask - one));
            }
        }

        public virtual BitString TruncateRight(int n)
        {
            if (n == 0)
            {
                return this;
            }
            else
            {
                return new BitString(M_length - n, M_bits >> n);
            }
        }

        public virtual BitString ExtractSegment(int segmentMSBIndex, int segmentLSBIndex)
        {
            // Indices count from the LSB at 0, and both ends are included: (7, 4) gives 4 bits.
            int segmentLength = (segmentMSBIndex - segmentLSBIndex) + 1;
            BigInteger one = BigInteger.One;
            BigInteger segmentMask = one << segmentLength;

            return new BitString(segmentLength, (M_bits >> segmentLSBIndex) & (segmentMask - one));
        }

        public virtual byte ExtractByte(int segmentMSBIndex, int segmentLSBIndex)
        {
            if (((segmentMSBIndex - segmentLSBIndex) + 1) > 8)
            {
                throw new System.ArgumentException();
            }

            return (byte)(ExtractSegment(segmentMSBIndex, segmentLSBIndex).M_bits);
        }

        public virtual int ExtractInt(int segmentMSBIndex, int segmentLSBIndex)
        {
            // At most 31 bits, so the sign bit of int stays clear; the long version likewise
            // allows at most 63.
            if (((segmentMSBIndex - segmentLSBIndex) + 1) > 31)
            {
                throw new System.ArgumentException();
            }

            return (int)(ExtractSegment(segmentMSBIndex, segmentLSBIndex).M_bits);
        }

        public virtual long ExtractLong(int segmentMSBIndex, int segmentLSBIndex)
        {

            if (((segmentMSBIndex - segmentLSBIndex) + 1) > 63)
            {
                throw new System.ArgumentException();
            }

            return (long)(ExtractSegment(segmentMSBIndex, segmentLSBIndex).M_bits);
        }

        public override int GetHashCode()
        {
            int prime = 31;
            int result = 1;
            // Both value and length count, matching Equals.
            result = prime * result + M_bits.GetHashCode();
            result = prime * result + M_length;
            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                // strict equality means immediate true;
                return true;
            }
            else if (obj == null)
            {
                return false;
            }
            else if (!(obj is BitString))
            {
                return false;
            }
            BitString otherBS = (BitString)obj;
            if (!(M_bits.Equals(otherBS.M_bits)))
            {
                return false;
            }
            // Equal values with different lengths differ, so "0" of 4 bits is not "0" of 8 bits.
            if (M_length != otherBS.M_length)
            {
                return false;
            }
            return true;
        }

        public virtual string Decimal
        {
            get
            {
                return Util.bigIntegerToRadix(M_bits, 10);
            }
        }

        /// <summary>
        /// Returns the most significant <code>length</code> bits of the <code>BitString</code> as a byte.
        /// </summary>
        /// <param name="length">The number of leading bits to extract (at most 8).</param>
        /// <returns></returns>
        public virtual byte ExtractMSByte(int length)
        {
            // Takes bits M_length - 1 down to M_length - length; more than 8 throws in
            // ExtractByte.
            return ExtractByte(M_length - 1, M_length - length);
        }
    }
}
