using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbacks from Current product and book manager during
	/// parsing.
	/// </summary>
	/// <param name="objLibrary">Current active library</param>
	/// <param name="sOptionNumber">The option number</param>
	/// <returns></returns>
	internal delegate IEDITABLE_OPTION GetOptionHandler(ILIBRARY objLibrary, String sOptionNumber);
}
