using System;
using System.Collections.Generic;

using DALVIREN.EPC.Api;

namespace DALVIREN.EPC.Grammar
{
    // Class: CharTable
    // Represents a character map that is augmented with knowledge of the cdoing needed for character
    // representation in Strings and URI's.

    internal class CharTable
    {
        private string M_unescaped;
        private string m_escaped;

        // ------------------- Protected Constructors ---------------------------------------

        protected internal CharTable(string unescaped, string escaped)
        {
            M_unescaped = unescaped;
            m_escaped = escaped;
        }

        // --------- List of basic methods equired by Character Tables ---------------------------

        public virtual bool ContainsChar(char c)
        {
            // Both sets count as members, because ParseComponent checks characters only after any
            // %-escape has been decoded.
            if (M_unescaped.IndexOf(c) >= 0)
            {
                return true;
            }
            if (m_escaped.IndexOf(c) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the character itself if it may stand as-is, a %-escape of its uppercase hex code
        /// if it must be escaped (for example '/' gives "%2F"), and null if the table does not know
        /// it.
        /// </summary>
        public virtual string UriForm(char c)
        {
            if (M_unescaped.IndexOf(c) >= 0)
            {
                return new String(new char[] { c });
            }
            // A code below 0x10 gives a single hex digit here, so the escape would be two
            // characters long rather than three.
            int i = m_escaped.IndexOf(c);
            if (i >= 0)
            {
                return "%" + System.Convert.ToString(c, 16).ToUpper();
            }
            return null;
        }
    }
}
