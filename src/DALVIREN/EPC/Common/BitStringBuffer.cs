/*
 * Keeps a growable bit sequence packed most-significant-bit first: bit i lives in byte i / 8 under
 * mask 1 << (7 - i % 8), M_bits counts the bits in use, and M_bytes may be longer than needed.
 * Every append goes through Insert, which moves the existing bits right in place and merges the
 * new ones in with byte masks. AppendEbv writes values as flag-prefixed groups. Results come out
 * as '0'/'1' text, as a trimmed byte array, or as a right-aligned BitString.
 */
using System;
using System.Text;
using System.Linq;

using System.Numerics;


namespace DALVIREN.EPC.Common
{
	using Util = com.dalviren.java.lang.Util;

	internal class BitStringBuffer
	{
		private byte[] M_bytes;
		private int M_bits;

		/// <summary>
		/// Any character other than '0' becomes a 1 bit, so "101" gives byte 0xA0 with 3 bits.
		/// </summary>
		public static BitStringBuffer ParseBinary(string binary)
		{
			int bits = binary.Length;
			BitStringBuffer buf = new BitStringBuffer(bits);
			int bytes = (bits + 7) / 8;
			for (int i = 0; i < bytes; i++)
			{
				int v = 0;
				int bitBase = i << 3;
				for (int b = 0; b < 8; b++)
				{
					v <<= 1;
					if (bitBase + b < bits && binary[bitBase + b] != '0')
					{
						v |= 1;
					}
				}
				buf.M_bytes[i] = (byte) v;
			}
			buf.M_bits = bits;
			return buf;
		}

		public static BitStringBuffer Zeros(int bits)
		{
			BitStringBuffer buf = new BitStringBuffer(bits);
			buf.M_bits = bits;
			return buf;
		}

