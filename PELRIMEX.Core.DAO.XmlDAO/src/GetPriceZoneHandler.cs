using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from ICurrentProductAndBookManager or AuthorsManager during
	/// parsing.
	/// </summary>
	/// <param name="objLibrary">The library where the price zone resides</param>
	/// <param name="sNumber">The price zone number to load</param>
	/// <returns></returns>
	internal delegate IEDITABLE_PRICE_ZONE GetPriceZoneHandler(ILIBRARY objLibrary, String sNumber);
}
