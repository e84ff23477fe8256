using System.Windows.Forms;
using PelreNor.Utilities.Logger;

namespace PelreNor.Windows.Proxy
{
	/// <summary>
	/// Checks the internet connection and, when it fails, lets the user fix the proxy settings.
	/// </summary>
	public class OFCConnectionUIManager
	{
		private OFCConnectionUIManager()
		{
		}

		/// <summary>
		/// Applies the saved settings and tests them. When the test fails, the connection settings
		/// wizard opens until the test passes or the user cancels; once it passes the retry callback
		/// (if any) is called with arrArgs.
		/// </summary>
		/// <param name="objOwner">Owner of the wizard (may be null)</param>
		/// <param name="sTestAddress">Address to test; null for the one in the settings</param>
		/// <param name="objLogger">Logs the failed tests (may be null)</param>
		/// <returns>OK when the connection works</returns>
		/// <exception cref="OFCInvalidInterneConnectionException">The user cancelled the wizard.</exception>
		public static DialogResult CheckConnectionAndOpenWizard(IWin32Window objOwner, string sTestAddress, OFCILogger objLogger,
			OFCConnectionRetryCallbackEmptyHandler evRetryCallback, params object[] arrArgs)
		{
			OFCInternetConnectionManager.InitializeInternetConnectionSettings();

			try
			{
				OFCInternetConnectionManager.TestConnection(GetTestAddress(sTestAddress), objLogger);
				return DialogResult.OK;
			}
			catch (OFCInvalidInterneConnectionException excError)
			{
				using (OFCConnectionWizardForm frmWizard = new OFCConnectionWizardForm(sTestAddress, objLogger, excError.Message))
				{
					if (frmWizard.ShowDialog(objOwner) != DialogResult.OK)
					{
						throw new OFCInvalidInterneConnectionException(frmWizard.LastError, excError);
					}
				}
			}

			if (evRetryCallback != null)
			{
				evRetryCallback(arrArgs);
			}

			return DialogResult.OK;
		}

		internal static string GetTestAddress(string sTestAddress)
		{
			return (sTestAddress != null) ? sTestAddress : OFCInternetConnectionManager.CurrentSettings.TestAddress;
		}
	}
}
