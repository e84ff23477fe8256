using System.Web.Services;
using System.Web.Services.Protocols;
using System.Timers;

namespace PelreNor.Utilities.WebServices
{
	public delegate void OFCServiceProgressUpdateEventHandler(int iBytesRead, int iCompletedPct);
	public delegate void OFCServiceDownloadFinishedEventHandler();

	/// <summary>
	/// Base Class that derives from Web Service Proxy to supply the extra methods
	/// needed to display the windows forms progress bar while downloading.
	/// </summary>

	public abstract class OFCAProgressClient : System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		#region members
		/// <summary>
		/// Set by derived proxies before a call; when it is positive, progress steps are one
		/// hundredth of it.
		/// </summary>
		protected int _iTransferSize;
		private OFCIProgressClientOwner _objOwner;
		private OFCServiceProgressUpdateEventHandler _objProgressUpdateMethod;
		private OFCServiceDownloadFinishedEventHandler _objDownloadFinishedMethod;
		#endregion

		#region constructers
		/// <summary>
		/// Initializes a new instance of the <see cref="OFCAProgressClient"/> class.
		/// </summary>

		public OFCAProgressClient()
		{
			// With no owner, the extension copies the response but raises no progress or finished
			// notifications.
			_objOwner = null;
			_objProgressUpdateMethod = null;
			_objDownloadFinishedMethod = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OFCAProgressClient"/> class.
		/// </summary>
		/// <param name="objOwner">
		/// Client that will be invoked for the delegate method.  This class
		/// should implement OFCIProgressClientOwner
		/// </param>
		/// <param name="objUpdateMethod">Called to update the progress while downloading</param>
		/// <param name="objDownloadFinishedMethod">Called when download is completed</param>

		public OFCAProgressClient(
			OFCIProgressClientOwner objOwner, 
			OFCServiceProgressUpdateEventHandler objUpdateMethod,
			OFCServiceDownloadFinishedEventHandler objDownloadFinishedMethod)
		{
			// The owner's Invoke is what calls both delegates, so they run on whatever thread the
			// owner chooses.
			_objOwner = objOwner;
			_objProgressUpdateMethod = objUpdateMethod;
			_objDownloadFinishedMethod = objDownloadFinishedMethod;
		}
		#endregion

		#region properties
		/// <summary>
		/// Interface that can be invoked to update progress.
		/// System.Windows.Form.Control.
		/// </summary>

		public OFCIProgressClientOwner Owner
		{
			get { return _objOwner; }
		}

		/// <summary>
		/// This method is called to update progress.
		/// </summary>

		public OFCServiceProgressUpdateEventHandler ProgressUpdateMethod
		{
			get { return _objProgressUpdateMethod; }
		}

		/// <summary>
		/// This method if called to when download is finished.
		/// </summary>

		public OFCServiceDownloadFinishedEventHandler DownloadFinishedMethod
		{
			get { return _objDownloadFinishedMethod; }
		}

		/// <summary>
		/// The download size of this object.  This should be the uncompressed size of
		/// the downloaded object.
		/// </summary>

		public int TransferSize
		{
			// Zero or less means the size is unknown, and progress is then reported once per 1024
			// bytes.
			get { return _iTransferSize; }
		}
		#endregion
	}
}
