/*
 * Holds, for each non-tag EPC scheme, an ordered list of per-component length rules and a total
 * body length, both filled once in the constructor of a shared instance. Row i of a list applies
 * to component i when NonTagURIMappingTable validates a URI. An unknown scheme gives a null list,
 * and a total of 0 because the int lookup returns the default.
 */
using System;
using System.Collections.Generic;

using com.dalviren.java.util.regex;
using DALVIREN.EPC.Api;

namespace DALVIREN.EPC.Section12
{
    /**
      * The Table stores the length constraints for both pure identity
      * URI and Company Prefix URI.
      * EPC Schemes ginc,gsin,bic,upui,pgln are implemented with length constraints based on the
      * DALVIREN DSL standards Part 1
      */

    class NonTagURILengthConstraintTable
    {
        static readonly NonTagURILengthConstraintTable s_instance = new NonTagURILengthConstraintTable();

        public static NonTagURILengthConstraintTable getInstance()
        {
            return s_instance;
        }
        /// <summary>
        /// Lists are keyed by scheme name; their row order must match the component order of the
        /// URI.
        /// </summary>
        private Dictionary<string, List<MinMaxLength>> m_pureIdentityUriComponentsLengthTable = new Dictionary<string, List<MinMaxLength>>();
        private Dictionary<string, int> epcSchemesTotalURIBodyLength = new Dictionary<string, int>();

        /**
         * In the below table the EPC-Schemes and max alloted Length are mentioned
         * based on the EPC Standards
         */
        public NonTagURILengthConstraintTable()
        {
            List<MinMaxLength> listGINC = new List<MinMaxLength>();
            // ginc: a company prefix of 6 to 12 characters, then up to 24 more, with a running
            // total of no more than 30.
            listGINC.Add(new MinMaxLength(6, 12, 12, false));
            listGINC.Add(new MinMaxLength(1, 24, 30, false));
            m_pureIdentityUriComponentsLengthTable.Add("ginc", listGINC);
            List<MinMaxLength> listGSIN = new List<MinMaxLength>();
            listGSIN.Add(new MinMaxLength(6, 12, 12, false));
            // The second gsin row is fixed: prefix plus second component must total exactly 16, so
            // a 9-character prefix needs a 7-character second component.
            listGSIN.Add(new MinMaxLength(1, 10, 16, true));
            m_pureIdentityUriComponentsLengthTable.Add("gsin", listGSIN);
            List<MinMaxLength> listBIC = new List<MinMaxLength>();
            listBIC.Add(new MinMaxLength(11, 11, 11, true));
            m_pureIdentityUriComponentsLengthTable.Add("bic", listBIC);
            List<MinMaxLength> listUPUI = new List<MinMaxLength>();
            listUPUI.Add(new MinMaxLength(6, 12, 12, false));
            listUPUI.Add(new MinMaxLength(1, 7, 13, true));
            listUPUI.Add(new MinMaxLength(1, 28, 41, false));
            m_pureIdentityUriComponentsLengthTable.Add("upui", listUPUI);
            List<MinMaxLength> listPGLN = new List<MinMaxLength>();
            listPGLN.Add(new MinMaxLength(6, 12, 12, false));
            // pgln allows an empty second component: a 12-character prefix plus 0 characters meets
            // the fixed total of 12.
            listPGLN.Add(new MinMaxLength(0, 6, 12, true));
            m_pureIdentityUriComponentsLengthTable.Add("pgln", listPGLN);
            // Each total equals the groupConstraint of that scheme's last row.
            epcSchemesTotalURIBodyLength.Add("ginc", 30);
            epcSchemesTotalURIBodyLength.Add("gsin", 16);
            epcSchemesTotalURIBodyLength.Add("bic", 11);
            epcSchemesTotalURIBodyLength.Add("upui", 41);
            epcSchemesTotalURIBodyLength.Add("pgln", 12);
        }
        public List<MinMaxLength> getNonTagURILengthConstraintTable(String scheme)
        {
            return m_pureIdentityUriComponentsLengthTable.GetValueOrNull(scheme);
        }
        public int getEpcSchemesTotalURIBodyLength(String scheme)
        {
            return epcSchemesTotalURIBodyLength.GetValueOrNull(scheme);
        }
    }
}
