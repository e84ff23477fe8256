/*
 * Reads corporate serial numbers from the XML file whose path is given to the constructor.
 * LoadSerialNumbers parses the file and hands each child of the first serialnumbers element to
 * DoLoadSerialNumber, which turns its number and pseed attributes into an item or rejects it;
 * accepted items are appended to the caller's collection.
 */
namespace PELRIMEX.SysUpdate.Serial {
    internal class XmlDAOCorporateSerialNumber : ICorporateSerialNumberDAO, Requirements.R_RALMETEC2014_3492{

        #region Const

        const string CONST_S_NODE_ROOT = "serialnumbers";

        const string CONST_S_NODE_SERIAL = "serialnumber";
        const string CONST_S_ATT_NUMBER = "number";
        const string CONST_S_ATT_SEED = "pseed";

        #endregion

        #region Constructors

        public XmlDAOCorporateSerialNumber(string sSourcePath) {
            _sSourcePath = sSourcePath;
        }

        #endregion

        #region ICorporateSerialNumberDAO Members

        public void LoadSerialNumbers(System.Collections.Generic.ICollection<ISerialNumber> lstSerialNumbers) {
            // Any exception, such as a missing file, no serialnumbers element or a child without
            // one of the attributes, ends loading silently; items added before it stay in the
            // collection.
            try {
                System.Xml.XmlDocument objTempXmlReader = new System.Xml.XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched while loading.
                objTempXmlReader.XmlResolver = null;
                using (System.IO.FileStream objStream = new System.IO.FileStream(_sSourcePath, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    objTempXmlReader.Load(objStream);
                }

                SerialNumberXMLItem objSerialNumber;
                foreach (System.Xml.XmlNode objSourceNode in objTempXmlReader.GetElementsByTagName(CONST_S_NODE_ROOT).Item(0).ChildNodes) {
                    objSerialNumber = DoLoadSerialNumber(objSourceNode);
                    if (objSerialNumber != null) {
                        lstSerialNumbers.Add(objSerialNumber);
                    }
                }
            } catch (System.Exception) {
            }
        }

        private SerialNumberXMLItem DoLoadSerialNumber(System.Xml.XmlNode objSourceNode) {
            string sNumber = objSourceNode.Attributes[CONST_S_ATT_NUMBER].Value;
            string sProductSeed = objSourceNode.Attributes[CONST_S_ATT_SEED].Value;
            // Blank checks use trimmed copies but the stored values keep their spaces, so number="
            // A1 " is kept as " A1 " while number="  " yields null and is skipped.
            if (string.IsNullOrEmpty(sNumber.Trim()) || string.IsNullOrEmpty(sProductSeed.Trim())) {
                return null;
            } else {
                return new SerialNumberXMLItem(sNumber, sProductSeed);
            }
        }

        #endregion

        #region Fields

        string _sSourcePath;

        #endregion
    }
}
