/*
 * Names the database command that reads a resource value by key and culture.
 */
namespace PelreNor.Basics.Entities
{
	internal class OFCGlobalResourceCommandList
	{
		public static string ResourceValueByKeyAndCulture
		{
			get
			{
				return "OFCSP_GENERAL_RESOURCE_BY_KEY_AND_CULTURE";
			}
		}
	}
}