		public BitStringBuffer() : this(0)
		{
		}
		private BitStringBuffer(int bits, byte[] bytes)
		{
			M_bits = bits;
			M_bytes = bytes;
		}
		public BitStringBuffer(int initialCapacityBits)
		{
			int bytes = (initialCapacityBits + 7) / 8;
			if (bytes == 0)
			{
				bytes = 16;
			}
			M_bytes = new byte[bytes];
			M_bits = 0;
		}
		/// <summary>
		/// Moves the low bits of value, for 1 to 32 bits, to the top of an int and copies out its
		/// high bytes; for example, bits 3 and value 5 give the single byte 0xA0.
		/// </summary>
		public BitStringBuffer(int bits, int value)
		{
			int bytes = (bits + 7) / 8;
			int v = value << (32 - bits);
			M_bits = bits;
			M_bytes = new byte[bytes];
			for (int i = 0; i < bytes; i++)
			{
				M_bytes[i] = (byte)((v >> (8 * (3 - i))) & 0xff);
			}
		}
		public BitStringBuffer(BitStringBuffer buf)
		{
			M_bits = buf.M_bits;
			M_bytes = new byte[buf.M_bytes.Length];
			Array.Copy(buf.M_bytes, 0, M_bytes, 0, buf.M_bytes.Length);
		}
		public virtual void InsertZeros(int start, int distance)
		{
			Insert(start, Zeros(distance));
		}
		/// <summary>
		/// Bytes are rebuilt from the last one down to the byte holding start, because each one
		/// reads the same or lower source bytes, and those must still hold the old data. Each byte
		/// combines three parts: the old bits before start (xc), the insertion's bits shifted to
		/// start (xb), and the old bits moved right by distance, kept only from start + distance on
		/// (xa). xb is not masked, so the insertion's bits past its length must be zero.
		/// </summary>
		public virtual void Insert(int start, BitStringBuffer insertion)
		{
			int distance = insertion.M_bits;
			int totalBits = M_bits + distance;
			EnsureCapacity(totalBits);
			/*
				+0       *+1       +2       +3
				76543210 76543210 76543210 76543210
				  ^^^^^^ ^^
			 */
			int bsrc = start / 8;
			int edest = (totalBits - 1) / 8;
			for (int bdest = edest; bdest >= bsrc; bdest--)
			{
				// With start 10 and distance 3, GeMask(1, 13) is 0x07, so byte 1 takes old bits 10
				// to 12 at positions 13 to 15.
				int xa = Rshift(bdest, M_bytes, distance) & GeMask(bdest, start + distance);
				int xb = Rshift(bdest, insertion.M_bytes, start);
				int xc = (bdest < 0 || bdest >= M_bytes.Length) ? 0 : M_bytes[bdest] & LtMask(bdest, start);
				M_bytes[bdest] = (byte)(xa | xb | xc);
			}
			M_bits = totalBits;
		}
		public virtual void Append(BitStringBuffer buf)
		{
			Insert(M_bits, buf);
		}
		public virtual void Append(int bits, int value)
		{
			Append(new BitStringBuffer(bits, value));
		}
		/// <summary>
		/// Left-aligns the low bits of binary in (bits + 7) / 8 bytes. The helper's array is read
		/// with its last byte as the lowest one: extra leading bytes are dropped and missing ones
		/// are filled with zeros. For example, bits 12 and value 0xABC shift to 0xABC0, and an
		/// array {0x00, 0xAB, 0xC0} gives j = 1 and copies 0xAB, 0xC0.
		/// </summary>
		public virtual void Append(int bits, BigInteger binary)
		{
			int fullBytes = (bits + 7) / 8;
			int shift = 8 - (bits % 8);
			byte[] bytes = Util.bigIntegerToByteArray(shift == 8 ? binary : (binary << shift));
			if (bytes.Length == fullBytes)
			{
				Append(new BitStringBuffer(bits, bytes));
			}
			else
			{
				BitStringBuffer buf = new BitStringBuffer(bits);
				int j = bytes.Length - fullBytes;
				for (int i = 0; i < fullBytes; i++)
				{
					buf.M_bytes[i] = (j < 0 ? (byte)0 : bytes[j]);
					j++;
				}
				buf.M_bits = bits;
				Append(buf);
			}
		}
		private int LsMask(int bits)
		{
			return (1 << bits) - 1;
		}
		private int MsMask(int bits)
		{
			return (byte)((255 << (8 - bits)) & 0xff);
		}
		/// <summary>
		/// Selects the bits of byte byteIndex whose overall position is below bitThreshold, and
		/// GeMask selects the rest; threshold 10 on byte 1 gives 0xC0 here and 0x3F there.
		/// </summary>
		private int LtMask(int byteIndex, int bitThreshold)
		{
			int bitLimitByte = bitThreshold >> 3;
			if (byteIndex < bitLimitByte)
			{
				return 0xff;
			}
			else if (byteIndex > bitLimitByte)
			{
				return 0;
			}
			else
			{
				return MsMask(bitThreshold & 7);
			}
		}
		private int GeMask(int byteIndex, int bitThreshold)
		{
			int bitLimitByte = bitThreshold >> 3;
			if (byteIndex < bitLimitByte)
			{
				return 0;
			}
			else if (byteIndex > bitLimitByte)
			{
				return 0xff;
			}
			else
			{
				return LsMask(8 - (bitThreshold & 7));
			}
		}
		/// <summary>
		/// Gives the byte that would sit at byteIndex after src is moved distance bits toward
		/// higher positions, reading out-of-range bytes as zero; with distance 3 it is (src[i]
		/// &gt;&gt; 3) | ((src[i-1] &lt;&lt; 5) &amp; 0xE0).
		/// </summary>
		private int Rshift(int byteIndex, byte[] src, int distance)
		{
			int srcIndex = byteIndex - (distance >> 3);
			int bitShift = distance & 7;
			int sa = (srcIndex < 0 || srcIndex >= src.Length) ? 0 : (src[srcIndex] >> bitShift) & LsMask(8 - bitShift);
			int sb = (srcIndex - 1 < 0 || srcIndex - 1 >= src.Length) ? 0 : ((src[srcIndex - 1] << (8 - bitShift)) & MsMask(bitShift));
			return sa | sb;
		}
		private void EnsureCapacity(int bits)
		{
			int bytes = (bits + 7) / 8;
			int oldBytes = M_bytes.Length;
			if (bytes > oldBytes)
			{
				byte[] newBytes = new byte[Math.Max(oldBytes * 2, bytes)];
				for (int i = 0; i < oldBytes; i++)
				{
					newBytes[i] = M_bytes[i];
				}
				M_bytes = newBytes;
			}
		}

