namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Calculation.SewageDisposal.Model;
    using System;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: SewageDisposalComplementaryTreatmentVM.cs
    /// Summary: Visualization model for the complementary treatment page (anaerobic filter, NBR 13969).
    /// The wizard skips this page when no complementary treatment is chosen.
    /// </summary>
    public class SewageDisposalComplementaryTreatmentVM : SewageDisposalPageBaseVM
    {
        #region Constructors
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="objCalc">Object with all the data of the calculation.</param>
        public SewageDisposalComplementaryTreatmentVM(SewageDisposalCalc objCalc)
            : base(objCalc)
        {
        }
        #endregion

        #region Public Properties

        #region Inputs
        /// <summary>
        /// Get or set whether the filter has a false bottom; it fixes the bed height at 1.20 m and
        /// changes the drainage.
        /// </summary>
        public EnFalseBottom FalseBottom
        {
            get { return _objCalc.FalseBottom; }
            set
            {
                _objCalc.FalseBottom = value;
                OnPropertyChanged("FalseBottom");
                OnPropertyChanged("IsFilterBedTotalHeightEditable");
                OnPropertyChanged("FilterBedTotalHeight");
                RefreshResults();
            }
        }

        /// <summary>
        /// The bed height can only be given when there is no false bottom.
        /// </summary>
        public bool IsFilterBedTotalHeightEditable
        {
            get { return _objCalc.FalseBottom == EnFalseBottom.NOTUSE; }
        }

        /// <summary>
        /// Get or set the total height of the filter bed, in metres.
        /// </summary>
        public double FilterBedTotalHeight
        {
            get { return Math.Round(_objCalc.FilterBedTotalHeight, 2, MidpointRounding.ToEven); }
            set
            {
                _objCalc.FilterBedTotalHeight = value;
                OnPropertyChanged("FilterBedTotalHeight");
                RefreshResults();
            }
        }

        /// <summary>
        /// Get or set the height of the collecting gutter (h1), in metres.
        /// </summary>
        public double GutterHeight
        {
            get { return Math.Round(_objCalc.GutterHeight, 2, MidpointRounding.ToEven); }
            set
            {
                _objCalc.GutterHeight = value;
                OnPropertyChanged("GutterHeight");
                OnPropertyChanged("TotalHeightOfAnaerobicFilter");
            }
        }

        /// <summary>
        /// Get or set the spare height (h2), in metres.
        /// </summary>
        public double SpareHeight
        {
            get { return Math.Round(_objCalc.SpareHeight, 2, MidpointRounding.ToEven); }
            set
            {
                _objCalc.SpareHeight = value;
                OnPropertyChanged("SpareHeight");
                OnPropertyChanged("TotalHeightOfAnaerobicFilter");
            }
        }

        /// <summary>
        /// Get or set the type of the collecting groove.
        /// </summary>
        public EnGrooveType GrooveType
        {
            get { return _objCalc.GrooveType; }
            set
            {
                _objCalc.GrooveType = value;
                OnPropertyChanged("GrooveType");
            }
        }

        /// <summary>
        /// Get or set the filter material.
        /// </summary>
        public EnFilterMaterialEspecification FilterMaterialEspecification
        {
            get { return _objCalc.FilterMaterialEspecification; }
            set
            {
                _objCalc.FilterMaterialEspecification = value;
                OnPropertyChanged("FilterMaterialEspecification");
            }
        }
        #endregion

        #region Results
        public double FilterBedVolume
        {
            get { return Math.Round(_objCalc.FilterBedVolume, 2, MidpointRounding.ToEven); }
        }

        public double FilterEnvironmentHeight
        {
            get { return Math.Round(_objCalc.FilterEnvironmentHeight, 2, MidpointRounding.ToEven); }
        }

        public double TotalHeightOfAnaerobicFilter
        {
            get { return Math.Round(_objCalc.TotalHeightOfAnaerobicFilter, 2, MidpointRounding.ToEven); }
        }

        public double FilterArea
        {
            get { return Math.Round(_objCalc.FilterArea, 2, MidpointRounding.ToEven); }
        }

        public double FilterDiameter
        {
            get { return Math.Round(_objCalc.FilterDiameter, 2, MidpointRounding.ToEven); }
        }

        public int NozzleNumber
        {
            get { return _objCalc.NozzleNumber; }
        }

        public int GrooveNumber
        {
            get { return _objCalc.GrooveNumber; }
        }

        public int HolesNumber
        {
            get { return _objCalc.HolesNumber; }
        }

        public double HolesDiameter
        {
            get { return _objCalc.HolesDiameter; }
        }
        #endregion

        #endregion

        #region DisplayName
        /// <summary>
        /// Get the title of the Wizard; the main window recognises this page by it.
        /// </summary>
        public override string DisplayName
        {
            get { return DISPLAY_NAME_COMPLEMENTAR; }
        }
        #endregion

        #region CheckMessages
        /// <summary>
        /// Check if page is valid.
        /// </summary>
        /// <returns>True if the page is valid.</returns>
        internal override bool CheckMessage()
        {
            return true;
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Every result depends on the bed height, so each change of it refreshes them all.
        /// </summary>
        private void RefreshResults()
        {
            OnPropertyChanged("FilterEnvironmentHeight");
            OnPropertyChanged("TotalHeightOfAnaerobicFilter");
            OnPropertyChanged("FilterArea");
            OnPropertyChanged("FilterDiameter");
            OnPropertyChanged("NozzleNumber");
            OnPropertyChanged("GrooveNumber");
            OnPropertyChanged("HolesNumber");
        }
        #endregion
    }
}
