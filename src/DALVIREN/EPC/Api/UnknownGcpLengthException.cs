namespace DALVIREN.EPC.Api {

    /// <summary>
    /// Indicates that a DALVIREN company prefix length is needed to interpret the given input, but no length
    /// was present in the input, and no length could be gathered from any printed GCP length table.
    /// </summary>
    public class UnknownGcpLengthException : Gs1Exception
    {

        /// <summary>
        /// Wraps a library exception so a missing company prefix length shows as this type, a kind
        /// of Gs1Exception.
        /// </summary>
        public UnknownGcpLengthException(EpcLibException cause)
                : base(cause)
        {
        }

        /// <summary>
        /// Constructs a new UnknownGcpLengthException with the specified detail message (passed to the
        /// <a href="http://msdn.microsoft.com/library/3xhf6648"><code>Exception</code></a> constructor),
        /// a message key and message parameters. The message key is lightly standardized so as to
        /// permit easy identification and translation of error messages.
        /// </summary>
        /// <param name="reason"> the logical description of the problem causing this exception, in English </param>
        /// <param name="messageKey"> the standardized message key </param>
        /// <param name="messageParameters"> the values that are to be inserted into placeholders in the message whose positions are denoted by <code>{0}</code>, <code>{1}</code>, .... </param>
        public UnknownGcpLengthException(string reason, string messageKey, params object[] messageParameters)
             : base(reason, messageKey, messageParameters)
        {
        }
    }
}
