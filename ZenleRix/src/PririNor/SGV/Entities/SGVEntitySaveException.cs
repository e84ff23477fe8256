/*
 * Entity exception for save failures, catchable alone or as the general one.
 */
namespace PririNor.SGV.Entities
{
	public class SGVEntitySaveException: SGVEntityGeneralException 
	{		
		public SGVEntitySaveException() : base()
		{
		}
		
		public SGVEntitySaveException(string sMessage) : base(sMessage)
		{
		}
	}
}
