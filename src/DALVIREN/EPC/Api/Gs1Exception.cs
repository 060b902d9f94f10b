namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// Indicates an error in converting to or from the DALVIREN AI syntax.
	/// The exception carries a string describing the exact reason
	/// for the failure.
	/// </summary>
	public class Gs1Exception : EpcLibException
	{

		/// <summary>
		/// Constructs the exception from a cause that must be an
		/// EpcLibException.
		/// </summary>
		public Gs1Exception(EpcLibException cause) : base(cause)
		{
		}

		/// <summary>
		/// Constructs the exception from a reason and a message key.
		/// </summary>
		/// <param name="reason">
		///          the reason for the failure </param>
		/// <param name="messageKey">
		///          the key for a template message string to be used to
		///          generate a user message in a locale-dependent manner
		/// </param>
		/// <param name="messageParameters">
		///          parameters the parameters of the template message for this
		///          exception </param>
		public Gs1Exception(string reason, string messageKey, params object[] messageParameters) : base(reason, messageKey, messageParameters)
		{
		}
	}
}
