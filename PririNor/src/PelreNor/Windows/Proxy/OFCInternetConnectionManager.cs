using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using PelreNor.Utilities.Logger;

namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// Loads, applies, saves and tests the user's internet connection (proxy) settings.
	/// </summary>
	public class OFCInternetConnectionManager
	{
		private const string CONST_S_SETTINGS_FILE = "OFCInternetConnectionSettings.xml";
		private const int CONST_I_TEST_TIMEOUT = 15000;

		private static OFCInternetConnectionSettings _objCurrentSettings = new OFCInternetConnectionSettings();

		private OFCInternetConnectionManager()
		{
		}

		public static OFCInternetConnectionSettings CurrentSettings
		{
			get { return _objCurrentSettings; }
		}

		public static string GetSettingsFilePath()
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PelreNor"), CONST_S_SETTINGS_FILE);
		}

		/// <summary>
		/// Reads the saved settings (the defaults when none are saved) and makes them the proxy of
		/// every web request of the process.
		/// </summary>
		public static void InitializeInternetConnectionSettings()
		{
			string sFile = GetSettingsFilePath();
			OFCInternetConnectionSettings objSettings = new OFCInternetConnectionSettings();

			if (File.Exists(sFile))
			{
				using (FileStream objStream = File.OpenRead(sFile))
				{
					objSettings = (OFCInternetConnectionSettings)new XmlSerializer(typeof(OFCInternetConnectionSettings)).Deserialize(objStream);
				}
			}

			ApplySettings(objSettings);
		}

		/// <summary>
		/// Saves the settings and applies them.
		/// </summary>
		public static void SaveInternetConnectionSettings(OFCInternetConnectionSettings objSettings)
		{
			string sFile = GetSettingsFilePath();
			Directory.CreateDirectory(Path.GetDirectoryName(sFile));

			using (FileStream objStream = File.Create(sFile))
			{
				new XmlSerializer(typeof(OFCInternetConnectionSettings)).Serialize(objStream, objSettings);
			}

			ApplySettings(objSettings);
		}

		private static void ApplySettings(OFCInternetConnectionSettings objSettings)
		{
			switch (objSettings.ProxyType)
			{
				case OFCProxyType.None:
					WebRequest.DefaultWebProxy = new WebProxy();
					break;

				case OFCProxyType.Manual:
					WebProxy objProxy = new WebProxy(objSettings.ProxyAddress, objSettings.ProxyPort);
					objProxy.BypassProxyOnLocal = true;
					if (objSettings.UserName.Length > 0)
					{
						objProxy.Credentials = new NetworkCredential(objSettings.UserName, objSettings.Password);
					}
					else
					{
						objProxy.Credentials = CredentialCache.DefaultCredentials;
					}
					WebRequest.DefaultWebProxy = objProxy;
					break;

				default:
					IWebProxy objSystemProxy = WebRequest.GetSystemWebProxy();
					objSystemProxy.Credentials = CredentialCache.DefaultCredentials;
					WebRequest.DefaultWebProxy = objSystemProxy;
					break;
			}

			_objCurrentSettings = objSettings;
		}

		/// <summary>
		/// Requests the test address of the current settings.
		/// </summary>
		/// <exception cref="OFCInvalidInterneConnectionException">The address cannot be reached.</exception>
		public static void TestCurrentSettings(OFCILogger objLogger)
		{
			TestConnection(_objCurrentSettings.TestAddress, objLogger);
		}

		/// <summary>
		/// Any answer of the server, an error status too, means the connection works; no answer, or
		/// the proxy's refusal to authenticate, means it does not.
		/// </summary>
		/// <exception cref="OFCInvalidInterneConnectionException">The address cannot be reached.</exception>
		public static void TestConnection(string sAddress, OFCILogger objLogger)
		{
			try
			{
				HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(sAddress);
				objRequest.Method = "HEAD";
				objRequest.Timeout = CONST_I_TEST_TIMEOUT;

				using (objRequest.GetResponse())
				{
				}
			}
			catch (WebException excError)
			{
				HttpWebResponse objResponse = excError.Response as HttpWebResponse;

				if ((objResponse != null) && (objResponse.StatusCode != HttpStatusCode.ProxyAuthenticationRequired))
				{
					objResponse.Close();
					return;
				}

				throw InvalidConnection(sAddress, excError, objLogger);
			}
			catch (Exception excError)
			{
				throw InvalidConnection(sAddress, excError, objLogger);
			}
		}

		private static OFCInvalidInterneConnectionException InvalidConnection(string sAddress, Exception excCause, OFCILogger objLogger)
		{
			OFCInvalidInterneConnectionException excInvalid =
				new OFCInvalidInterneConnectionException(string.Format("{0} cannot be reached: {1}", sAddress, excCause.Message), excCause);

			if (objLogger != null)
			{
				objLogger.LogError("OFCInternetConnectionManager.TestConnection", excInvalid);
			}

			return excInvalid;
		}
	}
}
