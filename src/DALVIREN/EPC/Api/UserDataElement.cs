namespace DALVIREN.EPC.Api {
    using System;
    using System.Numerics;
    using com.dalviren.java.lang;
    using com.dalviren.java.util.regex;
    using DALVIREN.EPC.Common;
    using DALVIREN.EPC.Grammar;

    /// <summary>
    /// Represents one pair of an OID (object identifier) and its associated data in
    /// the 'user memory' bank of an RFID tag.
    /// </summary>
    public class UserDataElement
    {

        /// <summary>
        /// User memory is not supported in this edition; this constructor always throws.
        /// </summary>
        /// <param name="oid"> an OID of an application </param>
        /// <param name="value"> the data associated with the given OID </param>
        /// <exception cref="System.NotSupportedException"> always </exception>
        public UserDataElement(object oid, string value)
        {
            // Throws before the arguments are used, so no instance of this type can be created.
            throw new System.NotSupportedException("Not available in EPC-only edition");
        }
    }
}
