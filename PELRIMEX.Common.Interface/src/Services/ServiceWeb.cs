using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;
using PELRIMEX.Common.Interface.PELRIMEXAuthorService;
using PELRIMEX.Common.Interface.PELRIMEXCloudService;
using PELRIMEX.Common.Interface.PELRIMEXDownloadLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXLanguageService;
using PELRIMEX.Common.Interface.PELRIMEXLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXMailService;
using PELRIMEX.Common.Interface.PELRIMEXRenderService;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Utils;
using MelnoNia.Client.NetWS;
using PelreNor.Windows.Proxy;
using System.Collections.Generic;
using MelnoNia.Client;
using System.Windows.Forms;

namespace PELRIMEX.Common.Interface.Services
{
	/// <summary>
	/// Manage all web service initializations and calls.
	/// </summary>
	public static class ServiceWeb
	{
        #region Fields

        private static Dictionary<string, LibraryChangeLog> _mapLibraryChangeLog = new Dictionary<string, LibraryChangeLog>();
        private static object _objSessionKeyLock = new object();

        #endregion

        #region Constructors

		// Constructor.
        static ServiceWeb()
		{
            try
            {
                // Initialize the internet connection settings.
                OFCInternetConnectionManager.InitializeInternetConnectionSettings();
            }
            catch (Exception excError)
            {
                ServiceLogger.LogError(excError);
            }
		}

        #endregion

        #region WebServices URL Methods

		/// <summary>
		/// Gets the base WCF web services path for normal wsdl services. This method is still used to call WCF services 
		/// with the old-fashion-sharealike wsdl file.
		/// </summary>
		/// <param name="sServiceFile"></param>
		/// <returns></returns>
		public static string CombineToBaseWebServicesPath(string sServiceFile)
		{
			return ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.vendor.example/") + "ContentCommunity.WCF/" + sServiceFile;
		}

        /// <summary>
        /// Gets the base web services path for the render services.
        /// </summary>
        /// <param name="sServiceFile"></param>
        /// <returns></returns>
        public static string CombineToBaseRenderWebServicesPath(string sServiceFile)
        {
            return ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_RENDER_SERVER_REG_KEY, "http://render.vendor.example/") + sServiceFile;
        }

