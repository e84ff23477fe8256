/*
 * Holds the XML manager shared by the entities and derives its namespace and main node names from
 * this class's own namespace.
 */
using System;
using PelreNor.Basics.Entities;

namespace MelnoNia.Core.XmlEntities {
    internal class XmlManager : OFCXMLManager {

        private static readonly string CONST_S_XML_NAMESPACE = typeof( XmlManager ).Namespace;
        /// <summary>
        /// Drops the last namespace segment: MelnoNia.Core.XmlEntities becomes MelnoNia.Core.
        /// </summary>
        private static readonly string CONST_S_XML_MAIN_NODE = CONST_S_XML_NAMESPACE.Remove( CONST_S_XML_NAMESPACE.LastIndexOf( "." ) );

        private static OFCXMLManager _objXmlManagerInstance;

        private XmlManager() { }

        public static void Initialize() {
            _objXmlManagerInstance = new XmlManager();
        }

        /// <summary>
        /// Replaces the instance with any OFCXMLManager, so Current may not be an XmlManager.
        /// </summary>
        public static void Initialize( OFCXMLManager objXmlManager ) {
            _objXmlManagerInstance = objXmlManager;
        }

        /// <summary>
        /// Null until one Initialize overload has run.
        /// </summary>
        public static OFCXMLManager Current {
            get { return _objXmlManagerInstance; }
        }

        public override string GetXMLNamespace() {
            return CONST_S_XML_NAMESPACE;
        }

        public override string GetXMLMainNodeName() {
            return CONST_S_XML_MAIN_NODE;
        }
    }
}
