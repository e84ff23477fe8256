using System;

namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// The internet cannot be reached with the current connection settings.
	/// </summary>
	public class OFCInvalidInterneConnectionException : Exception
	{
		public OFCInvalidInterneConnectionException(string sMessage, Exception excCause) : base(sMessage, excCause)
		{
		}
	}
}
