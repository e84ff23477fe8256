/*
 * Base for actions run with untyped arguments; the factory builds a new XCD-loading action on each
 * read.
 */
using PririNor.SGV.Framework.Responses;

namespace PririNor.SGV.Framework.Actions
{
	public abstract class SGVAAction
	{
		public abstract SGVIActionResponse Execute(object[] args);
	}

	public class SGVActionFactory
	{
		public static SGVAAction LoadFromXCD
		{
			get
			{
				return new SGVLoadFromXCDAction();
			}
		}
	}
}
