/*
 * A read-only pair of a serial number and the product seed it belongs to; both values are set once
 * in the constructor and returned as given, with no trimming or checks here.
 */
namespace PELRIMEX.SysUpdate.Serial {
    internal class SerialNumberXMLItem : ISerialNumber, Requirements.R_RALMETEC2014_3492 {

        #region Fields

        string _sNumber;
        string _sProductSeed;

        #endregion

        #region Constructors

        public SerialNumberXMLItem(string sNumber, string sProductSeed) {
            _sNumber = sNumber;
            _sProductSeed = sProductSeed;
        }

        #endregion

        #region ISerialNumber Members

        public string Number {
            get { return _sNumber; }
        }

        public string ProductSeed {
            get { return _sProductSeed; }
        }

        #endregion
    }
}
