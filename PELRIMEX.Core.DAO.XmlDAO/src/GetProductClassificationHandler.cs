using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from current authors manager during
	/// parsing.
	/// </summary>
	/// <param name="sClassNumber">The product classificcation number</param>
	/// <param name="objLibrary">The library where the classification is located</param>
	/// <returns></returns>
	internal delegate IEDITABLE_PRODUCT_CLASSIFICATION GetProductClassificationHandler(String sClassNumber, ILIBRARY objLibrary);
}
