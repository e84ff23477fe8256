using System;
using System.Xml.Serialization;
using System.Resources;
using System.Net;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.ComponentModel.Design;
using System.Windows.Forms;

using PelreNor.Utilities.Packager;
using PelreNor.Utilities.WebServices;

namespace PelreNor.LiveUpdater.ClientAPI
{
	#region OFCDynamicService
	/// <summary>
	/// This class defines the methods that are provided by the PelreNor 
	/// servers at runtime. OFCDynamicService is derived from the 
	/// <see cref="OFCAProgressClient"/> that provides download progress 
	/// reporting capabilities that can be used by a client application.<p>
	/// This class can be used either directly or either as inherited 
	/// for creating classes for providing application specific runtime 
	/// service providing methods.
	/// </summary>
	[WebServiceBinding (Name="OFCDynamicService", Namespace="http://webservices.pelrenor.com/")]
	public class OFCDynamicService : OFCAProgressClient
	{
		/// <summary>
		/// Represents the delivery information for the service.
		/// </summary>
		protected BRAVAFENLiveUpdaterServiceInfo _objServiceInfo;

		/// <summary>
		/// Indicates whether the default credentials usage has been set 
		/// explicitly.
		/// </summary>
		private bool bUseDefaultCredentialsSetExplicitly;

		/// <summary>
		/// Create an instance of OFCDynamicService using an 
		/// <see cref="BRAVAFENLiveUpdaterServiceInfo"/> for 
		/// LiveUpdating/LocalDelivery without any progress reporting 
		/// capabilities.
		/// </summary>
		/// <param name="objServiceInfo">An 
		/// <see cref="BRAVAFENLiveUpdaterServiceInfo"/> containing delivery 
		/// information for the service.</param>
		/// <seealso cref="BRAVAFENLiveUpdaterServiceInfo"/>
		public OFCDynamicService (BRAVAFENLiveUpdaterServiceInfo objServiceInfo) : base ()
		{
			_objServiceInfo = objServiceInfo;
			// This goes through the Url property below. Its credential switch only fires if the
			// URL already held by the base protocol is local.
			this.Url = objServiceInfo.ServiceUrl;

			// Only a localhost URL on port 1024 or above turns on default credentials
			// automatically.
			if (IsLocalFileSystemWebService (this.Url))
			{
				this.UseDefaultCredentials = true;
				// This line must come after the assignment above. The UseDefaultCredentials setter
				// marks the choice as explicit, so clearing the flag here turns it back into an
				// automatic choice that the Url setter may later undo.
				bUseDefaultCredentialsSetExplicitly = false;
			}
			else
			{
				// For any non-local URL, the flag is set without touching the credentials, so the
				// Url setter never changes them for this instance.
				bUseDefaultCredentialsSetExplicitly = true;
			}
		}

		/// <summary>
		/// Same credential setup as the constructor above. The owner and the two handlers go to
		/// OFCAProgressClient so that downloads can report progress.
		/// </summary>
		public OFCDynamicService(BRAVAFENLiveUpdaterServiceInfo objServiceInfo, 
									OFCIProgressClientOwner objOwner, 
									OFCServiceProgressUpdateEventHandler objUpdateMethod, 
									OFCServiceDownloadFinishedEventHandler objDownloadFinishedMethod) 
						: base(objOwner, objUpdateMethod, objDownloadFinishedMethod)
		{
			_objServiceInfo = objServiceInfo;
			this.Url = objServiceInfo.ServiceUrl;

			if (IsLocalFileSystemWebService (this.Url))
			{
				this.UseDefaultCredentials = true;
				// Same ordering rule as in the first constructor: the flag is cleared only after
				// the setter has raised it.
				bUseDefaultCredentialsSetExplicitly = false;
			}
			else
			{
				bUseDefaultCredentialsSetExplicitly = true;
			}
		}

