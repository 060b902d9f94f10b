using System;

namespace DALVIREN.EPC.Section17.idtable
{
	/// <summary>
	/// Indicates that an ID table file could not be read or used.
	/// </summary>
	internal class IDTableException : Exception
	{
		public IDTableException(string message) : base(message)
		{
		}
	}
}
