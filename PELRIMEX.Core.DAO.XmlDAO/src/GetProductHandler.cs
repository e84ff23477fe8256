using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from Current product and book manager during
	/// parsing.
	/// </summary>
	/// <param name="sPartNumber">The product number to load</param>
	/// <param name="objLibrary">The library</param>
	/// <returns></returns>
	internal delegate IEDITABLE_PRODUCT GetProductHandler(String sPartNumber, ILIBRARY objLibrary);
}
