using System;
using System.Collections.Generic;

namespace DALVIREN.EPC.Section17.idtable
{
	/// <summary>
	/// One row of an ID table. It stands for one AI, or for a range of AIs such
	/// as 3100-3105, whose relative OIDs are given by its OIDs column and whose
	/// AI number strings by its IDstring column.
	/// </summary>
	internal class IDTableEntry
	{
		private const string ID_VALUE_COLUMN_NAME = "IDvalue";
		private const string OIDS_COLUMN_NAME = "OIDs";
		private const string ID_STRING_COLUMN_NAME = "IDstring";
		private const string FORMAT_STRING_COLUMN_NAME = "FormatString";

		private int M_id = -1;
		private int M_firstOid;
		private int M_lastOid;
		private int M_firstIdNumber;
		private int M_idStringWidth;
		private IDictionary<string, string> M_properties = new Dictionary<string, string>();
		private IDTableEntryComponentFormat M_format;

		/// <summary>
		/// Builds the entry from the column values of its row.
		/// </summary>
		/// <exception cref="IDTableException"> if the OIDs, IDstring or FormatString
		///          column is missing or can't be read </exception>
		public IDTableEntry(IDictionary<string, string> columnValues)
		{
			int[] oids = ParseRange(HashMapGetHelperClass.GetValueOrNull(columnValues, OIDS_COLUMN_NAME), OIDS_COLUMN_NAME);
			string idString = HashMapGetHelperClass.GetValueOrNull(columnValues, ID_STRING_COLUMN_NAME);
			int[] idNumbers = ParseRange(idString, ID_STRING_COLUMN_NAME);
			if (idNumbers[1] - idNumbers[0] != oids[1] - oids[0])
			{
				throw new IDTableException("The OIDs and IDstring ranges differ in size");
			}
			M_firstOid = oids[0];
			M_lastOid = oids[1];
			M_firstIdNumber = idNumbers[0];
			M_idStringWidth = idString.Trim().Split('-')[0].Length;
			string formatString = HashMapGetHelperClass.GetValueOrNull(columnValues, FORMAT_STRING_COLUMN_NAME);
			if (formatString == null)
			{
				throw new IDTableException("Missing " + FORMAT_STRING_COLUMN_NAME);
			}
			M_format = new IDTableEntryComponentFormat(formatString);
			foreach (KeyValuePair<string, string> column in columnValues)
			{
				if (column.Key != ID_VALUE_COLUMN_NAME && column.Key != OIDS_COLUMN_NAME && column.Key != ID_STRING_COLUMN_NAME)
				{
					M_properties[column.Key] = column.Value;
				}
			}
		}

		/// <summary>
		/// Reads "n" or "n-m" into {n, n} or {n, m}.
		/// </summary>
		private static int[] ParseRange(string s, string column)
		{
			if (s == null)
			{
				throw new IDTableException("Missing " + column);
			}
			string[] parts = s.Trim().Split('-');
			int first;
			int last;
			if (parts.Length > 2 || !int.TryParse(parts[0], out first))
			{
				throw new IDTableException("Invalid " + column + " " + s);
			}
			last = first;
			if (parts.Length == 2 && (!int.TryParse(parts[1], out last) || last < first))
			{
				throw new IDTableException("Invalid " + column + " " + s);
			}
			return new int[] { first, last };
		}

		/// <summary>
		/// The ID value of this entry in its table; set by IDTable.SetEntry.
		/// </summary>
		public virtual int Id
		{
			get
			{
				return M_id;
			}
			set
			{
				M_id = value;
			}
		}

		/// <summary>
		/// Tests whether this entry stands for the given relative OID.
		/// </summary>
		public virtual bool HasOID(int relativeOID)
		{
			return relativeOID >= M_firstOid && relativeOID <= M_lastOid;
		}

		/// <summary>
		/// Calls the visitor once for each AI that this entry stands for, in order,
		/// with its relative OID, its AI number string, the entry's other columns
		/// and its format.
		/// </summary>
		public virtual void VisitOids(OidVisitor visitor)
		{
			for (int oid = M_firstOid; oid <= M_lastOid; oid++)
			{
				string idString = (M_firstIdNumber + oid - M_firstOid).ToString().PadLeft(M_idStringWidth, '0');
				visitor.VisitOid(oid, idString, M_properties, M_format);
			}
		}
	}
}
