/*
 * Looks up the localized texts for a user's welcome e-mail. Each public getter picks a resource
 * key and the culture of the user's country, then reads the value from OFCGeneralResourceManager.
 * Every call dereferences objUser.Country, so the user must have a country set, or the call
 * throws.
 */
using PelreNor.Basics.Entities;
using MelnoNia.Core.Entities;

namespace MelnoNia.Core.DAO
{
   internal class NETResourceManager
   {
		public static string GetWelcomeEmailFile(OFC_USER objUser)
		{
			// The culture comes from the user's country, not the current thread, so a user whose
			// country has culture "fr-FR" gets the French file name.
			return GetNetResourceValue(NETResourceKeys.WelcomeEmailFile, objUser.Country.CultureName);
		}
		public static string GetWelcomeEmailSubject(OFC_USER objUser)
		{
			return GetNetResourceValue(NETResourceKeys.WelcomeEmailSubject, objUser.Country.CultureName);
		}
		public static string GetWelcomeEmailFromName(OFC_USER objUser)
		{
			return GetNetResourceValue(NETResourceKeys.WelcomeEmailFromName, objUser.Country.CultureName);
		}
		/// <summary>
		/// This key resolves to DefaultFromEmail, so it reads the same resource as the default
		/// sender address.
		/// </summary>
		public static string GetWelcomeEmailFromEmail(OFC_USER objUser)
		{
			return GetNetResourceValue(NETResourceKeys.WelcomeEmailFromEmail, objUser.Country.CultureName);
		}

      /// <summary>
      /// Single funnel to the general resource manager, so every lookup passes the key first and
      /// the culture second.
      /// </summary>
      private static string GetNetResourceValue(string sKey, string sCulture)
      {
         return OFCGeneralResourceManager.GetResourceValue(sKey, sCulture);
      }

      /// <summary>
      /// Private key names, visible only inside NETResourceManager; sender name and address reuse
      /// the default keys rather than having welcome-specific ones.
      /// </summary>
      private class NETResourceKeys
      {
			public static string WelcomeEmailFile
			{
				get { return "MelnoNia_WELCOME_EMAIL_FILE"; }
			}
			public static string WelcomeEmailSubject
			{
				get { return "MelnoNia_WELCOME_EMAIL_SUBJECT"; }
			}
			public static string WelcomeEmailFromName
			{
				get { return DefaultFromName; }
			}
			public static string WelcomeEmailFromEmail
			{
				get { return DefaultFromEmail; }
			}
			public static string DefaultFromName
			{
				get { return "MelnoNia_DEFAULT_FROM_NAME"; }
			}
			public static string DefaultFromEmail
			{
				get { return "MelnoNia_DEFAULT_FROM_EMAIL"; }
			}
		}
   }
}
