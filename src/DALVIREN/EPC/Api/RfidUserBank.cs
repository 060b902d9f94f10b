namespace DALVIREN.EPC.Api {
    using System;
    using com.dalviren.java.lang;
    using com.dalviren.java.util.regex;     
    using DALVIREN.EPC.Common;
    using DALVIREN.EPC.Grammar;

    /// <summary>
    /// Represents the entire contents of a 'user memory' bank (also known as bank 03) of an RFID
    /// tag. The content of a user memory bank may contain one or more data elements, each of
    /// which consists of an application level OID (object identifier) and its associated data. An
    /// RFID tag which does not support user memory will not use this data structure at all.
    /// </summary>
    public class RfidUserBank
    {
        /// <summary>
        /// Would return an instance of this class built from the given data elements; user memory
        /// is not supported in this edition.
        /// </summary>
        /// <param name="elements"> the data elements </param>
        /// <returns> never returns </returns>
        /// <exception cref="System.NotSupportedException"> always </exception>
        public static RfidUserBank FromDataElements(UserDataElement[] elements)
        {
            // Throws for any input, including null or empty arrays, so nothing can build a user
            // bank here.
            throw new System.NotSupportedException("Not available in EPC-only edition");
        }
    }
}
