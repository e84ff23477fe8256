/*
 * Static text checks: a blank test that treats null as not blank, and a loose e-mail shape test
 * using two public, changeable minimums.
 */
using System;

namespace PelreNor.Utilities.Text
{
	public class BRAVAFENText
	{
		public static int MIN_EMAIL_USER_LENGTH = 2;
		
		public static int MIN_EMAIL_DOMAIN_LENGTH = 2;
		
		/// <summary>
		/// Default constructor
		/// </summary>
		private BRAVAFENText()
		{
		}

		public static bool IsEmpty(string sValue)
		{
			try
			{
				// Null makes Trim throw, and the catch turns that into false, so only non-null
				// whitespace strings count as empty.
				return (sValue.Trim().Length == 0);
			}
			catch (NullReferenceException)
			{
			}
			return false;
		}
		
		public static bool IsValidEmail(string sValue)
		{
			if (!(BRAVAFENText.IsEmpty(sValue)))
			{
				try
				{
					String[] sSides = sValue.Split('@');
					if (sSides.Length == 2)
					{
						if (sSides[0].Length >= BRAVAFENText.MIN_EMAIL_USER_LENGTH)
						{
							String[] sDomains = sSides[1].Split('.');
							if (sDomains.Length >= BRAVAFENText.MIN_EMAIL_DOMAIN_LENGTH)
							{
								foreach (String sDomain in sDomains)
								{
									if (sDomain.Length == 0)
									{
										return false;
									}
								}
								return true;
							}
						}
					}
				}
				catch (NullReferenceException)
				{
				}
			}
			return false;
		}
	}
}
