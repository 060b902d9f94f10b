/*
 * Maps a data format number to eight slots of ID tables, where slot 0 is the slot the OID and
 * listing lookups use. Setting a table creates the slot array on first use. Getting a table
 * returns null for an unknown format, and an alternate index outside 0 to 7 throws.
 */
using System;
using System.Collections.Generic;

namespace DALVIREN.EPC.Section17
{
	using BaseIDTable = DALVIREN.EPC.Section17.idtable.BaseIDTable;

	internal class DataFormatRegistry
	{
		private IDictionary<int?, BaseIDTable[]> M_dataFormatMap = new Dictionary<int?, BaseIDTable[]>();

		public virtual BaseIDTable GetPOIDTable(int dataFormat, int alternateIndex)
		{
			BaseIDTable[] alt = HashMapGetHelperClass.GetValueOrNull(M_dataFormatMap, dataFormat);
			if (alt == null)
			{
				return null;
			}
			else
			{
				return alt[alternateIndex];
			}
		}
		public virtual BaseIDTable GetPOIDTable(int dataFormat)
		{
			return GetPOIDTable(dataFormat, 0);
		}
		public virtual void SetPOIDTable(int dataFormat, int alternateIndex, BaseIDTable idTable)
		{
			BaseIDTable[] alt = HashMapGetHelperClass.GetValueOrNull(M_dataFormatMap, dataFormat);
			if (alt == null)
			{
				alt = new BaseIDTable[8];
				M_dataFormatMap[dataFormat] = alt;
			}
			alt[alternateIndex] = idTable;
		}
		/// <summary>
		/// Returns the first slot-0 table with an equal root OID, in the dictionary's enumeration
		/// order, or null if none matches.
		/// </summary>
		public virtual BaseIDTable GetPOIDTableForRootOID(string rootOID)
		{
			foreach (BaseIDTable[] alt in M_dataFormatMap.Values)
			{
				BaseIDTable idTable = alt[0];
				if (idTable != null && idTable.RootOID.Equals(rootOID))
				{
					return idTable;
				}
			}
			return null;
		}
		public virtual IList<BaseIDTable> BaseIDTables
		{
			get
			{
				IList<BaseIDTable> result = new List<BaseIDTable>();
				foreach (BaseIDTable[] alt in M_dataFormatMap.Values)
				{
					if (alt != null && alt[0] != null)
					{
						result.Add(alt[0]);
					}
				}
				return result;
			}
		}
	}
}