        /// <summary>
        /// Gets the base PelreNor Webservices path for general application webservices.
        /// </summary>
        /// <param name="sServiceFile"></param>
        /// <returns></returns>
        public static string CombineToBasePelreNorWebservicesPath(string sServiceFile)
        {
            return ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_WEBSERVICES_SERVER_REG_KEY, "http://webservices.vendor.example/") + sServiceFile;
        }

		/// <summary>
		/// Gets the base WCF web services path for new metro wsdl services. This method is still used to call WCF services 
		/// with the new metro wsdl file.
		/// </summary>
		/// <param name="sServiceFile"></param>
		/// <returns></returns>
		public static string CombineToBaseMetroWebServicesPath(string sServiceFile)
		{
			return ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.vendor.example/") + "ContentCommunity.WCF/Metro/" + sServiceFile + "/soap";
		}

		/// <summary>
		/// Gets the base WCF web services for metro handler path. This path is only used for metro web handler calls.
		/// </summary>
		/// <param name="sServiceFile"></param>
		/// <returns></returns>
		public static string CombineToBaseMetroHandlerPath(string sServiceFile)
		{
			return ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.vendor.example/") + "ContentCommunity.WCF/Handlers/" +
					sServiceFile;
		}

		/// <summary>
		/// Gets the metro thumbnail url for the specified library item.
		/// </summary>
		/// <param name="sPartnumber">The part number for which the thumbnail is wanted.</param>
		/// <param name="sAuthorNumber">The author number of the library that contains the requested item.</param>
		/// <param name="sLibraryNumber">The library number that contains the requested item.</param>
		/// <returns></returns>
		public static string GetMetroItemThumbnailUrl(string sPartnumber,
			string sAuthorNumber,
			string sLibraryNumber)
		{
			string sSessionKey = ServiceMain.SessionKey;
			return GetProductItemThumbnailUrl(sSessionKey, sPartnumber,
				sAuthorNumber, sLibraryNumber);
		}

		public static string GetProductItemThumbnailUrl(string sSessionKey, string sPartNumber, string sAuthorNumber,
			string sLibraryNumber)
		{
			return CombineToBaseMetroHandlerPath(String.Format(
				"MetroItem.ashx?serv={0}&sk={1}&nb={2}&author={3}&library={4}",
				FormatURLParam(ServiceMain.WebServiceKey),
				FormatURLParam(sSessionKey),
				sPartNumber,
				sAuthorNumber,
				sLibraryNumber));
		}

		/// <summary>
		/// Gets the metro thumbnail url for the specified product item file name.
		/// </summary>
		/// <param name="sFile">The file name of the product for which the thumbnail is wanted.</param>
		/// <param name="sAuthorNumber">The author number of the library that contains the requested item.</param>
		/// <param name="sLibraryNumber">The library number that contains the requested item.</param>
		/// <returns></returns>
		public static string GetMetroFileThumbnailUrl(string sFile,
			string sAuthorNumber, 
			string sLibraryNumber)
		{
			string sSessionKey = ServiceMain.SessionKey;
			return GetFileItemThumbnailUrl(sSessionKey, sFile, sAuthorNumber, sLibraryNumber);
		}

		public static string GetFileItemThumbnailUrl(string sSessionKey, string sFile, string sAuthorNumber,
			string sLibraryNumber)
		{
			return CombineToBaseMetroHandlerPath(String.Format(
				"MetroItem.ashx?serv={0}&sk={1}&file={2}&author={3}&library={4}",
				FormatURLParam(ServiceMain.WebServiceKey),
				FormatURLParam(sSessionKey),
				sFile,
				sAuthorNumber,
				sLibraryNumber));
		}

		/// <summary>
		/// Gets the metro author logo thumbnail url for the specified author.
		/// </summary>
		/// <param name="sAuthorNumber"></param>
		/// <returns></returns>
		public static string GetAuthorThumbnailUrl(string sAuthorNumber)
		{
			return
				String.Format("{0}{1}/logo_thumb.gif",
				ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.vendor.example/") + "ContentCommunityPublic/", sAuthorNumber);
		}

		/// <summary>
		/// Gets a WCF BasicHttpBinding to use with a WCF binding factory.
		/// </summary>
		/// <returns></returns>
		public static BasicHttpBinding GetBasicBinding()
		{
			return GetBasicBinding("WSHttpBinding_ILibraryService");
		}

        /// <summary>
        /// Gets a WCF WebHttpBinding to use with a WCF webHttp factory.
        /// </summary>
        /// <returns></returns>
        public static WebHttpBinding GetWebBinding()
        {
            return GetWebBinding("web");
        }

        public static WebHttpBinding GetWebBinding(string sBindingName)
        {
            return new WebHttpBinding();
        }

		public static BasicHttpBinding GetBasicBinding(string sBindingName)
		{
			var objBaseConfig = new BasicHttpBinding
			{
				Name = sBindingName,
				CloseTimeout = new TimeSpan(0, 1, 0),
				OpenTimeout = new TimeSpan(0, 1, 0),
				ReceiveTimeout = new TimeSpan(0, 0, 30),
				SendTimeout = new TimeSpan(0, 1, 0),
				BypassProxyOnLocal = false,
				HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
				MaxBufferPoolSize = 524288,
                MaxReceivedMessageSize = 50000000,
				MessageEncoding = WSMessageEncoding.Text,
				TextEncoding = Encoding.UTF8,
				UseDefaultWebProxy = true,
                AllowCookies = false,
				ReaderQuotas =
					{
                        MaxDepth = 32,
                        MaxStringContentLength = 8192,
                        MaxArrayLength = 16384,
                        MaxBytesPerRead = 4096,
                        MaxNameTableCharCount = 16384
					},
				Security =
					{
						Transport =
							{
								ClientCredentialType = HttpClientCredentialType.None,
								ProxyCredentialType = HttpProxyCredentialType.None,
								Realm = ""
							},
						Message =
							{
								ClientCredentialType = BasicHttpMessageCredentialType.Certificate,
								AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default
							}
					}
			};
			return objBaseConfig;
        }

        /// <summary>
        /// Gets the memory stream from the desired Uri.
        /// </summary>
        /// <param name="uriSource">The Uri source.</param>
        /// <returns>Returns a wrapping stream with the desired content, or null if the url cannot be read.</returns>
        public static WrappingStream GetMemoryStreamFromURI(Uri uriSource)
        {
            //Create the memory stream.
            var ms = new WrappingStream(new MemoryStream());

            // Send the request                
            var http = WebRequest.Create(uriSource) as HttpWebRequest;
            http.Timeout = 3000; //3 seconds timeout.
            //Not keep alive the connection.
            http.KeepAlive = false;
            
            WebResponse resp = null;

            try
            {
                resp = http.GetResponse();
            }
            catch (WebException we)
            {
                if(we.Message.IndexOf("404") > 0)
                    return null;

                throw we;
            }

            if (resp == null) return null;
            
            try
            {
                //Download the stream and copy the content to the memorystream.
                using (Stream responseStream = resp.GetResponseStream())
                using (var br = new BinaryReader(responseStream))
                {
                    const int arraySize = 100;
                    var buffer = new byte[arraySize];
                    int len = br.Read(buffer, 0, arraySize);

                    while (len > 0)
                    {
                        ms.Write(buffer, 0, len);
                        len = br.Read(buffer, 0, arraySize);
                    }

                    br.Close();
                    responseStream.Close();
                }
            }
            finally
            {
                resp.Close();
                resp = null;
            }

            //Return the stream
            return ms;
        }

        /// <summary>
        /// Gets the data from the desired Uri.
        /// </summary>
        /// <param name="uriSource">The Uri source.</param>
        /// <returns>Returns a byte array with the desired content, or null if the url cannot be read.</returns>
        public static byte[] GetDataFromURI(Uri uriSource)
        {
            //Create the memory stream.
            var ms = new MemoryStream();

            // Send the request                
            var http = WebRequest.Create(uriSource) as HttpWebRequest;
            http.Timeout = 3000; //3 seconds timeout.
            //Not keep alive the connection.
            http.KeepAlive = false;

            WebResponse resp = null;

            try
            {
                resp = http.GetResponse();
            }
            catch (WebException we)
            {
                if (we.Message.IndexOf("404") > 0)
                    return null;

                throw we;
            }

            if (resp == null) return null;

            try
            {
                //Download the stream and copy the content to the memorystream.
                using (Stream responseStream = resp.GetResponseStream())
                using (var br = new BinaryReader(responseStream))
                {
                    const int arraySize = 100;
                    var buffer = new byte[arraySize];
                    int len = br.Read(buffer, 0, arraySize);

                    while (len > 0)
                    {
                        ms.Write(buffer, 0, len);
                        len = br.Read(buffer, 0, arraySize);
                    }

                    br.Close();
                    responseStream.Close();
                }
            }
            finally
            {
                resp.Close();
                resp = null;
            }

            //Initialize the return array.
            var baFileBuffer = new byte[ms.Length];

            //Get the stream into the array:
            using (ms)
            {
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(baFileBuffer, 0, (int)ms.Length);
            }

            //Return the byte array
            return baFileBuffer;
        }

        #endregion

        #region WCF Methods

        #region Author Services

        /// <summary>
        /// This method returns the author list of the specified CommunityService.
        /// </summary>
        /// <returns>An array of ContentCommunityAuthor instances.</returns>
        public static PELRIMEXLibraryService.ContentCommunityAuthor[] GetAuthors()
        {
            PELRIMEXLibraryService.ContentCommunityAuthor[] arrResult = null;
            var binding = LibraryService;

            try
            {
                arrResult = binding.GetAuthors();
            }
            catch (Exception excExceptionHandling)
            {
                HandleErrorAndReThrow(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return arrResult;
        }

        /// <summary>
        /// This method returns the author list of the specified CommunityService Platform.
        /// </summary>
        /// <returns>An array of ContentCommunityAuthor instances.</returns>
        public static PELRIMEXLibraryService.ContentCommunityAuthor[] GetAuthorsByPlatform()
        {
            PELRIMEXLibraryService.ContentCommunityAuthor[] arrResult = null;
            LibraryServiceClient binding = LibraryService;

            try
            {
                arrResult = binding.GetAuthorsByService(ServiceMain.WebServiceKey);
            }
            catch (Exception excExceptionHandling)
            {
                HandleErrorAndReThrow(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return arrResult;
        }

        #endregion Author Services

        #region Library Services

        /// <summary>
        /// This method returns the new library list for a given CommunityAuthor.
        /// </summary>
        /// <returns>An array of ContentCommunityLibrary instances.</returns>
        public static PELRIMEXLibraryService.ContentCommunityLibrary[] GetLibraries(string sAuthorNumber)
        {
            PELRIMEXLibraryService.ContentCommunityLibrary[] arrResult = null;
            var binding = LibraryService;

            try
            {
                arrResult = binding.GetLibraries(sAuthorNumber);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return arrResult;
		}

        /// <summary>
        /// Searches all libraries using the specified search criteria, enutmeration of graphic files to filter from the search.
        /// </summary>
        /// <param name="sSearchCriteria"></param>
        /// <param name="enumGraphicFilter"></param>
        /// <returns></returns>
        public static SearchResult[] SearchAllLibraries(string sSearchCriteria, SearchGraphicFilter enumGraphicFilter)
        {
            SearchResult[] arrResults = null;
            SearchLibraryServiceClient binding = SearchLibraryService;
            try
            {
                arrResults = binding.SearchAllLibraries(sSearchCriteria, (int)enumGraphicFilter);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return arrResults;
        }

        /// <summary>
        /// Searches all libraries using the specified search criteria, enutmeration of graphic files to filter from the search. This method is called only when a user is logged.
        /// </summary>
        /// <param name="sSearchCriteria"></param>
        /// <param name="enumGraphicFilter"></param>
        /// <returns></returns>
        public static SearchResult[] SearchAllLibrariesWithUser(string sSearchCriteria, SearchGraphicFilter enumGraphicFilter)
        {
            //Check if there is a logged user. If no user is logged in libraries cannot be searched.
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return null;

            SearchResult[] arrResults = null;
            var binding = SearchLibraryService;

            try
            {
                arrResults = binding.SearchAllLibrariesWithUser(ServiceMain.WebServiceKey, key, sSearchCriteria, (int)enumGraphicFilter);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return arrResults;
        }
        
        /// <summary>
        /// This method returns one library specified by its number.
        /// </summary>
        /// <returns>A ContentCommunityLibrary instance.</returns>
        public static PELRIMEXLibraryService.ContentCommunityLibrary GetLibraryByNumber(string sAuthorNumber, string sLibraryNumber)
        {
            PELRIMEXLibraryService.ContentCommunityLibrary objResult = null;
            var binding = LibraryService;

            try
            {
                objResult = binding.GetLibraryByNumber(sAuthorNumber, sLibraryNumber);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return objResult;
        }

        /// <summary>
        /// Gets informations about a library for the specified library number.
        /// </summary>
        /// <param name="sLibraryNumber"></param>
        /// <returns></returns>
        public static ContentCommunityInfo GetLibraryInfo(string sAuthorNumber,
                                                          string sLibraryNumber,
                                                          string cdVersion)
        {
            ContentCommunityInfo objResult = null;
            LibraryServiceClient binding = LibraryService;
            try
            {
                objResult = binding.GetLibraryInfo(sAuthorNumber, sLibraryNumber, cdVersion);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }
            return objResult;
        }

        /// <summary>
        /// This method returns one author specified by its number.
        /// </summary>
        /// <returns>A ContentCommunityAuthor instance.</returns>
        public static PELRIMEXLibraryService.ContentCommunityAuthor GetAuthorByNumber(string sAuthorNumber)
        {
            PELRIMEXLibraryService.ContentCommunityAuthor objResult = null;
            var binding = LibraryService;

            try
            {
                objResult = binding.GetAuthorByNumber(sAuthorNumber);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }


            return objResult;
        }

		#endregion Libraries Services

		#region DownloadLibrary Service

		/// <summary>
		/// Logs the library download start.
		/// </summary>
		/// <returns>True if operation is successful, otherwise false.</returns>
		public static bool LogDownloadLibrary(string sAuthorNumber, string sLibraryNumber)
		{
            //Check if there is a logged user. If no user is logged log cannot be done.
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return false;
           
            DownloadRequestResult objRes = null;
            var binding = DownloadLibraryService;

            try
            {
				objRes = binding.LogDownloadLibrary(ServiceMain.WebServiceKey, key, sAuthorNumber, sLibraryNumber);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
                return false;
            }
            finally
            {
                CloseBinding(binding);
            }
			
            return objRes.Success;
		}

        /// <summary>
        /// Logs a library prices retrieval.
        /// </summary>
        /// <returns>True if operation is successful, otherwise false.</returns>
        public static bool LogDownloadLibraryPrices(string sAuthorNumber, string sLibraryNumber)
        {
            //Check if there is a logged user. If no user is logged log cannot be done.
            string sessionKey = GetSessionKey();
            if (string.IsNullOrEmpty(sessionKey)) return false;

            DownloadRequestResult objRes = null;
            var binding = DownloadLibraryService;

            try
            {
                objRes = binding.LogDownloadLibraryPrices(ServiceMain.WebServiceKey, sessionKey, sAuthorNumber, sLibraryNumber);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
                return false;
            }
            finally
            {
                CloseBinding(binding);
            }

            return objRes.Success;
        }

        /// <summary>
		/// Logs a library item download start.
		/// </summary>
		/// <returns>True if operation is successful, otherwise false.</returns>
        internal static bool LogProductDownload(string sAuthorNumber, string sLibraryNumber,
                                                            string sPartNumber, string sGraphicFilename)
		{
            //Check if there is a logged user. If no user is logged log cannot be done.
			string key = GetSessionKey();
			if (string.IsNullOrEmpty(key)) return false;

            DownloadRequestResult objRes = null;
            var binding = DownloadLibraryService;

            try
            {
				objRes = binding.LogDownloadLibraryProduct(ServiceMain.WebServiceKey, key, sAuthorNumber, sLibraryNumber, sPartNumber, sGraphicFilename);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
                return false;
            }
            finally
            {
                CloseBinding(binding);
            }


            return objRes.Success;
		}

		#endregion DownloadLibrary Service

        /// <summary>
        /// Retrieves the latest library module file version for a specified module type, module major version, minor version and base version.
        /// </summary>
        /// <param name="sAuthorNumber">The module author number.</param>
        /// <param name="sMajorMinorBase">The base version of the module in format "major.minor.base".</param>
        /// <param name="iPlatformID">The platform ID for which the library version is wanted.</param>
        /// <returns>Returns a file name, or null if not found.</returns>
        public static string GetModuleFileVersion(string sAuthorNumber, string sMajorMinorBase, int iPlatformID)
        {
            string sResult = null;
            AuthorServiceClient binding = AuthorService;
            try
            {
                sResult = binding.GetModuleFileVersion(sAuthorNumber, sMajorMinorBase, iPlatformID);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }
            return sResult;
        }

        /// <summary>
        /// Gets the module file name from base module version.
        /// </summary>
        /// <param name="sMajorMinorBase"></param>
        /// <returns></returns>
        public static string GetModuleFileName(string sAuthorNumber, string sMajorMinorBase, int iPlatformID)
        {
            string sResult = null;
            AuthorServiceClient binding = AuthorService;
            try
            {
                sResult = binding.GetModuleFileName(sAuthorNumber, sMajorMinorBase, iPlatformID);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }
            return sResult;
        }

		/// <summary>
		/// Gets one or more libraries based on the libraries numbers.
		/// </summary>
		/// <param name="arrLibrariesNumber"></param>
		/// <returns></returns>
		public static PELRIMEXLibraryService.ContentCommunityLibrary[] GetLibrariesByNumber(string[] arrLibrariesNumber)
		{
			PELRIMEXLibraryService.ContentCommunityLibrary[] arrResult = null;
			var binding = LibraryService;

			try
			{
				arrResult = binding.GetLibrariesByNumber(arrLibrariesNumber);
			}
			catch (Exception excExceptionHandling)
			{
				HandleError(excExceptionHandling);
			}
			finally
			{
				CloseBinding(binding);
			}


			return arrResult;
        }
        
	    #region Render Services

        /// <summary>
        /// Requests a new render from the CloudRenderit registered services. Always returns a refused request result.
        /// </summary>
        /// <param name="objFinishedProduct">The unique finished product representing the rendering configuration done by the user.</param>
        /// <param name="iWidth">The render widht in pixels.</param>
        /// <param name="iHeight">The render height in pixels.</param>
        public static RequestResult RequestRender(ModelFinishedProduct objFinishedProduct, int iWidth, int iHeight)
        {
            var result = new RequestResult() { Number = string.Empty, Status = RenderStatus.Refused, };

            //Return the request result
            return result;
        }

        /// <summary>
        /// Gets a render request status from CloudRenderit registered services.
        /// </summary>
        /// <param name="sRequestNumber">The rendering request number to check.</param>
        public static RequestResult GetRenderRequestStatus(string sRequestNumber)
        {
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return null;

            RequestResult result = null;
            CloudRenderServicesClient binding = CloudRenderServices;

            try
            {
                result = (binding.GetRequestStatus(ServiceMain.WebServiceKey, key, sRequestNumber));
            }
            catch (Exception excError)
            {
                HandleError(excError);
                return null;
            }
            finally
            {
                CloseBinding(binding);
            }


            return result;
        }

	    #region Typical Render Services

        /// <summary>
        /// Requests a new typical render from the CloudRenderit registered services. Always returns a refused request result.
        /// </summary>
        /// <param name="sProjectID">The unique project id to render in typical.</param>
        /// <param name="iWidth">The render widht in pixels.</param>
        /// <param name="iHeight">The render height in pixels.</param>
        public static TypicalRequestResult RequestTypicalRenderFromWarehouse(string sProjectID, int iWidth, int iHeight)
        {
            var result = new TypicalRequestResult()
            {
                Number = string.Empty,
                Status = TypicalRenderStatus.Refused,
            };

            //Return the request result
            return result;
        }

        /// <summary>
        /// Gets a typical render request status from CloudRenderit registered services.
        /// </summary>
        /// <param name="sRequestNumber">The rendering request number to check.</param>
        public static TypicalRequestResult GetTypicalRenderRequestStatus(string sRequestNumber)
        {
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return null;

            TypicalRequestResult result = null;
            TypicalCloudRenderServicesClient binding = TypicalCloudRenderServices;

            try
            {
                result = (binding.GetTypicalRequestStatus(ServiceMain.WebServiceKey, key, sRequestNumber));
            }
            catch (Exception excError)
            {
                HandleError(excError);
                return null;
            }
            finally
            {
                CloseBinding(binding);
            }


            return result;
        }

	    #endregion

        /// <summary>
        /// Gets the number of rendering images available for a given rendering request serie.
        /// </summary>
        /// <param name="sRequestNumber">The request number for which the number of available images is wanted.</param>
        /// <returns>An integer instance. -1 will be return if a problem occured.</returns>
        public static int GetRenderResultCount(string sRequestNumber)
        {
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return -1;

            CloudRenderServicesClient binding = CloudRenderServices;

            try
            {
                return binding.GetRequestResultCount(ServiceMain.WebServiceKey, key, sRequestNumber);
            }
            catch (Exception excError)
            {
                HandleError(excError);
                return -1;
            }
            finally
            {
                CloseBinding(binding);
            }
        }

		#region Textures Services

        /// <summary>
        /// Gets the Url for the required texture.
        /// </summary>
        /// <param name="sAuthorNumber"></param>
        /// <param name="sTextureNumber"></param>
        /// <param name="sServiceKey"></param>
        /// <param name="sSessionKey"></param>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        /// <returns></returns>
        public static string GetTextureUrl(string sAuthorNumber, string sTextureNumber, string sServiceKey, string sSessionKey, int iWidth, int iHeight)
        {
            if (iWidth == 0 && iHeight == 0)
                return CombineToBaseWebServicesPath("Handlers/TextureImage.ashx?" +
                                                    "AuthorNumber=" + sAuthorNumber + "&" +
                                                    "TextureNumber=" + sTextureNumber + "&" +
                                                    "ServiceKey=" + sServiceKey + "&" +
                                                    "SessionKey=" + sSessionKey);
            else
                return CombineToBaseWebServicesPath("Handlers/TextureImage.ashx?" +
                                                    "AuthorNumber=" + sAuthorNumber + "&" +
                                                    "TextureNumber=" + sTextureNumber + "&" +
                                                    "ServiceKey=" + sServiceKey + "&" +
                                                    "SessionKey=" + sSessionKey + "&" +
                                                    "Width=" + iWidth + "&" +
                                                    "Height=" + iHeight);
		}
		#endregion Textures Services

        #region RenderResult Handler

        public static string GetRenderResultUrl(string sRequestNumber, int iImageIndex)
        {
            //Get the login info:
            string key = GetSessionKey();
            if (string.IsNullOrEmpty(key)) return null;

            //Get the full url          
            return CombineToBaseRenderWebServicesPath("Handlers/RenderResult.ashx?" +
                                                      "sServiceKey=" + FormatURLParam(ServiceMain.WebServiceKey) + "&" +
                                                      "sSessionKey=" + FormatURLParam(key) + "&" +
                                                      "sRequestNumber=" + FormatURLParam(sRequestNumber) + "&" +
                                                      "iImageIndex=" + iImageIndex);
        }

        #endregion RenderResult Handler

        /// <summary>
        /// Formats an url to be used as a webservice url parameter.
        /// </summary>
        /// <param name="sUnformattedURL"></param>
        /// <returns></returns>
        private static string FormatURLParam(string sUnformattedURL)
        {
            return System.Web.HttpUtility.UrlEncode(sUnformattedURL);
        }

        #endregion Render Services

        #region PelreNor Mail Services

        public static bool SendMail(string sMailAddresses, string sSubject, string sBodyMessage, bool bIsHtml)
        {
            bool bResult = false;
            SelleVaningSoapClient binding = MailService;
            bResult = binding.SendEmail(sMailAddresses, sSubject, sBodyMessage, bIsHtml);
            binding.Close();

            return bResult;
        }

        #endregion PelreNor Mail Services

		/// <summary>
		/// Gets the library change log information.
		/// </summary>
		/// <param name="sAuthorNumber"></param>
		/// <param name="sLibraryNumber"></param>
		/// <param name="sLibraryVersion"></param>
		/// <returns></returns>
		public static LibraryChangeLog GetLibraryChangeLog(string sAuthorNumber, string sLibraryNumber,
			string sLibraryVersion)
		{
            // Performance improved by:
            // 1) Searching if the desired request has not been already cached and answering cached data.
            var sCacheKey = sAuthorNumber + sLibraryNumber + sLibraryVersion;
            if (_mapLibraryChangeLog.ContainsKey(sCacheKey))
                return _mapLibraryChangeLog[sCacheKey];

            // 2) If not, get the result from the remote server, and cache the result locally.
            LibraryChangeLog objResult = null;
            LibraryServiceClient binding = LibraryService;

            try
            {
                objResult = binding.GetLibraryChangeLog(sAuthorNumber, sLibraryNumber, sLibraryVersion);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }

            // Add the request to the cache list for further re-use
            _mapLibraryChangeLog.Add(sCacheKey, objResult);

            return objResult;
        }

		/// <summary>
		/// Sets the author visibility for the specified Author and PlatformType.
		/// </summary>
		/// <param name="sAuthorNumber"></param>
		/// <param name="objPlatformType"></param>
		/// <param name="bHide"></param>
		public static void SetAuthorVisibilityByPlatform(string sAuthorNumber, PELRIMEXAuthorService.PlatformType objPlatformType, bool bHide)
		{
			AuthorServiceClient binding = AuthorService;

			try
			{
				binding.SetAuthorVisibility(sAuthorNumber, objPlatformType, bHide);
			}
			catch (Exception excExceptionHandling)
			{
				HandleError(excExceptionHandling);
				throw excExceptionHandling;
			}
			finally
			{
				CloseBinding(binding);
            }
		}

		/// <summary>
		/// Sets the library visibility for the specified Author and PlatformType.
		/// </summary>
		/// <param name="sLibraryNumber"></param>
		/// <param name="objPlatformType"></param>
		/// <param name="bHide"></param>
		public static void SetLibraryVisibilityByPlatform(string sLibraryNumber, PELRIMEXLibraryService.PlatformType objPlatformType, bool bHide)
		{
			LibraryServiceClient binding = LibraryService;

			try
			{
				binding.SetLibraryVisibility(sLibraryNumber, objPlatformType, bHide);
			}
			catch (Exception excExceptionHandling)
			{
				HandleError(excExceptionHandling);
				throw excExceptionHandling;
			}
			finally
			{
				CloseBinding(binding);
            }
        }
        
        /// <summary>
        /// Gets the Author visibility settings for the specified author PlatformType.
        /// </summary>
        /// <param name="sAuthorNumber"></param>
        /// <param name="objPlatformType"></param>
        /// <returns></returns>
        public static PELRIMEXAuthorService.ContentPlatformVisibility GetAuthorVisibility(string sAuthorNumber, PELRIMEXAuthorService.PlatformType objPlatformType)
		{
            AuthorServiceClient binding = AuthorService;
			try
			{
			    return binding.GetAuthorVisibility(sAuthorNumber, objPlatformType);
			}
			catch (Exception excExceptionHandling)
			{
				HandleError(excExceptionHandling);
                return null;
			}
			finally
			{
				CloseBinding(binding);
			}
		}

		/// <summary>
		/// Gets the Library visibility settings for the specified library PlatformType.
		/// </summary>
		/// <param name="sLibraryNumber"></param>
		/// <param name="objPlatformType"></param>
		/// <returns></returns>
		public static PELRIMEXLibraryService.ContentPlatformVisibility GetLibraryVisibility(string sLibraryNumber, PELRIMEXLibraryService.PlatformType objPlatformType)
		{
            LibraryServiceClient binding = LibraryService;
			try
			{
			    return binding.GetLibraryVisibility(sLibraryNumber, objPlatformType);
			}
			catch (Exception excExceptionHandling)
			{
				HandleError(excExceptionHandling);
                return null;
			}
			finally
			{
				CloseBinding(binding);
            }
        }
        
        /// <summary>
        /// Changes a library active flag.
        /// </summary>
        /// <param name="sLibraryNumber"></param>
        public static void ChangeLibraryActiveFlag(string sLibraryNumber, bool bIsActive)
        {
            LibraryServiceClient binding = LibraryService;

            try
            {
                binding.ChangeLibraryActiveFlag(sLibraryNumber, bIsActive);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
                throw excExceptionHandling;
            }
            finally
            {
                CloseBinding(binding);
            }
        }

        public static ContentCommunityProductResult[] GetProductInfo(List<ContentCommunityProductInfo> lstItemsToSearchFor)
        {
            //Get the session key:
            string key = GetSessionKey();
            if(string.IsNullOrEmpty(key))
                key = string.Empty;

            //Call the service
            CloudServiceClient binding = CloudService;

            try
            {
                ContentCommunityProductResult[] arrResult = binding.GetProducts(ServiceMain.WebServiceKey, key, lstItemsToSearchFor.ToArray());
                return arrResult;
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
                return null;
            }
            finally
            {
                CloseBinding(binding);
            }
        }

        public static string GetFeatureHTMLMessage(string sFeature, string sWindowsCulture)
        {
            var sWebServiceKey = ServiceMain.WebServiceKey;
            return GetFeatureHTMLMessage(sWebServiceKey, sFeature, sWindowsCulture);
        }

        public static string GetFeatureHTMLMessage(string sProductKey, string sProductCulture, string sProductPlatform, string sFeature, string sWindowsCulture)
        {
            string sServiceKey = ServiceMain.FormatWebServiceKey(sProductKey, sProductCulture, sProductPlatform);
            return GetFeatureHTMLMessage(sServiceKey, sFeature, sWindowsCulture);
        }

        public static string GetFeatureHTMLMessage(string sServiceKey, string sFeature, string sWindowsCulture)
        {
            string sSessionKey = GetSessionKey();

            LanguageServiceClient binding = LanguageService;
            try
            {
                return binding.GetFeatureHTMLMessage(sServiceKey, sSessionKey, sWindowsCulture, sFeature);
            }
            catch (Exception excExceptionHandling)
            {
                HandleErrorAndReThrow(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the number of days left in trial, for on iOS restrictions are done on a per feature basis, if not throw a product must be set.
        /// </summary>
        /// <param name="iUsedDays"></param>
        /// <returns></returns>
        public static int GetTrialDaysForProduct(string sProductKey, string sProductCulture, string sProductPlatform, int iUsedDays, string sRequestedFeature)
        {
            var sServiceKey = ServiceMain.FormatWebServiceKey(sProductKey, sProductCulture, sProductPlatform);
            return GetTrialDaysForProduct(sServiceKey, iUsedDays, sRequestedFeature);
        }
        
        public static int GetTrialDaysForProduct(string sServiceKey, int iUsedDays, string sRequestedFeature)
        {
            string sSessionKey = GetSessionKey();
            if (string.IsNullOrEmpty(sSessionKey)) throw new NETClientController.NETClientLoginIncorrectlyFieldExcetion();

            CloudServiceClient binding = CloudService;
            try
            {
                return binding.GetTrialDaysForProduct(sServiceKey, sSessionKey, iUsedDays, sRequestedFeature);
            }
            catch (Exception excExceptionHandling)
            {
                HandleError(excExceptionHandling);
            }
            finally
            {
                CloseBinding(binding);
            }

            return -1;
        }

        public static FSRParameter[] GetFSRParameters(int iConstructionType)
        {
            var sServiceKey = ServiceMain.WebServiceKey;
            var sSessionKey = GetSessionKey();
            var sWindowsCulture = PInvokeHelper.GetUserDefaultLocaleName();
            var client = CloudService;
            try
            {
                return client.GetFSRParameters(sServiceKey, sSessionKey, sWindowsCulture, iConstructionType);
            }
            catch (Exception excExceptionHandling)
            {
                HandleErrorAndReThrow(excExceptionHandling);
            }
            finally
            {
                CloseBinding(client);
            }

            return null;
        }

        #endregion WCF Methods

        #region Helper Methods

        /// <summary>
        /// Gets the session key of current logged user.
        /// </summary>
        /// <returns></returns>
        private static string GetSessionKey()
        {
            // If invoked in UI Thread, do simple method invokation.
            if (ServiceMain.CheckDispatcherAccess())
            {
                if (NETClientController.Current!=null && NETClientController.Current.SessionInfo!= null)
                    return NETClientController.Current.SessionInfo.Key;
                if (NETInterfaceController.DoLogin(null, ServiceLogger.Logger) == DialogResult.OK)
                    return NETClientController.Current.SessionInfo.Key;
                return null;
            }

            // If invoked in another thread, force it to run in UI Thread and synchronize results.
            lock(_objSessionKeyLock)
            {
                string sResult = string.Empty;
                ServiceMain.Invoke(new VoidDelegate(() => { sResult = GetSessionKey(); }));
                return sResult;
            }
        }

        /// <summary>
        /// Main error handling in order to get logged 
        /// </summary>
        /// <param name="excError"></param>
        private static void HandleError(Exception excError)
        {
            ServiceLogger.LogMessage("*** ERROR trying to call the WCF service. See details below.");
            ServiceLogger.LogError(excError);
		}

        /// <summary>
        /// Main error handling in order to get logged and rethrow the exception at the same time.
        /// </summary>
        /// <param name="excError"></param>
        private static void HandleErrorAndReThrow(Exception excError)
        {
            HandleError(excError);
            throw excError;
        }

        /// <summary>
        /// Closes the client, or aborts it when the call left its channel faulted: Close throws on
        /// a faulted channel, which would replace the error already handled.
        /// </summary>
        private static void CloseBinding(ICommunicationObject objBinding)
        {
            if (objBinding.State == CommunicationState.Faulted)
                objBinding.Abort();
            else
                objBinding.Close();
        }
        
        #endregion Helper Methods

        #region WCF Services

        #region Author Services

        private static AuthorServiceClient AuthorService
        {
            get
            {
                return new AuthorServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("AuthorService.svc")));
            }
        }

        #endregion Author Services

        #region Library Services

        private static LibraryServiceClient LibraryService
        {
            get
            {

                return new LibraryServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("LibraryService.svc")));
            }
        }

        #endregion Library Services

        #region Download Services

        private static DownloadLibraryServiceClient DownloadLibraryService
        {
            get
            {
                return new DownloadLibraryServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("DownloadLibraryService.svc")));
            }
        }

        #endregion Download Services

        #region Search Services

        private static SearchLibraryServiceClient SearchLibraryService
        {
            get
            {
                return new SearchLibraryServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("SearchLibraryService.svc")));
            }
        }

        #endregion Search Services

        #region Render Services

        private static CloudRenderServicesClient CloudRenderServices
        {
            get
            {
                return new CloudRenderServicesClient(GetBasicBinding(), new EndpointAddress(CombineToBaseRenderWebServicesPath("CloudRenderServices.svc")));
            }
        }

        private static TypicalCloudRenderServicesClient TypicalCloudRenderServices
        {
            get
            {
                return new TypicalCloudRenderServicesClient(GetBasicBinding(), new EndpointAddress(CombineToBaseRenderWebServicesPath("TypicalCloudRenderServices.svc")));
            }
        }

        #endregion Render Services

        #region PelreNor Mail Services

        private static SelleVaningSoapClient MailService
        {
            get
            {
                return new SelleVaningSoapClient(GetBasicBinding(), new EndpointAddress(CombineToBasePelreNorWebservicesPath("SelleVaning.asmx")));
            }
        }

        #endregion PelreNor Mail Services

        #region Language Service

        private static LanguageServiceClient LanguageService
        {
            get
            {
                return new LanguageServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("LanguageService.svc")));
            }
        }

        #endregion Language Service

        #region Cloud Service

        private static CloudServiceClient CloudService
        {
            get
            {
                return new CloudServiceClient(GetBasicBinding(), new EndpointAddress(CombineToBaseWebServicesPath("CloudService.svc")));
            }
        }

        #endregion Cloud Service

        #endregion WCF Services
    }
}