		public virtual string ToBinary()
		{
			StringBuilder sb = new StringBuilder(M_bits);
			for (int i = 0; i < M_bits; i++)
			{
				int byteIndex = i / 8;
				int bitIndex = 7 - (i % 8);
				if ((M_bytes[byteIndex] & (1 << bitIndex)) == 0)
				{
					sb.Append('0');
				}
				else
				{
					sb.Append('1');
				}
			}
			return sb.ToString();
		}
		public virtual byte[] Bytes
		{
			get
			{
				int bytes = (M_bits + 7) / 8;
				byte[] result = new byte[bytes];
				for (int i = 0; i < bytes; i++)
				{
					result[i] = M_bytes[i];
				}
				return result;
			}
		}
		public virtual void AppendEbv3(int value)
		{
			AppendEbv(3, value);
		}
		public virtual void AppendEbv6(int value)
		{
			AppendEbv(6, value);
		}
		public virtual void AppendEbv8(int value)
		{
			AppendEbv(8, value);
		}
		/// <summary>
		/// Writes groups of blockSize - 1 bits, most significant first, each after a flag that is 1
		/// when more groups follow. Leading zero groups are skipped, but the last group is always
		/// written, so 0 becomes one group. AppendEbv8(300) writes 1 0000010 0 0101100, since 300 =
		/// 2 * 128 + 44.
		/// </summary>
		public virtual void AppendEbv(int blockSize, int value)
		{
			int bitsRemaining = blockSize - 1;
			int nbit = bitsRemaining;
			// Starts at the highest multiple of nbit below 32: 28 for nbit 7, and 30 for nbit 2,
			// where 32 / 2 * 2 is exactly 32.
			int shift = ((32 / nbit) * nbit);
			if (shift == 32)
			{
				shift -= nbit;
			}
			bool sigFlag = false;
			while (shift >= 0)
			{
				int chunk = unchecked((int)((uint)value >> shift)) & ((1 << nbit) - 1);
				if (!sigFlag)
				{
					sigFlag = chunk != 0;
				}
				if (sigFlag || shift == 0)
				{
					if (shift == 0)
					{
						Append(1, 0); // last group
					}
					else
					{
						Append(1, 1); // not-last group
					}
					Append(nbit, chunk);
				}
				shift -= nbit;
			}
		}
		/// <summary>
		/// Keeps a zero byte in front of the bits. When the length is not a multiple of 8, zeros
		/// inserted at position 0 push the last bit to the low end of the last byte. The byte count
		/// stays the same, so bb is still the array Insert changed. Five bits 10110 give 0x00 0xB0,
		/// and then 0x00 0x16.
		/// </summary>
		public virtual BitString ToBitString()
		{
			BitStringBuffer buf = new BitStringBuffer(M_bits + 8);
			int bytes = (M_bits + 7) / 8;
			byte[] bb = buf.M_bytes;
			for (int i = 0; i < bytes; i++)
			{
				bb[i + 1] = M_bytes[i];
			}
			buf.M_bits = M_bits + 8;
			int excess = 8 - (M_bits % 8);
			if (excess < 8)
			{
				buf.Insert(0, Zeros(excess));
			}
			BigInteger bits = Util.bigIntegerFromBytes(bb);
			return new BitString(M_bits, bits);
		}
		public virtual int Length
		{
			get
			{
				return M_bits;
			}
		}
	}
}
