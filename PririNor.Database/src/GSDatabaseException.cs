using System;

namespace PririNor.Database
{
	/// <summary>
	/// Summary description for GSDatabaseException.
	/// </summary>
	public class GSDatabaseException : Exception
	{
		/// <summary>
		/// Keeps only the message text; there is no overload that takes an inner exception.
		/// </summary>
		public GSDatabaseException(string Message) : base(Message)
		{
		}
	}
}
