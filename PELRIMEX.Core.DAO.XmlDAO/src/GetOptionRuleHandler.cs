using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from Current product and book manager during
	/// parsing.
	/// </summary>
	/// <param name="objLibrary">The library</param>
	/// <param name="sGroupNumber">The option rule number to load</param>
	/// <returns></returns>
	public delegate IEDITABLE_OPTION_RULE GetOptionRuleHandler(ILIBRARY objLibrary, String sGroupNumber);
}
