namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// Indicates an error in an EPC, an EPC URI, a tag URI or the conversions between them.
	/// The exception carries a string describing the exact reason for the failure.
	/// </summary>
	public class EpcException : EpcLibException
	{

		/// <summary>
		/// Wraps another library exception so it surfaces as an EPC problem.
		/// </summary>
		/// <param name="cause"> the exception that caused this one </param>
		public EpcException(EpcLibException cause) : base(cause)
		{
		}

		/// <summary>
		/// Constructs the exception from a reason, a message key and message parameters.
		/// </summary>
		/// <param name="reason"> the logical description of the problem, in English </param>
		/// <param name="messageKey"> the standardized message key </param>
		/// <param name="messageParameters"> the values that are to be inserted into placeholders in the message whose positions are denoted by <code>{0}</code>, <code>{1}</code>, .... </param>
		public EpcException(string reason, string messageKey, params object[] messageParameters) : base(reason, messageKey, messageParameters)
		{
		}
	}
}
