/*
 * Adds the TableI55 entry for the table's size and a root OID to IDTable. The base constructor has
 * already allocated idSize slots before a size not listed in TableI55 makes this constructor
 * throw. A null root OID is built from the data format number and table ID.
 */
using System;

namespace DALVIREN.EPC.Section17.idtable
{
	using TableI55 = DALVIREN.EPC.Section17.TableI55;

	internal class BaseIDTable : IDTable
	{
		private TableI55.Entry M_idSize;
		private string M_rootOID;
		public BaseIDTable(int dataFormatNumber, int tableID, int idSize, string rootOID) : base(dataFormatNumber, tableID, idSize)
		{
			M_idSize = TableI55.GetEntry(idSize);
			M_rootOID = rootOID;
			if (M_idSize == null)
			{
				throw new ArgumentException("Invalid id size");
			}
			if (M_rootOID == null)
			{
				M_rootOID = "urn:oid:1.0.15961." + dataFormatNumber + "." + tableID;
			}
		}
		public virtual TableI55.Entry IDSize
		{
			get
			{
				return M_idSize;
			}
		}
		public virtual string RootOID
		{
			get
			{
				return M_rootOID;
			}
		}
		/// <summary>
		/// Returns the first non-null entry whose HasOID accepts relativeOID, or null.
		/// </summary>
		public virtual IDTableEntry FindOID(int relativeOID)
		{
			foreach (IDTableEntry tableEntry in Entries)
			{
				if (tableEntry != null && tableEntry.HasOID(relativeOID))
				{
					return tableEntry;
				}
			}
			return null;
		}
	}
}
