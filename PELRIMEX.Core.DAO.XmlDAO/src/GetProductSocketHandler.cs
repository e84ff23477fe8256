using System.Linq;
using System.Xml;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// Represents the handler to provide callbaks from Current product and book manager during
	/// parsing to create or retrieve the socket related to the selected product
	/// </summary>
	/// <param name="lstXmlAttributes">The attributes of the socket node</param>
	/// <returns></returns>
	internal delegate IEDITABLE_SOCKET GetProductSocketHandler(XmlAttributeCollection lstXmlAttributes);
}
