/*
 * Stands in for a socket whose real object is built only when first needed. The first access to
 * ExtendedProperties, through either interface, passes the stored XML attributes to the
 * GetProductSocketHandler, caches what it returns and swaps _fnGetRealObject to return that cache.
 * After one successful call the handler is not called again; if it throws, the next access calls
 * it again.
 */
using System;


using System.Xml;

using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class XmlHollowProductSocket
        : IEDITABLE_SOCKET
    {
        private XmlAttributeCollection _lstXmlAttributes;
        private IEDITABLE_SOCKET _objRealObject;
        private GetProductSocketHandler _evGetProductSocket;
        /// <summary>
        /// Starts as NotInitializedGet and is replaced after the first successful call; every
        /// member forwards through it.
        /// </summary>
        private Func<IEDITABLE_SOCKET> _fnGetRealObject;

        public XmlHollowProductSocket(XmlAttributeCollection lstXmlAttributes, GetProductSocketHandler evGetProductSocket)
        { 
            _lstXmlAttributes = lstXmlAttributes;
            _objRealObject = null;
            _evGetProductSocket = evGetProductSocket;
            _fnGetRealObject = NotInitializedGet;
        }

        IGENERIC_EXTENDED_PROPERTIES_MANAGER IEDITABLE_SOCKET.ExtendedProperties 
        { 
            get { return _fnGetRealObject().ExtendedProperties; }
            set { _fnGetRealObject().ExtendedProperties = value; }
        }

        IGENERIC_EXTENDED_PROPERTIES_MANAGER ISOCKET.ExtendedProperties
        {
            get { return _fnGetRealObject().ExtendedProperties; }
        }

        private IEDITABLE_SOCKET NotInitializedGet()
        {
            _objRealObject = _evGetProductSocket(_lstXmlAttributes);
            _fnGetRealObject = InitializedGet;
            return _objRealObject;
        }

        private IEDITABLE_SOCKET InitializedGet()
        {
            return _objRealObject;
        }

    }

}
