/*
 * Keeps an ID table's data format number, its table ID and a fixed array of idSize entry slots
 * indexed by ID.
 */
namespace DALVIREN.EPC.Section17.idtable
{
	internal abstract class IDTable
	{
		private int M_dataFormatNumber;
		private int M_tableID;
		private IDTableEntry[] M_entries;
		public IDTable(int dataFormatNumber, int tableID, int idSize)
		{
			M_dataFormatNumber = dataFormatNumber;
			M_tableID = tableID;
			M_entries = new IDTableEntry[idSize];
		}
		public virtual int DataFormatNumber
		{
			get
			{
				return M_dataFormatNumber;
			}
		}
		public virtual int TableID
		{
			get
			{
				return M_tableID;
			}
		}
		public virtual IDTableEntry GetEntry(int id)
		{
			return M_entries[id];
		}
		/// <summary>
		/// Stamps the entry with its slot index so its Id matches its position; an index outside 0
		/// to idSize - 1 throws.
		/// </summary>
		public virtual void SetEntry(int i, IDTableEntry tableEntry)
		{
			tableEntry.Id = i;
			M_entries[i] = tableEntry;
		}
		/// <summary>
		/// Returns the internal array, so changes made through it change the table.
		/// </summary>
		public virtual IDTableEntry[] Entries
		{
			get
			{
				return M_entries;
			}
		}
	}
}
