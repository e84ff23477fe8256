/*
 * Names the two parameters, key and culture, that the resource lookup adds to its command.
 */
namespace PelreNor.Basics.Entities
{
	internal class OFCGlobalResourceParameterList
	{
		private OFCGlobalResourceParameterList() {}

		public static string KeyParam
		{
			get
			{
				return "sCD_KEY";
			}
		}

		public static string CultureParam
		{
			get
			{
				return "sCD_CULTURE";
			}
		}
	}
}
