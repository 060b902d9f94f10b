/*
 * Static helpers that reproduce Java library behavior on .NET types. They cover digit parsing,
 * BigInteger bit, byte, division and radix conversions, int bit counting, and small list helpers.
 * The byte conversions use big-endian order, the reverse of BigInteger.ToByteArray.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

namespace com.dalviren.java.lang
{
    class Util
    {
        /// <summary>
        /// Returns -1 for any character not valid in the radix, e.g. '5' in radix 2. Letters are
        /// only accepted when radix exceeds 10, e.g. radix 16 accepts 'A' to 'F' as 10 to 15.
        /// </summary>
        public static int charDigit(char c, int radix)
        {
            if (c >= '0' && c <= '9' && c < '0' + radix)
                return c - '0';

            if (c >= 'A' && c < 'A' + (radix - 10))
                return c - 'A' + 10;

            if (c >= 'a' && c < 'a' + (radix - 10))
                return c - 'a' + 10;

            return -1;
        }

        /// <summary>
        /// Counts right shifts to reach zero, or -1 for a negative value, whose arithmetic shift
        /// never reaches zero; zero and -1 give 0, 5 gives 3 and -5 gives 3.
        /// </summary>
        public static int bigIntegerBitLength(BigInteger b)
        {
            BigInteger x = b;
            int n = 0;

            while (!x.Equals(0) && !x.Equals(-1))
            {
                x >>= 1;
                n++;
            }
            return n;
        }

        public static BigInteger BigIntegerTen = new BigInteger(10);

        /// <summary>
        /// Reads the bytes as an unsigned big-endian number: {0x01, 0x00} gives 256 and an empty
        /// array gives 0; the result is never negative.
        /// </summary>
        public static BigInteger bigIntegerFromBytes(byte[] bytes)
        {
            BigInteger b = new BigInteger(0);
            foreach (byte t in bytes)
            {
                b = (b << 8) | t;
            }
            return b;
        }

        /// <summary>
        /// Reverses the little-endian two's complement bytes to big-endian and keeps any sign byte:
        /// 128 gives {0x00, 0x80}.
        /// </summary>
        public static byte[] bigIntegerToByteArray(BigInteger b)
        {
            byte[] bytes = b.ToByteArray();
            int len = bytes.Length;
            byte[] newBytes = new byte[len];

            for (int i = 0; i < len; i++)
                newBytes[i] = bytes[len - i - 1];

            return newBytes;
        }

        public static BigInteger[] bigIntegerDivideAndRemainder(BigInteger dividend, BigInteger divisor)
        {
            BigInteger remainder;
            // DivRem truncates toward zero and the remainder takes the dividend's sign: -7 divided
            // by 2 gives {-3, -1}.
            BigInteger result = BigInteger.DivRem(dividend, divisor, out remainder);
            return new BigInteger[] { result, remainder };
        }

        /// <summary>
        /// Only radix 10, 16 and 2 are handled; any other radix throws.
        /// </summary>
        public static string bigIntegerToRadix(BigInteger b, int radix)
        {
            if (radix == 10)
                return b.ToString();
            else if (radix == 16)
                return bigIntegerToHex(b);
            else if (radix == 2)
                return bigIntegerToBinary(b);
            else
                throw new Exception("Not supported");
        }

        public static string bigIntegerToBinary(BigInteger b)
        {
            // Bytes are emitted highest first, each padded to 8 bits, and then leading zeros are
            // trimmed: 5 gives 00000101 and then 101, while -1 gives 11111111.
            byte[] array = b.ToByteArray();
            StringBuilder sb = new StringBuilder();
            for (int i = array.Length - 1; i >= 0; i--)
            {
                string s1 = Convert.ToString(array[i], 2).PadLeft(8, '0');
                sb.Append(s1);
            }
            // Trimming all leading zeros would turn the value zero into an empty string.
            return b.IsZero ? "0" : sb.ToString().TrimStart(new char[] { '0' });
        }
        public static string bigIntegerToHex(BigInteger b)
        {
            // For positive values whose top byte has its high bit set, ToString("X") adds a
            // leading 0 sign digit, so 255 formats as 0FF and is returned as FF.
            string x = b.ToString("X");
            if (x.Length > 1 && x[0] == '0') {
                return x.Substring(1);
            }
            return x;
        }
        public static bool bigIntegerTestBit(BigInteger b, int bit)
        {
            // The right shift is arithmetic, so a negative value is tested in its two's complement
            // form; 5 has bit 2 set.
            return !((b >> bit) & BigInteger.One).Equals(BigInteger.Zero);
        }

        public static int intNumberOfLeadingZeros(int i)
        {
            if (i == 0)
                return 32;
            // Counts the shifts that take the unsigned value to zero: 1 gives 31, and any negative
            // input gives 0.
            int n = 32;
            for (uint u = (uint)i; u != 0; u >>= 1)
                n--;
            return n;
        }

        public static int intHighestOneBit(int i)
        {
            int highestBit = 0;

            // Doubles once per significant bit: 10 (binary 1010) gives 8, and a negative input
            // ends at 1 << 31, which is int.MinValue.
            for (uint ii = (uint)i; ii != 0; ii >>= 1)
                highestBit = highestBit == 0 ? 1 : (highestBit << 1);
            return highestBit;
        }

        public static IList<T> singletonList<T>(T item)
        {
            List<T> list = new List<T>(1);
            list.Add(item);
            return list;
        }

        public static long nanoTime()
        {
            // Always zero, so the difference between any two readings is zero.
            return 0L;
        }
        public static void ListAddAll<T>(IList<T> toList, IList<T> fromList)
        {
            foreach(T item in fromList)
            {
                toList.Add(item);
            }
        }
    }
}
