/*
 * Default IFinishedProductFactory: each method builds a new FinishedOptionGroupPosition,
 * FinishedOptionGroup, FinishedOption, FinishedSelectedOption or FinishedItem by passing its
 * arguments straight to the matching constructor. There is no caching and no checking, so every
 * call returns a fresh instance.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.FinishedProduct;
namespace PELRIMEX.Core.Factories
{
	public class DefaultFinishedProductFactory : IFinishedProductFactory
	{
		public FinishedOptionGroupPosition CreatePosition (FinishedOptionGroup objGroup)
		{
			return new FinishedOptionGroupPosition (objGroup);
		}
		
		public FinishedOptionGroup CreateGroup (ILIBRARY objLibrary, string sGroupNumber)
		{
			return new FinishedOptionGroup (objLibrary, sGroupNumber);
		}
		
		public FinishedOptionGroup CreateGroup (IOPTION_GROUP objGroup)
		{
			return new FinishedOptionGroup (objGroup);
		}
		
		public FinishedOption CreateOption (ILIBRARY objLibrary, string sOptionNumber)
		{
			return new FinishedOption (objLibrary, sOptionNumber);
		}
		
		public FinishedOption CreateOption (ILIBRARY objLibrary, IOPTION_GROUP objGroup, string sOptionDisplayNumber)
		{
			return new FinishedOption (objLibrary, objGroup, sOptionDisplayNumber);
		}
		
		public FinishedOption CreateOption (IOPTION objOption)
		{
			return new FinishedOption (objOption);
		}
		
		public FinishedSelectedOption CreateSelectedOption (FinishedOption objOptionModel)
		{
			return new FinishedSelectedOption (objOptionModel);
		}
		
		public FinishedItem CreateItem (string sHandle, IPRODUCT objProduct)
		{
			return new FinishedItem (sHandle, objProduct);
		}

		/// <summary>
		/// The overload without sFinishValue calls the two-argument FinishedItem constructor, which
		/// decides the finish value in that case.
		/// </summary>
		public FinishedItem CreateItem (string sHandle, IPRODUCT objProduct, string sFinishValue)
		{
			return new FinishedItem (sHandle, objProduct, sFinishValue);
		}
	}
}
