using System;

namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// The base of every exception that the library throws. It carries the reason for the
	/// failure as its message, and a message key with parameters that identify the message
	/// so that it can be rendered in a locale-dependent manner.
	/// </summary>
	public class EpcLibException : Exception
	{
		private readonly string M_messageKey;
		private readonly object[] M_messageParameters;

		/// <summary>
		/// Wraps another library exception: its message, key and parameters become this
		/// exception's, and it becomes the inner exception.
		/// </summary>
		/// <param name="cause"> the exception that caused this one </param>
		public EpcLibException(EpcLibException cause) : base(cause == null ? null : cause.Message, cause)
		{
			if (cause != null)
			{
				M_messageKey = cause.MessageKey;
				M_messageParameters = cause.MessageParameters;
			}
		}

		/// <summary>
		/// Constructs the exception from a reason alone.
		/// </summary>
		/// <param name="reason"> the logical description of the problem, in English </param>
		public EpcLibException(string reason) : this(reason, null)
		{
		}

		/// <summary>
		/// Constructs the exception from a reason, a message key and message parameters. The
		/// message key is lightly standardized so as to permit easy identification and
		/// translation of error messages.
		/// </summary>
		/// <param name="reason"> the logical description of the problem, in English </param>
		/// <param name="messageKey"> the standardized message key </param>
		/// <param name="messageParameters"> the values that are to be inserted into placeholders in the message whose positions are denoted by <code>{0}</code>, <code>{1}</code>, .... </param>
		public EpcLibException(string reason, string messageKey, params object[] messageParameters) : base(reason)
		{
			M_messageKey = messageKey;
			M_messageParameters = messageParameters ?? new object[0];
		}

		/// <summary>
		/// The key that identifies the message of this exception.
		/// </summary>
		public virtual string MessageKey
		{
			get
			{
				return M_messageKey;
			}
		}

		/// <summary>
		/// The values to be inserted into the placeholders of the message.
		/// </summary>
		public virtual object[] MessageParameters
		{
			get
			{
				return M_messageParameters ?? new object[0];
			}
		}
	}
}
