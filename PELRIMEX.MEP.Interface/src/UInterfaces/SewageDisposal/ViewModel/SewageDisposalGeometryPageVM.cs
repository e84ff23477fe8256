namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Calculation.SewageDisposal.Model;
    using Common.Interface.Models;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: SewageDisposalGeometryPageVM.cs
    /// Summary: Class responsible to hold the model of visualization to the parameters of the septic tank.
    /// </summary>
    public class SewageDisposalGeometryPageVM : SewageDisposalPageBaseVM
    {
        #region Attributes
        
        SewageDisposalGeometryPrismaticVM _oSepticTankPrismaticGeometry;
        SewageDisposalGeometryCylindricalVM _oSepticTankCylindricalGeometry;
        
        
        #endregion

        #region Constructors
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="objCalc">Object with all the data of the calculation.</param>
        public SewageDisposalGeometryPageVM(SewageDisposalCalc objCalc)
            : base(objCalc)
        {
            // Setting this in the constructor installs the cylindrical geometry in the
            // calculation when it holds no geometry yet. A stored geometry is kept as it is.
            if (_objCalc.GeometrySewage == null)
            {
                GeometryType = GeometryType.CYLINDRICAL;
            }
        }
        #endregion

        #region Properties

        public SewageDisposalGeometryPrismaticVM SepticTankPrismaticGeometryVM
        {
            get
            {
                // The sub view model is created lazily on first access, so it is built against the
                // current calculation.
                if (_oSepticTankPrismaticGeometry == null)
                {
                    _oSepticTankPrismaticGeometry = new SewageDisposalGeometryPrismaticVM(_objCalc);
                }
                return _oSepticTankPrismaticGeometry;
            }
            set
            {
                _oSepticTankPrismaticGeometry = value;
            }
        }

        public SewageDisposalGeometryCylindricalVM SepticTankCylindricalGeometryVM
        {
            get
            {
                if (_oSepticTankCylindricalGeometry == null)
                {
                    _oSepticTankCylindricalGeometry = new SewageDisposalGeometryCylindricalVM(_objCalc);
                }
                return _oSepticTankCylindricalGeometry;
            }
            set
            {
                _oSepticTankCylindricalGeometry = value;
            }
        }

        /// <summary>
        /// Get and sets the data related to the type of geometry used for the septic tank.
        /// </summary>
        public GeometryType GeometryType
        {
            get
            {
                // This reads GeoType without a null check, while the setter allows for
                // GeometrySewage being null.
                return _objCalc.GeometrySewage.GeoType;
            }
            set
            {
                // Switching replaces the calculation's geometry with the object held by the
                // matching sub view model. A value already held in each sub view model is
                // therefore kept when the user switches back and forth.
                if (_objCalc.GeometrySewage == null || _objCalc.GeometrySewage.GeoType != value)
                {
                    switch (value)
                    {
                        case GeometryType.CYLINDRICAL:
                            // Change to Cylindrical Geometry
                            _objCalc.GeometrySewage = SepticTankCylindricalGeometryVM.SepticTankCylindricalGeom;
                            break;
                        case GeometryType.PRISMATIC:
                            // Change to Prismatic
                            _objCalc.GeometrySewage = SepticTankPrismaticGeometryVM.SepticTankPrismaticGeom;
                            break;
                        default:
                            // Any other enum value leaves the geometry unchanged, but the
                            // notifications below are still raised.
                            break;
                    }
                    OnPropertyChanged("GeometryType");
                    OnPropertyChanged("IsCylindrical");
                    OnPropertyChanged("IsPrismatic");
                }
            }
        }
        
        /// <summary>
        /// Get and sets the data that indicates if the geometry is cylindrical or not.
        /// </summary>
        public bool IsCylindrical
        {
            get
            {
                return GeometryType == GeometryType.CYLINDRICAL;
            }
            set
            {
                // False means prismatic, because only two geometry types are offered. IsPrismatic
                // uses the mirror rule, so two bound radio buttons stay in step.
                if (value)
                {
                    GeometryType = GeometryType.CYLINDRICAL;
                }
                else
                {
                    GeometryType = GeometryType.PRISMATIC;
                }
                OnPropertyChanged("IsCylindrical");
                OnPropertyChanged("IsPrismatic");
            }
        }
        
        /// <summary>
        /// Get and sets the data that indicates if the geometry is prismatic or not.
        /// </summary>
        public bool IsPrismatic
        {
            get
            {
                return GeometryType == GeometryType.PRISMATIC;
            }
            set
            {
                if (value == true)
                {
                    GeometryType = GeometryType.PRISMATIC;
                }
                else
                {
                    GeometryType = GeometryType.CYLINDRICAL;
                }

                OnPropertyChanged("IsCylindrical");
                OnPropertyChanged("IsPrismatic");
            }
        }

        #endregion

        #region DisplayName

        /// <summary>
        /// Get the title of the Wizard
        /// </summary>
        public override string DisplayName
        {
            get { return "Geometria"; }
        }
        #endregion

        #region CheckMessages

        /// <summary>
        /// Check if page is valid
        /// </summary>
        /// <returns>True if the page is valid.</returns>
        internal override bool CheckMessage()
        {
            bool bFlag = false;
            // Only the active geometry is checked. Any unhandled type makes the page invalid.
            switch (_objCalc.GeometrySewage.GeoType)
            {
                case GeometryType.CYLINDRICAL:
                    bFlag = SepticTankCylindricalGeometryVM.Check();
                    break;
                case GeometryType.PRISMATIC:
                    bFlag = SepticTankPrismaticGeometryVM.Check();
                    break;
                default:
                    break;
            }

            return bFlag;
        }
        #endregion
    }
}
