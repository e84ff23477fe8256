/*
 * Names the result column that holds the resource value.
 */
namespace PelreNor.Basics.Entities
{
	internal class OFCGlobalResourceFieldList
	{
		private OFCGlobalResourceFieldList() {}
		public static string ResourceValueField
		{
			get
			{
				return "DS_VALUE";
			}
		}
	}
}
