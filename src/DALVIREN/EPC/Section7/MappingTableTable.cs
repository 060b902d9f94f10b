/*
 * Builds the registry that maps each EPC URI scheme name to the MappingTable describing that
 * scheme, and serves lookups by scheme name through HashMapGetHelperClass.GetValueOrNull.
 * Transcoders reach it through the shared Instance; an unknown name yields no table.
 */
using System.Collections.Generic;
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	internal class MappingTableTable
	{

		/// <summary>
		/// Created by the static initializer, and Add is called only from the constructor, so all
		/// fifteen tables exist before the first lookup.
		/// </summary>
		private static readonly MappingTableTable S_instance = new MappingTableTable();

		public static MappingTableTable Instance
		{
			get
			{
				return S_instance;
			}
		}

		private IDictionary<string, MappingTable> M_uriSchemeTable = new Dictionary<string, MappingTable>();

		private void Add(MappingTable table)
		{
			// Indexer assignment rather than Dictionary.Add: a second table with the same scheme
			// name replaces the first instead of throwing.
			M_uriSchemeTable[table.UriScheme] = table;
		}


		public MappingTableTable()
		{
			// Arguments follow the MappingTable constructor: scheme, pattern, first AI number and
			// name, second AI number and name, extension mode, check digit, third component,
			// separate serial, numeric serial, pre-serial length, serial maximum and character
			// table.
			Add(new MappingTable("sgtin", Grammar.Grammar.SGTIN_URI, "01", "GTIN", "21", "Serial", MappingTable.ExtensionMode.EXTENSION, true, true, true, false, 14, 20, Table46.Instance));
			Add(new MappingTable("sscc", Grammar.Grammar.SSCC_URI, "00", "SSCC", null, null, MappingTable.ExtensionMode.EXTENSION, true, false, false, true, 18, 0, Table46.Instance));
			Add(new MappingTable("sgln", Grammar.Grammar.SGLN_URI, "414", "GLN", "254", "Extension", MappingTable.ExtensionMode.NONE, true, true, true, false, 13, 20, Table46.Instance));
			Add(new MappingTable("grai", Grammar.Grammar.GRAI_URI, "8003", "GRAI with Serial", null, null, MappingTable.ExtensionMode.ZERO_PAD, true, true, false, false, 14, 16, Table46.Instance));
			Add(new MappingTable("giai", Grammar.Grammar.GIAI_URI, "8004", "GIAI", null, null, MappingTable.ExtensionMode.NONE, false, false, false, false, 0, 30, Table46.Instance));
			Add(new MappingTable("gsrn", Grammar.Grammar.GSRN_URI, "8018", "GSRN", null, null, MappingTable.ExtensionMode.NONE, true, false, false, true, 18, 0, Table46.Instance));
			Add(new MappingTable("gsrnp", Grammar.Grammar.GSRNP_URI, "8017", "GSRN-Provider", null, null, MappingTable.ExtensionMode.NONE, true, false, false, true, 18, 0, Table46.Instance));
			Add(new MappingTable("gdti", Grammar.Grammar.GDTI_URI, "253", "GDTI with Serial", null, null, MappingTable.ExtensionMode.NONE, true, true, false, false, 13, 17, Table46.Instance));
			Add(new MappingTable("sgcn", Grammar.Grammar.SGCN_URI, "255", "GCN with Serial", null, null, MappingTable.ExtensionMode.NONE, true, true, false, true, 13, 12, Table46.Instance));
			// cpi is the only entry that uses Table48 for its legal characters.
			Add(new MappingTable("cpi", Grammar.Grammar.CPI_URI, "8010", "CPI", "8011", "Serial", MappingTable.ExtensionMode.NONE, false, true, true, true, 0, 30, Table48.Instance));
			Add(new MappingTable("gsin", Grammar.Grammar.GSIN_URI, "402", "GSIN", null, null, MappingTable.ExtensionMode.NONE, true, false, false, false, 17, 0, Table46.Instance));
			Add(new MappingTable("ginc", Grammar.Grammar.GINC_URI, "401", "GINC", null, null, MappingTable.ExtensionMode.NONE, false, false, false, false, 0, 30, Table46.Instance));
			// itip uses the subclass for its extra reference parts and an 18-character pre-serial
			// length.
			Add(new ITIPMappingTable("itip", Grammar.Grammar.ITIP_URI, "8006", "ITIP", "21", "Serial", MappingTable.ExtensionMode.EXTENSION, true, true, true, false, 18, 20, Table46.Instance));
			Add(new MappingTable("upui", Grammar.Grammar.UPUI_URI, "01", "UPUI", "235", "TPX", MappingTable.ExtensionMode.EXTENSION, true, true, true, false, 14, 28, Table46.Instance));
			Add(new MappingTable("pgln", Grammar.Grammar.PGLN_URI, "417", "PGLN", null, null, MappingTable.ExtensionMode.NONE, true, false, false, false, 13, 0, Table46.Instance));

		} // constructor


		public virtual MappingTable GetMappingTableForUriScheme(string scheme)
		{
			return HashMapGetHelperClass.GetValueOrNull(M_uriSchemeTable, scheme);
		}


	} // class

}
