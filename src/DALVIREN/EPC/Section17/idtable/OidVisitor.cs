using System.Collections.Generic;
using System.Linq;

namespace DALVIREN.EPC.Section17.idtable
{
    /// <summary>
    /// <para>
    /// An interface for visitors to object identifier trees that represent DALVIREN
    /// global data identifiers and data format information structures. Such
    /// trees can be traversed using <see cref="IDTableEntry.VisitOids"/>.
    /// </para>   
    /// </summary>
    internal interface OidVisitor
    {
        /// <summary>
        /// <p>
        /// Visits a relative object identifier in the object identifier tree.
        /// </p>
        /// </summary>
        /// <param name="relativeOid">
        ///            The relative object identifier associated with the subject
        ///            node. </param>
        /// <param name="idString">
        ///  The string value of the global data identifier associated with the subject
        ///            node. </param>
        /// <param name="properties">
        /// The set of properties associated with the global data identifier
        /// associated with the subject node, as a map from AI string such as "01" or
        /// "gtin" to value string such as "Company Prefix".
        /// </param>
        /// <param name="format">
        ///            The data format info structure associated with the subject
        ///            node. </param>
        void VisitOid(int relativeOid, string idString, IDictionary<string, string> properties, IDTableEntryComponentFormat format);
    }
}
