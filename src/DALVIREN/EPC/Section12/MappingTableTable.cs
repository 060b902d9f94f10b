/*
 * Builds a shared registry of EPC schemes and answers lookups either by pure identity scheme name
 * or by tag URI scheme name. The constructor creates each scheme's MappingTable, and Add files it
 * under its pure identity scheme and under each of its tag schemes, so both dictionaries point at
 * the same table objects. Schemes built as NonTagURIMappingTable carry no tag schemes, so they can
 * only be found by pure identity scheme.
 */
using System.Collections.Generic;

using DALVIREN.EPC.Grammar;

using com.dalviren.java.util;

namespace DALVIREN.EPC.Section12
{
    class MappingTableTable
    {
        /// <summary>
        /// Built once when the type is first used; the constructor is public, so further
        /// independent registries can still be created.
        /// </summary>
        private static readonly MappingTableTable S_instance = new MappingTableTable();

        public static MappingTableTable Instance
        {
            get
            {
                return MappingTableTable.S_instance;
            }
        }

        /// <summary>
        /// Keyed by pure identity scheme such as "sgtin"; adding a repeated name overwrites the
        /// earlier entry.
        /// </summary>
        private IDictionary<string, MappingTable> M_pureIdentityUriSchemeTable = new Dictionary<string, MappingTable>();

        /// <summary>
        /// Keyed by tag scheme such as "sgtin-96" or "sgtin-198"; several keys may point to one
        /// table.
        /// </summary>
        private IDictionary<string, MappingTable> M_tagUriSchemeTable = new Dictionary<string, MappingTable>();

        public MappingTableTable()
        {
            // Each int array holds one exemplar formula per component. A positive entry is the
            // length of the zero string put in place of a star. A negative entry -n gives n minus
            // the previous component's length, with "0" used below zero. For sgtin {7, -13, 1}, a
            // star after a 7-digit company prefix becomes 6 zeros.
            Add(new MappingTable("gid", new string[] { "gid-96" }, Grammar.Grammar.GID_URI, Grammar.Grammar.GIDTagURI, new int[] { 1, 1, 1 }, false /*no filter*/));
            Add(new MappingTable("sgtin", new string[] { "sgtin-96", "sgtin-198" }, Grammar.Grammar.SGTIN_URI, Grammar.Grammar.SGTINTagURI, new int[] { 7, -13, 1 }, true));
            Add(new MappingTable("sscc", new string[] { "sscc-96" }, Grammar.Grammar.SSCC_URI, Grammar.Grammar.SSCCTagURI, new int[] { 7, -17 }, true));
            Add(new MappingTable("sgln", new string[] { "sgln-96", "sgln-195" }, Grammar.Grammar.SGLN_URI, Grammar.Grammar.SGLNTagURI, new int[] { 7, -12, 1 }, true));
            Add(new MappingTable("grai", new string[] { "grai-96", "grai-170" }, Grammar.Grammar.GRAI_URI, Grammar.Grammar.GRAITagURI, new int[] { 7, -12, 1 }, true));
            Add(new MappingTable("giai", new string[] { "giai-96", "giai-202" }, Grammar.Grammar.GIAI_URI, Grammar.Grammar.GIAITagURI, new int[] { 7, 1 }, true));
            Add(new MappingTable("gsrn", new string[] { "gsrn-96" }, Grammar.Grammar.GSRN_URI, Grammar.Grammar.GSRNTagURI, new int[] { 7, -17 }, true));
            Add(new MappingTable("gsrnp", new string[] { "gsrnp-96" }, Grammar.Grammar.GSRNP_URI, Grammar.Grammar.GSRNPTagURI, new int[] { 7, -17 }, true));
            Add(new MappingTable("gdti", new string[] { "gdti-96", "gdti-113", "gdti-174" }, Grammar.Grammar.GDTI_URI, Grammar.Grammar.GDTITagURI, new int[] { 7, -12, 1 }, true));
            Add(new MappingTable("sgcn", new string[] { "sgcn-96" }, Grammar.Grammar.SGCN_URI, Grammar.Grammar.SGCNTagURI, new int[] { 7, -12, 1 }, true));
            // The trailing argument is the filter limit: usdod accepts filters 0 to 15 and adi 0
            // to 63, while tables without it default to 8.
            Add(new MappingTable("usdod", new string[] { "usdod-96" }, Grammar.Grammar.USDOD_URI, Grammar.Grammar.USDODTagURI, new int[] { 5, 1 }, true, 16));
            Add(new MappingTable("adi", new string[] { "adi-var" }, Grammar.Grammar.ADI_URI, Grammar.Grammar.ADITagURI, new int[] { 5, 1, 1 }, true, 64));
            Add(new MappingTable("cpi", new string[] { "cpi-96", "cpi-var" }, Grammar.Grammar.CPI_URI, Grammar.Grammar.CPITagURI, new int[] { 7, 1, 1 }, true, 8));
            // No tag schemes and no filter; these URIs are validated against the length rules in
            // NonTagURILengthConstraintTable.
            Add(new NonTagURIMappingTable("ginc", Grammar.Grammar.GINC_URI, new int[] { 7, -30 }));
            Add(new NonTagURIMappingTable("gsin", Grammar.Grammar.GSIN_URI, new int[] { 7, -16 }));
            Add(new NonTagURIMappingTable("bic", Grammar.Grammar.BIC_URI, new int[] { 11 }));
            Add(new MappingTable("itip", new string[] { "itip-110", "itip-212" }, Grammar.Grammar.ITIP_URI, Grammar.Grammar.ITIPTagURI, new int[] { 7, -13, 2, -4, 1 }, true, 8));
            Add(new NonTagURIMappingTable("upui", Grammar.Grammar.UPUI_URI, new int[] { 7, -13, 1 }));
            Add(new NonTagURIMappingTable("pgln", Grammar.Grammar.PGLN_URI, new int[] { 7, -12 }));
        }

        /// <summary> Adds a mapping table to this mapping table table.</summary>
        private void Add(MappingTable table)
        {
            M_pureIdentityUriSchemeTable[table.PureIdentityUriScheme] = table;
            foreach (string sch in table.TagUriSchemes)
            {
                M_tagUriSchemeTable[sch] = table;
            }
        }

        /// <summary> Given an EPC URI scheme, returns the appropriate <see cref="MappingTable"/>,
        /// or null if there is no such scheme.
        /// </summary>
        public virtual MappingTable GetMappingTableForPureIdentityUriScheme(string scheme)
        {
            // A missing scheme gives null through GetValueOrNull; a null scheme makes Dictionary
            // throw ArgumentNullException.
            return M_pureIdentityUriSchemeTable.GetValueOrNull(scheme);
        }

        /// <summary> Given an EPC tag URI scheme, returns the appropriate <see cref="MappingTable"/>,
        /// or null if there is no such scheme.
        /// </summary>
        public virtual MappingTable GetMappingTableForTagUriScheme(string scheme)
        {
            return M_tagUriSchemeTable.GetValueOrNull(scheme);
        }
    }
}
