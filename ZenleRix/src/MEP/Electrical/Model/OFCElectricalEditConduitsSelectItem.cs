// Define a Conditional Flag
#define _OFCElectricalEditConduitsSelectItem_cs

using Autodesk.AutoCAD.DatabaseServices;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalEditConduitsSelectItem_cs

    public class OFCElectricalEditConduitsSelectItem
    {

        #region Fields

        private bool _bSelect;
        private string _sNominalDiameter;
        private int _iQuantity;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalEditConduitsSelectItem(string sNominalDiameter, int iQuantity)
        {
            _bSelect = true;
            _sNominalDiameter = sNominalDiameter;
            _iQuantity = iQuantity;
        }

        #endregion Constructors

        #region private methods


        #endregion private methods


        #region public  methods


        #endregion public methods


        #region Properties

        /// <summary>
        /// IsSelect
        /// </summary>
        public bool IsSelect
        {
            get { return _bSelect; }
            set { _bSelect = value; }
        }

        /// <summary>
        /// NominalDiameter
        /// </summary>
        public string NominalDiameter
        {
            get { return _sNominalDiameter; }
            set { _sNominalDiameter = value; }
        }

        /// <summary>
        /// Quantity
        /// </summary>
        public int Quantity
        {
            get { return _iQuantity; }
            set { _iQuantity = value; }
        }

        #endregion
    }

#endif     // #if _OFCElectricalEditConduitsSelectItem_cs

}