		/// <summary>
		/// Checks if the URL points to a service hosted on the local machine 
		/// on a port above 1023.
		/// </summary>
		/// <param name="url">The URL to check.</param>
		/// <returns>true - the service is local, false - otherwise</returns>
		private bool IsLocalFileSystemWebService (string url)
		{
			if (url == null || url == String.Empty)
				return false;

			// Throws UriFormatException for a relative or malformed URL. Null and empty strings
			// return false above instead.
			Uri objUri = new Uri (url);

			if (objUri.Port >= 1024 && 
				String.Compare (objUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
				return true;

			return false;
		}

		/// <summary>
		/// Creates the web request for the specified URI without keeping 
		/// the connection alive.
		/// </summary>
		/// <param name="uri">The URI of the request.</param>
		/// <returns>The created web request.</returns>
		protected override WebRequest GetWebRequest (Uri uri)
		{
			// The cast requires an http or https URL. Any other scheme yields a WebRequest of
			// another type and an InvalidCastException.
			HttpWebRequest objRequest = (HttpWebRequest)base.GetWebRequest (uri);
			// Each SOAP call gets its own connection, which is closed after the response instead
			// of being kept for reuse.
			objRequest.KeepAlive = false;
			return objRequest;
		}

		/// <summary>
		/// Gets the web response and records the size of the transfer.
		/// </summary>
		/// <param name="request">The web request.</param>
		/// <param name="result">The asynchronous result.</param>
		/// <returns>The web response.</returns>
		protected override WebResponse GetWebResponse (WebRequest request, IAsyncResult result)
		{
			WebResponse objResponse = base.GetWebResponse (request, result);
			// ContentLength is -1 when the response carries no length, and that -1 is stored as
			// is. The long is cast unchecked, so lengths above 2,147,483,647 bytes do not fit in
			// the int.
			_iTransferSize = (int)objResponse.ContentLength;
			return objResponse;
		}

		/// <summary>
		/// Gets the web response and records the size of the transfer.
		/// </summary>
		/// <param name="request">The web request.</param>
		/// <returns>The web response.</returns>
		protected override WebResponse GetWebResponse (WebRequest request)
		{
			WebResponse objResponse = base.GetWebResponse (request);
			// Synchronous calls come through this overload and asynchronous ones through the
			// overload above, so both must record the size.
			_iTransferSize = (int)objResponse.ContentLength;
			return objResponse;
		}

		internal OFCUserProductUpdateEligibilityResult GetUserProductUpdateEligibility (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			// Unlike the other wrappers, this one also sends the software GUID and version, so its
			// SOAP method takes ten arguments instead of eight.
			return GetUserProductUpdateEligibility (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.SoftwareGUID, 
				objProductInfo.SoftwareVersion, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		internal bool IsUserProductUpdatePackageGenerating (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			return IsUserProductUpdatePackageGenerating (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		/// <summary>
		/// Checks if a product update package is available for the user and 
		/// product.
		/// </summary>
		/// <param name="objProductInfo">The information from the product 
		/// that will be used to identify if an update package is available.
		/// </param>
		internal bool IsUserProductUpdatePackageGenerated (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			return IsUserProductUpdatePackageGenerated (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		/// <summary>
		/// Requests the start of an user product update package generation.
		/// </summary>
		/// <param name="objProductInfo">The information from the product 
		/// that will be used to identify the package.</param>
		/// <returns>Blank, or any request messages if there is
		/// any request message involved</returns>
		internal string StartGeneratingUserProductUpdatePackage (
			BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			// Calls the SOAP method with the 2013 suffix, although this wrapper's name carries
			// none.
			return StartGeneratingUserProductUpdatePackage2013(
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		/// <summary>
		/// Checks if the user has an update available for the product.
		/// </summary>
		/// <param name="objProductInfo">The information from the product 
		/// to be used for checking for updates.</param>
		internal bool IsUserProductUpdateRequired (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			return IsUserProductUpdateRequired (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		/// <summary>
		/// Fetches the user product update package information.
		/// </summary>
		/// <param name="objProductInfo">The information from the product 
		/// that will be used to identify the package.</param>
		/// <returns>An <see cref="OFCPckgHeader"/> containing information
		/// about the package.</returns>
		internal OFCPckgHeader GetUserProductUpdatePackageInfo (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			return GetUserProductUpdatePackageInfo (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}

		/// <summary>
		/// Fetches the user product update package.
		/// </summary>
		/// <param name="objProductInfo">The information from the product 
		/// that will be used to identify the package.</param>
		internal OFCPckg GetUserProductUpdatePackage (BRAVAFENLiveUpdaterProductInfo objProductInfo)
		{
			return GetUserProductUpdatePackage (
				_objServiceInfo.ServiceKey, 
				_objServiceInfo.SessionKey, 
				objProductInfo.UserSerialNumber, 
				objProductInfo.ProductGUID, 
				objProductInfo.LanguageNumber, 
				objProductInfo.PlatformNumber, 
				objProductInfo.LocalVersion, 
				objProductInfo.LocalVersionDate);
		}
    
		/// <summary>
		/// Checks if a product update package is being generated for the 
		/// specified identifiers (user, product, language, platform and 
		/// version.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		/// <returns>true - the package is currently being generated, false -
		/// the package is not being generated</returns>
		[SoapDocumentMethod("http://webservices.pelrenor.com/IsUserProductUpdatePackageGenerating", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsUserProductUpdatePackageGenerating(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			// Invoke finds the client method by this name, so the string must equal the C# method
			// name. With the Wrapped parameter style, the array is matched by position to that
			// method's parameters, so its order must follow the declared parameter list exactly.
			object[] results = this.Invoke("IsUserProductUpdatePackageGenerating", new object[]{
																											sServiceKey, 
																											sSessionKey, 
																											sUserSerialNumber, 
																											sProductGUID, 
																											sLanguageNumber, 
																											sPlatformNumber, 
																											sProductLocalVersion, 
																											dtProductLocalVersion});
			// results[0] is the method's return value; any further entries would hold out
			// parameters.
			return ((bool)(results[0]));
		}

		/// <summary>
		/// Checks if a product update package is available for the specified 
		/// identifiers (user, product, language, platform and version.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		/// <returns>true - the update package is available, false - the 
		///product update package is not available.</returns>
		[SoapDocumentMethod("http://webservices.pelrenor.com/IsUserProductUpdatePackageGenerated", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsUserProductUpdatePackageGenerated(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			object[] results = this.Invoke("IsUserProductUpdatePackageGenerated", new object[]{
																											sServiceKey, 
																											sSessionKey, 
																											sUserSerialNumber, 
																											sProductGUID, 
																											sLanguageNumber, 
																											sPlatformNumber, 
																											sProductLocalVersion, 
																											dtProductLocalVersion});
			return ((bool)(results[0]));
		}

		/// <summary>
		/// Starts the generation of an user product update package.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		/// <returns>Blank, or any request messages if there is any</returns>
		[SoapDocumentMethod("http://webservices.pelrenor.com/StartGeneratingUserProductUpdatePackage2013", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string StartGeneratingUserProductUpdatePackage2013(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			// The string must keep the 2013 suffix to match this method's own name, while the
			// wrapper that calls it has none.
			object[] results = this.Invoke("StartGeneratingUserProductUpdatePackage2013", new object[]{
																										sServiceKey, 
																										sSessionKey, 
																										sUserSerialNumber, 
																										sProductGUID, 
																										sLanguageNumber, 
																										sPlatformNumber, 
																										sProductLocalVersion, 
																										dtProductLocalVersion});
			return ((string)(results[0]));
		}

		/// <summary>
		/// Checks if a product update is required for the user and product 
		/// identified by the specified parameters.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		/// <returns>true - the user has an update available for the product, 
		/// false -the user does not have an update</returns>
		[SoapDocumentMethod("http://webservices.pelrenor.com/IsUserProductUpdateRequired", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsUserProductUpdateRequired(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			object[] results = this.Invoke("IsUserProductUpdateRequired", new object[]{
																										sServiceKey, 
																										sSessionKey, 
																										sUserSerialNumber, 
																										sProductGUID, 
																										sLanguageNumber, 
																										sPlatformNumber, 
																										sProductLocalVersion, 
																										dtProductLocalVersion});
			return ((bool)(results[0]));
		}
    
		/// <summary>
		/// Fetches an user product update package information.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		[SoapFileProgressExtension()]
		[SoapDocumentMethod("http://webservices.pelrenor.com/GetUserProductUpdatePackageInfo", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public OFCPckgHeader GetUserProductUpdatePackageInfo(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			object[] results = this.Invoke("GetUserProductUpdatePackageInfo", new object[]{
																										sServiceKey, 
																										sSessionKey, 
																										sUserSerialNumber, 
																										sProductGUID, 
																										sLanguageNumber, 
																										sPlatformNumber, 
																										sProductLocalVersion, 
																										dtProductLocalVersion});
			return ((OFCPckgHeader)(results[0]));
		}
    
		/// <summary>
		/// Fetches an user product update package.
		/// </summary>
		/// <param name="sServiceKey">The service key for the product.</param>
		/// <param name="sSessionKey">The session key for the product.</param>
		/// <param name="sUserSerialNumber">The serial number of the end user.</param>
		/// <param name="sProductGUID">The product GUID for the product.</param>
		/// <param name="sLanguageNumber">The language number of the product.</param>
		/// <param name="sPlatformNumber">The platform number of the product.</param>
		/// <param name="sProductLocalVersion">The version of the product.
		/// </param>
		/// <param name="dtProductLocalVersion">The version date of the product.
		/// </param>
		[SoapFileProgressExtension()]
		[SoapDocumentMethod("http://webservices.pelrenor.com/GetUserProductUpdatePackage", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public OFCPckg GetUserProductUpdatePackage(System.String sServiceKey, System.String sSessionKey, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) {
			// Only this call and GetUserProductUpdatePackageInfo carry SoapFileProgressExtension;
			// the status checks above do not.
			object[] results = this.Invoke("GetUserProductUpdatePackage", new object[]{
																									sServiceKey, 
																									sSessionKey, 
																									sUserSerialNumber, 
																									sProductGUID, 
																									sLanguageNumber, 
																									sPlatformNumber, 
																									sProductLocalVersion, 
																									dtProductLocalVersion});
			return ((OFCPckg)(results[0]));
		}

		/// <summary>
		/// Checks to see if the customer is eligible for the update based on 
		/// the total volume of updates to date.
		/// </summary>
		[SoapDocumentMethod("http://webservices.pelrenor.com/GetUserProductUpdateEligibility", RequestNamespace="http://webservices.pelrenor.com/", ResponseNamespace="http://webservices.pelrenor.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public OFCUserProductUpdateEligibilityResult GetUserProductUpdateEligibility(System.String sServiceKey, System.String sSessionKey, System.String sSoftwareGUID, System.String sSoftwareVersion, System.String sUserSerialNumber, System.String sProductGUID, System.String sLanguageNumber, System.String sPlatformNumber, System.String sProductLocalVersion, System.DateTime dtProductLocalVersion) 
		{
			OFCUserProductUpdateEligibilityResult result = null;

			try
			{
				object[] results = this.Invoke("GetUserProductUpdateEligibility", new object[]{
																											sServiceKey, 
																											sSessionKey, 
																											sSoftwareGUID, 
																											sSoftwareVersion, 
																											sUserSerialNumber, 
																											sProductGUID, 
																											sLanguageNumber, 
																											sPlatformNumber, 
																											sProductLocalVersion, 
																											dtProductLocalVersion});
				// A null reply element gives a null result, which the catch below does not
				// replace.
				result = (OFCUserProductUpdateEligibilityResult)(results[0]);
			}
			catch
			{
				// Any failure of the call lands here, so this method never throws: a network
				// error, a SOAP fault, an abort, or a reply of another type. The caller then gets
				// a result whose Status is the enum's default value and whose Message is empty.
				result = new OFCUserProductUpdateEligibilityResult();
			}

			return result;
		}

		/// <summary>
		/// Cancels the currently live web services call.
		/// </summary>
		public void CancelService()
		{
			// Abort cancels the pending HTTP request from any thread. The Invoke blocked on the
			// worker thread then fails with a WebException.
			this.Abort();
		}

		/// <summary>
		/// Gets the associated a <see cref="BRAVAFENLiveUpdaterServiceInfo"/>
		/// with this object.
		/// </summary>
		public BRAVAFENLiveUpdaterServiceInfo ServiceInfo
		{
			get
			{
				return _objServiceInfo;
			}
		}

		/// <summary>
		/// Gets or sets the URL of the service.
		/// </summary>
		new public String Url
		{
			get
			{
				return base.Url;
			}
			set
			{
				if (IsLocalFileSystemWebService (base.Url) &&
					!bUseDefaultCredentialsSetExplicitly  &&
					!IsLocalFileSystemWebService (value))
				{
					base.UseDefaultCredentials = false;
				}

				base.Url = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the default credentials 
		/// are available.
		/// </summary>
		new public bool UseDefaultCredentials
		{
			get
			{
				return base.UseDefaultCredentials;
			}
			set
			{
				base.UseDefaultCredentials = value;
				// Any assignment pins the setting, even one that repeats the current value, so
				// later URL changes leave it alone.
				bUseDefaultCredentialsSetExplicitly = true;
			}
		}
	}
	#endregion

	#region OFCUserProductUpdateEligibilityResult
	/// <summary>
	/// This class encapsulates the resains from checking for an user/product 
	/// update eligibility. Contains a message property for displaying messages 
	/// to the user and a Status property that indicates if the product can be 
	/// updated based on information provided.
	/// </summary>
	public class OFCUserProductUpdateEligibilityResult
	{
		private OFCUserProductUpdateEligibility _tpStatus;
		/// <summary>
		/// Starts empty rather than null, so a result built by the catch in
		/// GetUserProductUpdateEligibility still has a non-null Message.
		/// </summary>
		private string _sMessage = String.Empty;

		/// <summary>
		/// Constructor method.
		/// </summary>
		public OFCUserProductUpdateEligibilityResult()
		{
		}

		/// <summary>
		/// Gets or sets the message in the update eligibility. This can 
		/// recommend updating and/or warn about insufficient network 
		/// bandwidth/usage.
		/// </summary>
		public string Message
		{
			get
			{
				return _sMessage;
			}

			set
			{
				_sMessage = value;
			}
		}
		/// <summary>
		/// Gets or sets the status of the eligibility. This status can be used 
		/// indepent from the message property for decision making support.
		/// </summary>
		public OFCUserProductUpdateEligibility Status
		{
			get
			{
				return _tpStatus;
			}

			set
			{
				_tpStatus = value;
			}
		}
	}
	#endregion

	#region OFCUpdateBackgroundWorker
	/// <summary>
	/// This class is an abstract definition of an OFCDynamicService download 
	/// background worker. It handles  some methods used by the derived 
	/// implementations of a download background worker class.
	/// </summary>
	public abstract class OFCUpdateBackgroundWorker : BackgroundWorker, 
		OFCIProgressClientOwner
	{
		/// <summary>
		/// Represents the downloading service of the update background worker.
		/// </summary>
		protected OFCDynamicService	_objService = null;
		
		/// <summary>
		/// Represents the last percentage of completed progress. If updates
		/// from the downloading service are not sufficient this will stop du
		/// plicate updates on the progress bar/label.
		/// </summary>
		protected int _iLastPct;

		/// <summary>
		/// Represents the progress step, in percent, used for reporting 
		/// progress.
		/// </summary>
		protected int _iProgressReportStepPct;

		/// <summary>
		/// Constructor method. This method creates an instance of the 
		/// background worker.
		/// </summary>
		/// <param name="objServiceInfo">An <see cref="BRAVAFENLiveUpdaterServiceInfo"/>
		/// instance containing information about the product to be updated/
		/// installed.</param>
		public OFCUpdateBackgroundWorker (
			BRAVAFENLiveUpdaterServiceInfo objServiceInfo) :
			base()
		{
			// default the progress step report to 1 percen
			_iProgressReportStepPct = 1;

			// create the downloadinf service and respective event handlers
			_objService = new OFCDynamicService (
				objServiceInfo, 
				this, 
				new OFCServiceProgressUpdateEventHandler (UpdateProgress), 
				new OFCServiceDownloadFinishedEventHandler (DownloadFinished));

			// connect the do work method to the back ground worker interface
			DoWork += 
				new DoWorkEventHandler (OFCGetPackageBackgroundWorker_DoWork);
		}

		/// <summary>
		/// Cancels the current download process in the background.
		/// </summary>
		public new void CancelAsync()
		{
			// The cancellation flag is raised before the request is aborted, so when
			// ConnectToService returns, DoWork already sees CancellationPending. base.CancelAsync
			// throws InvalidOperationException unless WorkerSupportsCancellation is true, and then
			// the abort below is never reached. This method hides rather than overrides, so a
			// caller holding the object as a BackgroundWorker only sets the flag and the live
			// request keeps running.
			base.CancelAsync ();
			// The abort runs after the flag is set, so a request that fails as a result is already
			// marked as a cancellation.
			_objService.CancelService ();
		}

		/// <summary>
		/// Connects to a remote service.
		/// </summary>
		/// <param name="objArgs">An argument list defined by the derived classes.
		/// </param>
		/// <see cref="OFCUpdateDownloadBackgroundWorker.ConnectToService"/>
		/// <see cref="OFCUpdateForDisposalDownloadBackgroundWorker.ConnectToService"/>
		protected abstract void ConnectToService (object[] objArgs);

		/// <summary>
		/// Updates the progress of the download for the service.
		/// </summary>
		/// <param name="iBytesRead">The number of bytes read.</param>
		/// <param name="iPctRead">The percentage of completed. Works with the 
		/// last percentage variable to produce correct results.
		/// </param>
		private void UpdateProgress (int iBytesRead, int iPctRead)
		{
			// if the new progress percentage has incremented ...
			if (iPctRead > _iLastPct ) 
			{
				// updated the attribute value
				_iLastPct += _iProgressReportStepPct;

				//... and report the results to the user
				ReportProgress (iPctRead, 
					OFCUpdateDownloadProgressState.InProgress);
			}
		}

		/// <summary>
		/// Reports the completion of the download.
		/// </summary>
		private void DownloadFinished ()
		{
			// set the finishing flag for the last progress step report
			ReportProgress (100, OFCUpdateDownloadProgressState.InProgress);
		}

		/// <summary>
		/// This event handler method methos all the work for the background 
		/// worker.
		/// </summary>
		/// <param name="sender">The sender of the message.</param>
		/// <param name="e">The progress changed event argument.</param>
		private void OFCGetPackageBackgroundWorker_DoWork (
			object sender, 
			DoWorkEventArgs e)
		{
			// cast the arguments for usage inside the worker
			object[] objArgs = (object[])e.Argument;

			// resetting the progress bar value
			_iLastPct = -1;
			// Runs on the worker thread, and progress callbacks raised during the call reach
			// ReportProgress from here. _iLastPct is reset to -1 just before, so a first callback
			// at 0% passes the greater-than test. If this throws, DoWork ends with the exception
			// and e.Cancel is not set; RunWorkerCompleted sees the exception in Error.
			ConnectToService (objArgs);

			// handle cancelling
			if ( CancellationPending ) 
				e.Cancel = true;
		}

		/// <summary>
		/// This function calls a delegate that uses reflection to invoke the 
		/// target method.
		/// </summary>
		/// <param name="objMethod">The delegate of the method to invoke.</param>
		/// <param name="objArgs">The arguments for the delegate.</param>
		/// <returns>Any return value returned by a method (if the method is 
		/// not a void - function).</returns>
		public object Invoke (Delegate objMethod, object[] objArgs)
		{
			// invoke any delegate methog the programmer wants to be invokated
			return objMethod.DynamicInvoke (objArgs);
		}

		/// <summary>
		/// This method calls a delegate thugh reflection by wrapping the 
		/// Invoke method.
		/// </summary>
		/// <param name="objMethod">The delegate of the method to invoke.</param>
		/// <returns>Any return value returned by a method (if the method is 
		/// not a void - function).</returns>
		/// <seealso cref="Invoke(Delegate, object[])"/>
		public object Invoke (Delegate objMethod)
		{
			// A null argument array only suits a delegate with no parameters; otherwise
			// DynamicInvoke throws TargetParameterCountException.
			return Invoke (objMethod, null);
		}

		/// <summary>
		/// Gets or sets the URL of the service.
		/// </summary>
		public string Url
		{
			get
			{
				return _objService.Url;
			}
			set
			{
				// This goes through OFCDynamicService.Url, so the automatic switch-off of default
				// credentials applies here too.
				_objService.Url = value;
			}
		}

		/// <summary>
		/// Gets or sets the progress, in percetage, that should be reported to
		/// the progress bar.
		/// </summary>
		public int ProgressReportStepPct
		{
			get
			{
				return _iProgressReportStepPct;
			}
			set
			{
				// UpdateProgress advances the mark by this step, not to the reported percentage.
				// Example with a step of 5: the mark starts at -1, and a 30% callback reports 30
				// and moves the mark to 4. Each later callback above 4 reports again and moves the
				// mark 5 further. A step of 0 leaves the mark at -1, so every callback from 0% up
				// is reported.
				_iProgressReportStepPct = value;
			}
		}
	}
	#endregion

	#region OFCInstallerBackgroundWorker
	/// <summary>
	/// This is an abstract class that provides methods for an installer class 
	/// used to install the content (product) from the http resource.
	/// </summary>
	public class OFCInstallerBackgroundWorker : BackgroundWorker
	{
		/// <summary>
		/// Represents the association with an <see cref="OFCUpdateRequest"/> 
		/// containing information about the update requests.
		/// </summary>
		protected OFCUpdateRequest _objUpdateRequest;

		/// <summary>
		/// Gets or sets the update request.
		/// </summary>
		public OFCUpdateRequest UpdateRequest
		{
			get
			{
				return _objUpdateRequest;
			}
			set
			{
				_objUpdateRequest = value;
			}
		}

		/// <summary>
		/// Constructor method.
		/// </summary>
		public OFCInstallerBackgroundWorker ()
		{
		}
	}
	#endregion
}
