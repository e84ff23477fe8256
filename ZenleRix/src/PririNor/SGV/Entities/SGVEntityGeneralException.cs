/*
 * Base exception for entity errors, caught together with its load and save subclasses.
 */
using System;

namespace PririNor.SGV.Entities
{
	public class SGVEntityGeneralException: Exception
	{
		public SGVEntityGeneralException() : base()
		{
		}
		
		public SGVEntityGeneralException(string sMessage) : base(sMessage)
		{
		}
	}
}
