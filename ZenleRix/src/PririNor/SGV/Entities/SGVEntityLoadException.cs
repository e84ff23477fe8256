/*
 * Entity exception for load failures, catchable alone or as the general one.
 */
namespace PririNor.SGV.Entities
{
	public class SGVEntityLoadException: SGVEntityGeneralException 
	{
		public SGVEntityLoadException() : base()
		{
		}
		
		public SGVEntityLoadException(string sMessage) : base(sMessage)
		{
		}
	}
}
