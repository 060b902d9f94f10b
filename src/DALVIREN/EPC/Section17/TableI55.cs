/*
 * Lists the allowed ID table sizes, each with a code and two bit widths. singletonBits is the
 * number of bits needed to index size values, and doubletonBits the number needed for size * size
 * values; for example, 90 needs 7 bits and 8100 needs 13. Entries are found by size, by code, or
 * by reading the code from a cursor.
 */
using com.dalviren.java.lang;

namespace DALVIREN.EPC.Section17
{
	using BitStringCursor = DALVIREN.EPC.Common.BitStringCursor;

	internal class TableI55
	{
		internal class Entry
		{
			internal int M_code;
			internal int M_size;
			internal int M_singletonBits;
			internal int M_doubletonBits;

			public Entry(int code, int size, int singletonBits, int doubletonBits)
			{
				M_code = code;
				M_size = size;
				M_singletonBits = singletonBits;
				M_doubletonBits = doubletonBits;
			}

			public virtual int Code
			{
				get
				{
					return M_code;
				}
			}
			public virtual int Size
			{
				get
				{
					return M_size;
				}
			}
			public virtual int SingletonBits
			{
				get
				{
					return M_singletonBits;
				}
			}
			public virtual int DoubletonBits
			{
				get
				{
					return M_doubletonBits;
				}
			}
		}
		private static readonly Entry[] S_entries = new Entry[] { new Entry(0, 16, 4, 8), new Entry(1, 22, 5, 9), new Entry(2, 32, 5, 10), new Entry(3, 45, 6, 11), new Entry(4, 64, 6, 12), new Entry(5, 90, 7, 13), new Entry(6, 128, 7, 14), new Entry(14, 256, 8, 16), new Entry(60, 512, 9, 18), new Entry(61, 1024, 10, 20), new Entry(62, 2048, 11, 22), new Entry(63, 4096, 12, 24) };

		public static Entry GetEntry(int idSize)
		{
			foreach (Entry entry in S_entries)
			{
				if (entry.Size == idSize)
				{
					return entry;
				}
			}
			return null;
		}
		public static Entry GetEntryByCode(int code)
		{
			foreach (Entry entry in S_entries)
			{
				if (entry.Code == code)
				{
					return entry;
				}
			}
			return null;
		}
		/// <summary>
		/// The codes form a prefix code: three bits from 0 to 6 stand alone, 111 followed by 0 is
		/// code 14 (1110), and 111 followed by 1 and two more bits is 60 to 63 (1111xx). For
		/// example, 111 1 01 gives 61, which is size 1024.
		/// </summary>
		public static Entry GetEntry(BitStringCursor cursor)
		{
			int code = cursor.NextInt(3);
			if (code < 7)
			{
				return GetEntryByCode(code);
			}
			if (!cursor.NextBoolean())
			{
				return GetEntryByCode(14);
			}
			int code2 = cursor.NextInt(2);
			return GetEntryByCode(0x3c | code2);
		}
	}
}
