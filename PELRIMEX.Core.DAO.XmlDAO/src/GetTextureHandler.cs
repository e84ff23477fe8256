using System;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from current authors manager during
	/// parsing.
	/// </summary>
	/// <param name="objAuthor">The author</param>
	/// <param name="sNumber">The Texture number</param>
	/// <returns></returns>
	public delegate IEDITABLE_TEXTURE GetTextureHandler(IAUTHOR objAuthor, String sNumber);
}
