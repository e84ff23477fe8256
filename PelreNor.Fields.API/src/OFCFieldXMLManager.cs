/*
 * Supplies the XML namespace and main node name that field entities pass to GSDatabaseManager, and
 * keeps one lazily created instance in Current.
 */
using System;

using PelreNor.Basics.Entities;

namespace PelreNor.Fields.API
{
    internal class OFCFieldXMLManager : OFCXMLManager
    {
        public static Type GetXMLManagerType()
        {
            // Resolves by name only, which finds the type when it lives in the calling assembly or
            // in mscorlib.
            return Type.GetType("PelreNor.Fields.API.OFCFieldXMLManager");
        }

        public override string GetXMLNamespace()
        {
            return "PelreNor.Fields.API.XMLEntities";
        }
        public override string GetXMLMainNodeName()
        {
            return ("PelreNor.Fields.API");
        }

        private static OFCXMLManager _objCurrent;
        public static OFCXMLManager Current
        {
            get
            {
                if (_objCurrent == null)
                {
                    _objCurrent = new OFCFieldXMLManager();
                }
                return _objCurrent;
            }
        }
    }
}
