using System;
using System.Collections.Generic;

namespace DALVIREN.EPC.Section17.idtable
{
	using Pattern = com.dalviren.java.util.regex.Pattern;
	using Matcher = com.dalviren.java.util.regex.Matcher;

	/// <summary>
	/// The content of an ID table file as read by IDTableCSVParser: the file's
	/// keywords and its tables, each with its keywords and its rows.
	/// </summary>
	internal class IDTableFile
	{
		private const string TABLE_ID_KEYWORD = "K-TableID";
		private const string ID_SIZE_KEYWORD = "K-IDsize";
		private const string ROOT_OID_KEYWORD = "K-RootOID";

		/// <summary>
		/// A table ID such as "F9B0": data format 9, table 0.
		/// </summary>
		private static readonly Pattern TABLE_ID_REGEX = Pattern.compile("F([0-9]+)B([0-9]+)");

		private IDictionary<string, string> M_fileKeywords = new Dictionary<string, string>();
		private IList<Table> M_tables = new List<Table>();

		public virtual IDictionary<string, string> FileKeywords
		{
			get
			{
				return M_fileKeywords;
			}
			set
			{
				M_fileKeywords = value;
			}
		}

		public virtual void AddTable(Table table)
		{
			M_tables.Add(table);
		}

		/// <summary>
		/// Builds a BaseIDTable for each table and sets it as the primary table of
		/// its data format in the registry. A keyword or row that can't be used is
		/// reported to the receiver and left out.
		/// </summary>
		public virtual void Register(DataFormatRegistry registry, IDTableCSVParser.ParserErrorReceiver receiver)
		{
			foreach (Table table in M_tables)
			{
				Matcher matcher = TABLE_ID_REGEX.matcher(table.TableID);
				if (!matcher.matches())
				{
					Error(receiver, "Invalid " + TABLE_ID_KEYWORD + " " + table.TableID);
					continue;
				}
				int dataFormat = Convert.ToInt32(matcher.group(1));
				int tableNumber = Convert.ToInt32(matcher.group(2));
				string idSizeString = HashMapGetHelperClass.GetValueOrNull(table.TableKeywords, ID_SIZE_KEYWORD);
				int idSize;
				if (idSizeString == null || !int.TryParse(idSizeString.Trim(), out idSize) || TableI55.GetEntry(idSize) == null)
				{
					Error(receiver, "Invalid " + ID_SIZE_KEYWORD + " in table " + table.TableID);
					continue;
				}
				string rootOID = HashMapGetHelperClass.GetValueOrNull(table.TableKeywords, ROOT_OID_KEYWORD);
				BaseIDTable idTable = new BaseIDTable(dataFormat, tableNumber, idSize, rootOID == null ? null : rootOID.Trim());
				foreach (Entry entry in table.Entries)
				{
					if (entry.IDValue < 0 || entry.IDValue >= idSize)
					{
						Error(receiver, "ID value " + entry.IDValue + " out of range in table " + table.TableID);
						continue;
					}
					try
					{
						idTable.SetEntry(entry.IDValue, new IDTableEntry(entry.ColumnValues));
					}
					catch (IDTableException e)
					{
						Error(receiver, e.Message + " in table " + table.TableID + ", ID value " + entry.IDValue);
					}
				}
				registry.SetPOIDTable(dataFormat, 0, idTable);
			}
		}

		private void Error(IDTableCSVParser.ParserErrorReceiver receiver, string message)
		{
			if (receiver != null)
			{
				receiver.Error(0, message);
			}
		}

		/// <summary>
		/// One table of the file: its ID, its keywords and its rows.
		/// </summary>
		internal class Table
		{
			private string M_tableID;
			private IDictionary<string, string> M_tableKeywords = new Dictionary<string, string>();
			private IList<Entry> M_entries = new List<Entry>();

			public Table(string tableID)
			{
				M_tableID = tableID;
			}

			public virtual string TableID
			{
				get
				{
					return M_tableID;
				}
			}

			public virtual IDictionary<string, string> TableKeywords
			{
				get
				{
					return M_tableKeywords;
				}
				set
				{
					M_tableKeywords = value;
				}
			}

			public virtual IList<Entry> Entries
			{
				get
				{
					return M_entries;
				}
			}

			public virtual void AddEntry(Entry entry)
			{
				M_entries.Add(entry);
			}
		}

		/// <summary>
		/// One row of a table: its ID value and its column values by column name.
		/// </summary>
		internal class Entry
		{
			private int M_idValue = -1;
			private IDictionary<string, string> M_columnValues = new Dictionary<string, string>();

			/// <summary>
			/// Negative until the parser sets it.
			/// </summary>
			public virtual int IDValue
			{
				get
				{
					return M_idValue;
				}
				set
				{
					M_idValue = value;
				}
			}

			public virtual IDictionary<string, string> ColumnValues
			{
				get
				{
					return M_columnValues;
				}
			}

			public virtual void AddColumnValue(string column, string value)
			{
				M_columnValues[column] = value;
			}
		}
	}
}
