/*
 * Reads a BitString from its highest index msIndex down toward lsIndex, with M_nextIndex as the
 * next bit to read, so Position counts the bits consumed. The fixed-width Peek methods check that
 * enough bits remain and extract the inclusive range from M_nextIndex downward, and the matching
 * Next methods call Peek and then Skip. NextEBV decodes the flag-prefixed groups that
 * BitStringBuffer.AppendEbv writes. LogBegin and LogEnd record bit spans in a BitStringCursorLog
 * tree shared with subcursors.
 */
using System;
using System.Numerics;

using com.dalviren.java.lang;
using com.dalviren.java.text;

namespace DALVIREN.EPC.Common
{
	internal class BitStringCursor
	{
		private BitString M_bitString;
		private int M_firstIndex;
		private int M_nextIndex;
		private int M_lastIndex;
		private BitStringCursorLog M_log;

		public BitStringCursor(BitString bitString, int msIndex, int lsIndex, BitStringCursorLog log)
		{
			if (msIndex < lsIndex)
			{
				throw new ArgumentException("msIndex is less than lsIndex");
			}
			if (msIndex < 0 || msIndex >= bitString.Length)
			{
				throw new ArgumentException("msIndex out of range");
			}
			if (lsIndex < 0 || lsIndex >= bitString.Length)
			{
				throw new ArgumentException("lsIndex out of range");
			}
			M_bitString = bitString;
			M_firstIndex = msIndex;
			M_nextIndex = M_firstIndex;
			M_lastIndex = lsIndex;
			M_log = log;
		}
		public BitStringCursor(BitString bitString, int msIndex, int lsIndex) : this(bitString, msIndex, lsIndex, new BitStringCursorLog())
		{
		}
		public BitStringCursor(BitString bitString) : this(bitString, bitString.Length - 1, 0)
		{
		}

		public virtual int Position
		{
			get
			{
				return M_firstIndex - M_nextIndex;
			}
			set
			{
				if (value < 0 || value > M_bitString.Length)
				{
					throw new ArgumentException("Position out of range");
				}
				M_nextIndex = M_firstIndex - value;
			}
		}
		/// <summary>
		/// Covers the next bits bits without moving this cursor.
		/// </summary>
		public virtual BitStringCursor Subcursor(int bits)
		{
			EnsureBits(bits);
			return new BitStringCursor(M_bitString, M_nextIndex, M_nextIndex - bits + 1, M_log);
		}
		/// <summary>
		/// Over indices 7 to 0 with nothing read, 8 bits fit and 9 do not.
		/// </summary>
		public virtual bool HasNextBits(int bits)
		{
			return M_nextIndex - bits + 1 >= M_lastIndex;
		}
		private void EnsureBits(int bits)
		{
			if (!HasNextBits(bits))
			{
				throw new IndexOutOfRangeException();
			}
		}
		public virtual void Skip(int bits)
		{
			EnsureBits(bits);
			M_nextIndex -= bits;
		}
		public virtual bool HasNextBoolean()
		{
			return HasNextBits(1);
		}
		public virtual bool PeekBoolean()
		{
			EnsureBits(1);
			return M_bitString.ExtractByte(M_nextIndex, M_nextIndex) == 1;
		}
		public virtual bool NextBoolean()
		{
			bool result = PeekBoolean();
			Skip(1);
			return result;
		}
		public virtual byte PeekByte(int bits)
		{
			EnsureBits(bits);
			return M_bitString.ExtractByte(M_nextIndex, M_nextIndex - bits + 1);
		}
		public virtual byte NextByte(int bits)
		{
			byte result = PeekByte(bits);
			Skip(bits);
			return result;
		}
		public virtual int NextInt(int bits)
		{
			int result = PeekInt(bits);
			Skip(bits);
			return result;
		}
		public virtual int PeekInt(int bits)
		{
			EnsureBits(bits);
			return M_bitString.ExtractInt(M_nextIndex, M_nextIndex - bits + 1);
		}
		public virtual long PeekLong(int bits)
		{
			EnsureBits(bits);
			return M_bitString.ExtractLong(M_nextIndex, M_nextIndex - bits + 1);
		}
		public virtual long NextLong(int bits)
		{
			long result = PeekLong(bits);
			Skip(bits);
			return result;
		}
		public virtual BigInteger NextBigInteger(int bits)
		{
			BigInteger result = PeekBigInteger(bits);
			Skip(bits);
			return result;
		}
		public virtual BigInteger PeekBigInteger(int bits)
		{
			EnsureBits(bits);
			return M_bitString.ExtractSegment(M_nextIndex, M_nextIndex - bits + 1).Bits;
		}
		/// <summary>
		/// Puts M_nextIndex back after decoding, so nothing is consumed.
		/// </summary>
		public virtual int PeekEBV8()
		{
			int start = M_nextIndex;
			int v = NextEBV8();
			M_nextIndex = start;
			return v;
		}
		public virtual int NextEBV8()
		{
			return NextEBV(8);
		}
		public virtual int NextEBV6()
		{
			return NextEBV(6);
		}
		public virtual int NextEBV3()
		{
			return NextEBV(3);
		}
		/// <summary>
		/// Reads blockSize-bit groups whose top bit says another group follows, and appends each
		/// group's low blockSize - 1 bits to the result. flagMask covers bits 30 down to 31 -
		/// integerBits; if any of them is set, the next shift would reach the sign bit, so the
		/// method throws. For example, 1 0000010 0 0101100 decodes to 2 * 128 + 44 = 300.
		/// </summary>
		private int NextEBV(int blockSize)
		{
			int integerBits = blockSize - 1;
			byte xbit = (byte)(1 << integerBits);
			byte mask = (byte)(xbit - 1);
			int flagMask = ((1 << integerBits) - 1) << (31 - integerBits);
			int result = 0;
			byte v;
			do
			{
				v = NextByte(blockSize);
				if ((result & flagMask) != 0)
				{
					throw new System.ArithmeticException("EBV value is too large");
				}
				result = (result << integerBits) + (v & mask);
			} while ((v & xbit) != 0);
			return result;
		}
		public virtual int RemainingBits()
		{
			return M_nextIndex - M_lastIndex + 1;
		}
		public virtual void LogBegin()
		{
			LogBegin(null);
		}
		/// <summary>
		/// Begin is the offset from the whole string's highest index, so the first bit read by a
		/// full-string cursor is 0.
		/// </summary>
		public virtual void LogBegin(string message, params object[] args)
		{
			BitStringCursorLogEntry logEntry = M_log.Push();
			logEntry.Begin = M_bitString.Length - M_nextIndex - 1;
			if (message != null)
			{
				logEntry.BeginText = MessageFormat.format(message, args);
			}
		}
		public virtual void LogEnd()
		{
			LogEnd(null);
		}
		/// <summary>
		/// End is the offset of the last bit consumed. If no bit was consumed since LogBegin, End
		/// is Begin - 1, which the entry prints as omitted. An unmatched call finds no entry and is
		/// ignored.
		/// </summary>
		public virtual void LogEnd(string message, params object[] args)
		{
			BitStringCursorLogEntry logEntry = M_log.Pop();
			if (logEntry != null)
			{
				logEntry.End = M_bitString.Length - M_nextIndex - 2;
				if (message != null)
				{
					logEntry.EndText = MessageFormat.format(message, args);
				}
			}
		}
		public virtual BitStringCursorLog Log
		{
			get
			{
				return M_log;
			}
		}
	}

}
