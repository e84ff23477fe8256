/*
 * A socket built straight from XML attributes, holding its extended properties in a manager it
 * creates itself. SetProperty adds values to that manager, and both interface views of
 * ExtendedProperties return the same instance.
 */
using System.Xml;


using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class XmlProductSocket
        : IEDITABLE_SOCKET
    {

        private XmlAttributeCollection _lstXmlAttributes;
        private IGENERIC_EXTENDED_PROPERTIES_MANAGER _objExtendedProperties;

        //=====================================================================================
        /* Constructors */

        public XmlProductSocket(XmlAttributeCollection lstXmlAttributes)
        {
            _lstXmlAttributes = lstXmlAttributes;
            _objExtendedProperties = new GENERIC_EXTENDED_PROPERTIES_MANAGER();
            _objExtendedProperties.Clear();
        }

        /// <summary>
        /// Writes to the current manager, so if a caller has replaced it through the
        /// IEDITABLE_SOCKET setter, the value goes into the replacement, which the ISOCKET view
        /// also returns.
        /// </summary>
        public void SetProperty(string sIdentifier, object objValue)
        {
            _objExtendedProperties.CreateExtendedProperty(sIdentifier, objValue);
        }

        IGENERIC_EXTENDED_PROPERTIES_MANAGER IEDITABLE_SOCKET.ExtendedProperties
        {
            get { return _objExtendedProperties; }
            set { _objExtendedProperties = value; }
        }

        IGENERIC_EXTENDED_PROPERTIES_MANAGER ISOCKET.ExtendedProperties
        {
            get { return _objExtendedProperties; }
        }


    }

}
