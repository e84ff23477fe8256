namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// How the requests reach the internet.
	/// </summary>
	public enum OFCProxyType
	{
		/// <summary>The proxy configured in the system.</summary>
		System,
		/// <summary>A direct connection.</summary>
		None,
		/// <summary>The proxy address, port and credentials in the settings.</summary>
		Manual
	}
}
