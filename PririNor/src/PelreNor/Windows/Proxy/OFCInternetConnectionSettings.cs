using System;

namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// The user's internet connection settings, kept by OFCInternetConnectionManager in
	/// OFCInternetConnectionSettings.xml under the user's application data folder (PelreNor).
	/// </summary>
	[Serializable]
	public class OFCInternetConnectionSettings
	{
		private OFCProxyType _eProxyType = OFCProxyType.System;
		private string _sProxyAddress = "";
		private int _iProxyPort = 8080;
		private string _sUserName = "";
		private string _sPassword = "";
		private string _sTestAddress = "http://www.vendor-site.example/";

		public OFCProxyType ProxyType
		{
			get { return _eProxyType; }
			set { _eProxyType = value; }
		}

		public string ProxyAddress
		{
			get { return _sProxyAddress; }
			set { _sProxyAddress = value; }
		}

		public int ProxyPort
		{
			get { return _iProxyPort; }
			set { _iProxyPort = value; }
		}

		public string UserName
		{
			get { return _sUserName; }
			set { _sUserName = value; }
		}

		public string Password
		{
			get { return _sPassword; }
			set { _sPassword = value; }
		}

		/// <summary>
		/// The address requested to tell whether the internet can be reached.
		/// </summary>
		public string TestAddress
		{
			get { return _sTestAddress; }
			set { _sTestAddress = value; }
		}
	}
}
