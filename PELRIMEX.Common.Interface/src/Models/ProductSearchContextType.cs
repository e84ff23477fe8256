/*
 * Combinable search-scope bits, e.g. location plus author gives 3.
 */
using System;

namespace PELRIMEX.Common.Interface.Models
{
	[Flags]
	public enum ProductSearchContextType
	{
		SearchInLocation = 0x01,
		SearchInAuthor = 0x02,
		SearchInLibrary = 0x04
	}
}
