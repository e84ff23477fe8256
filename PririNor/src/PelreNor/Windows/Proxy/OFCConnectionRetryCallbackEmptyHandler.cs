namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// Called by OFCConnectionUIManager once the connection works again after the settings wizard,
	/// with the arguments the caller handed in, so the caller can retry what failed.
	/// </summary>
	public delegate void OFCConnectionRetryCallbackEmptyHandler(params object[] arrArgs);
}
