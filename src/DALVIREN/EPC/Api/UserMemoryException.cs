namespace DALVIREN.EPC.Api {

    /// <summary>
    /// Represents a problem caused by attempting to use a 'user memory' bank that is not valid for
    /// the scheme.
    /// </summary>
    public class UserMemoryException : EpcLibException
    {

        /// <summary>
        /// Wraps a library exception as a user memory problem; user memory itself throws
        /// NotSupportedException in this edition.
        /// </summary>
        public UserMemoryException(EpcLibException cause)
                : base(cause)
        {
        }


        /// <summary>
        /// Constructs a new UserMemoryException with the specified detail message (passed to the
        /// <a href="http://msdn.microsoft.com/library/3xhf6648"><code>Exception</code></a> constructor),
        /// a message key and message parameters. The message key is lightly standardized so as to
        /// permit easy identification and translation of error messages.
        /// </summary>
        /// <param name="reason"> the logical description of the problem causing this exception, in English </param>
        /// <param name="messageKey"> the standardized message key </param>
        /// <param name="messageParameters"> the values that are to be inserted into placeholders in the message whose positions are denoted by <code>{0}</code>, <code>{1}</code>, .... </param>
        public UserMemoryException(string reason, string messageKey, params object[] messageParameters)
             : base(reason, messageKey, messageParameters)
        {
        }
    }
}
