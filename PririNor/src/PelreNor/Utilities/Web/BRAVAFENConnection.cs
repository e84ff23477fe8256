/*
 * Tests reachability by resolving a host name through DNS. Any lookup failure is rethrown as the
 * exception type declared below, and HasInternetConnection turns that into false.
 */
using System;
using System.Net;

namespace PelreNor.Utilities.Web
{
	public class BRAVAFENConnection
	{
		private BRAVAFENConnection()
		{
		}

		public static bool HasInternetConnection()
		{
			try
			{
				CheckConnection();
				return true;
			}
			catch (BRAVAFENNoConnectionAvalilableException)
			{
				return false;
			}
		}

		/// <exception cref="BRAVAFENNoConnectionAvalilableException">
		/// No connection avaliable
		/// </exception>
		public static void CheckConnection()
		{
			CheckConnection("www.vendor-site.example");
		}

		/// <exception cref="BRAVAFENNoConnectionAvalilableException">
		/// No connection avaliable
		/// </exception>
		public static void CheckConnection(string sUrl)
		{
			try
			{
				// Only name resolution is attempted; no connection to the host is opened, and the
				// resolved address is not used.
				Dns.GetHostByName(sUrl);
			}
			catch (Exception excCause)
			{
				throw new BRAVAFENNoConnectionAvalilableException(excCause.Message);
			}
		}
	}

	public class BRAVAFENNoConnectionAvalilableException : Exception
	{
		internal BRAVAFENNoConnectionAvalilableException(string sMessage) : base(sMessage)
		{
		}
	}
}
