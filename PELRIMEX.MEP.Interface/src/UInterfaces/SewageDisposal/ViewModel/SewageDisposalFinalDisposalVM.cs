namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Calculation.SewageDisposal.Model;
    using Common.Interface.Models;
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: SewageDisposalFinalDisposalVM.cs
    /// Summary: Visualization model for the final disposal page.
    /// </summary>
    public class SewageDisposalFinalDisposalVM : SewageDisposalPageBaseVM
    {
        #region Class Attributes

        private ObservableCollection<TestPointVM> _lstTest;
        #endregion
        #region Constructors
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="objCalc">Object with all the data of the calculation.</param>
        public SewageDisposalFinalDisposalVM(SewageDisposalCalc objCalc) : base(objCalc)
        {
            // Opening this page always overwrites any trench and sink values already held in the
            // calculation with these defaults: 0.3 bottom length, 90 degree lateral angle, 0.5
            // diameter and one sink.
            objCalc.TrenchBottomLength = 0.3;
            objCalc.TrenchLateralAngle = 90;
            objCalc.SinkDiameter = 0.5;
            objCalc.SinkQuantity = 1;

            // Each stored test value gets its own row view model, so the list shown on screen
            // starts in step with the calculation's test list.
            _lstTest = new ObservableCollection<TestPointVM>();
            double dVal;
            foreach (var item in _objCalc.LstTests)
            {
                // The cast from each stored item to double assumes every entry in the
                // calculation's test list holds a double.
                dVal = (double)item;
                _lstTest.Add(new TestPointVM(dVal, this));
            }
        }
        #endregion
        #region Public Properties

        #region Soil
        /// <summary>
        /// Get or set the soil type used in the calculation.
        /// </summary>
        public EnSoilType SoilType
        {
            get
            {
                return _objCalc.SoilType;
            }
            set
            {
                // Changing the soil type changes the average percolation rate and the infiltration
                // area, so both displayed values are refreshed here.
                _objCalc.SoilType = value;
                OnPropertyChanged("SoilType");
                OnPropertyChanged("AveragePercolationRate");
                OnPropertyChanged("TotalInfiltrationArea");
            }
        }
        #endregion
        #region LstTest

        /// <summary>
        /// This method is used to add a new point of test to list.
        /// </summary>
        private void AddTest()
        {
            // A new test starts at zero and is written to the model at once, so the average rate
            // and the warnings already count it.
            LstTest.Add(new TestPointVM(0, this));
            OnPropertyChanged("LstTest");
            SaveTestPointVMInModel();
        }

        public ObservableCollection<TestPointVM> LstTest
        {
            get
            {
                return _lstTest;
            }
            set
            {
                // Replacing the whole collection also rewrites the model list from it, so the two
                // never drift apart.
                _lstTest = value;
                SaveTestPointVMInModel();
            }
        }

        /// <summary>
        /// Rebuilds the calculation's test list from the rows shown, in display order. It then
        /// refreshes every value that depends on the tests. Each row edit and each removal calls
        /// this.
        /// </summary>
        public void SaveTestPointVMInModel()
        {
            // The model list is cleared and refilled rather than patched, so removed rows and
            // edited values are both carried over. An empty collection leaves the model with no
            // tests.
            this._objCalc.LstTests.Clear();
            foreach (TestPointVM item in this.LstTest)
            {
                this._objCalc.LstTests.Add(item.Val);
            }

            // Useful height is refreshed too, because the calculation derives it partly from the
            // tests.
            OnPropertyChanged("LstTest");
            OnPropertyChanged("LstTestWarning");
            OnPropertyChanged("AveragePercolationRate");
            OnPropertyChanged("TotalInfiltrationArea");
            OnPropertyChanged("TotalLength");
            OnPropertyChanged("UsefulHeight");
            OnPropertyChanged("UsefulHeightWarning");
        }

        public System.Windows.Visibility LstTestWarning
        {
            get
            {
                // Hidden, rather than Collapsed, keeps the warning's space in the layout so the
                // page does not shift when it appears.
                if (!_objCalc.LstTestsIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                return System.Windows.Visibility.Hidden;
            }
        }
        #endregion
        #region AveragePercolationRate

        /// <summary>
        /// Get the value of the average of percolation rate according to the test made in the site.
        /// </summary>
        public string AveragePercolationRate
        {
            get
            {
                // The text uses the UI culture for its decimal separator and is followed by the
                // min/m unit, for example 12.50min/m or 12,50min/m.
                return _objCalc.AveragePercolationRate.ToString("F2", CultureInfo.CurrentUICulture) + "min/m";
            }
        }
        #endregion

        #region TotalInfiltrationArea
        /// <summary>
        /// Get the value of total infiltration area.
        /// </summary>
        public string TotalInfiltrationArea
        {
            get
            {
                return _objCalc.TotalInfiltrationArea.ToString("F2", CultureInfo.CurrentUICulture) + "m²";
            }
        }
        #endregion

        #region UseInfiltrationTrench
        /// <summary>
        /// Get and sets the visibility of infilitration trench control in the xaml page.
        /// </summary>
        public System.Windows.Visibility UseInfiltrationTrench
        {
            get
            {
                // Only the drainfield disposal type shows the trench controls. Any other type
                // collapses them, so they take no space on the page.
                if (_objCalc.SewageDisposalType != SewageDisposalType.DRAINFIELD)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return System.Windows.Visibility.Visible;
            }
        }

        #region TrenchBottomLength
        /// <summary>
        /// Get and sets the value of trench bottom length.
        /// </summary>
        public string TrenchBottomLength
        {
            get
            {
                return _objCalc.TrenchBottomLength.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                // Text that cannot be parsed leaves the stored value unchanged. The notification
                // below then puts the last valid value back into the box.
                double dVal = 0;
                // TryParse reads the UI culture, the same culture the getter formats with, so a
                // value shown in the box parses back in.
                if (System.Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    _objCalc.TrenchBottomLength = dVal;
                }
                OnPropertyChanged("TrenchBottomLength");
                // Bottom length and lateral angle both feed the lateral length, total length,
                // trench count and each trench's length. Both setters therefore raise the same set
                // of notifications.
                OnPropertyChanged("TrenchLateralAngleWarning");
                OnPropertyChanged("TrenchLateralLength");
                OnPropertyChanged("TotalLength");
                OnPropertyChanged("TrenchQuantity");
                OnPropertyChanged("TrenchEachlength");
            }
        }
        #endregion
        #region TrenchLateralAngle
        /// <summary>
        /// Get and sets the value of the trench lateral angle.
        /// </summary>
        public string TrenchLateralAngle
        {
            get
            {
                return _objCalc.TrenchLateralAngle.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                if (System.Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    _objCalc.TrenchLateralAngle = dVal;
                }
                OnPropertyChanged("TrenchBottomLength");
                OnPropertyChanged("TrenchLateralAngleWarning");
                OnPropertyChanged("TrenchLateralLength");
                OnPropertyChanged("TotalLength");
                OnPropertyChanged("TrenchQuantity");
                OnPropertyChanged("TrenchEachlength");
            }
        }

        /// <summary>
        /// Show the warning when the lateral angle of the trench is not a valid value.
        /// </summary>
        public System.Windows.Visibility TrenchLateralAngleWarning
        {
            get
            {
                if (!_objCalc.TrenchLateralAngleIsValid)
                {
                    return System.Windows.Visibility.Visible;
                }
                return System.Windows.Visibility.Hidden;
            }
        }
        #endregion
        /// <summary>
        /// Get the value of trench lateral length.
        /// </summary>
        public string TrenchLateralLength
        {
            get
            {
                return _objCalc.TrenchLateralLength.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the value of the total length.
        /// </summary>
        public string TotalLength
        {
            get
            {
                return _objCalc.TotalLength.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the value of the quantity of trenches.
        /// </summary>
        public int TrenchQuantity
        {
            get
            {
                return _objCalc.TrenchQuantity;
            }
        }
        /// <summary>
        /// Get the length of each trench.
        /// </summary>
        public string TrenchEachlength
        {
            get
            {
                return _objCalc.TrenchEachlength.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }

        #endregion
        #region UseDrainfield
        /// <summary>
        /// Get and sets a value that indicates if the Drainfield components is collapsed or not.
        /// </summary>
        public System.Windows.Visibility UseDrainfield
        {
            get
            {
                // This uses the same drainfield test as UseInfiltrationTrench, so the two
                // visibilities always match.
                if (_objCalc.SewageDisposalType != SewageDisposalType.DRAINFIELD)
                {
                    return System.Windows.Visibility.Collapsed;
                }

                return System.Windows.Visibility.Visible;
            }
        }
        #region SinkDiameter
        /// <summary>
        /// Get and sets the value of sink diameter.
        /// </summary>
        public string SinkDiameter
        {
            get
            {
                return _objCalc.SinkDiameter.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                double dVal = 0;
                if (System.Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    _objCalc.SinkDiameter = dVal;
                }
                OnPropertyChanged("SinkDiameter");
                OnPropertyChanged("SinkDiameterWarning");
                OnPropertyChanged("UsefulHeight");
                OnPropertyChanged("UsefulHeightWarning");
            }
        }
        /// <summary>
        /// Get the visibility of SinkDiameter warning.
        /// </summary>
        public System.Windows.Visibility SinkDiameterWarning
        {
            get
            {
                // A diameter under 0.3 shows the warning. This check is made here in the view
                // model, not by the calculation.
                if (_objCalc.SinkDiameter < 0.3)
                {
                    return System.Windows.Visibility.Visible;
                }

                return System.Windows.Visibility.Hidden;
            }
        }
        #endregion
        #region SinkQuantity
        /// <summary>
        /// Get and sets the value of sink quantity.
        /// </summary>
        public string SinkQuantity
        {
            get
            {
                // F0 shows the whole-number sink count without a decimal part, for example 2.
                return _objCalc.SinkQuantity.ToString("F0", CultureInfo.CurrentUICulture);
            }
            set
            {
                // Only whole numbers are accepted. Text such as "1.5" fails TryParse and the
                // current count is kept.
                int nVal = 0;
                if (System.Int32.TryParse(value, out nVal))
                {
                    _objCalc.SinkQuantity = nVal;
                }
                OnPropertyChanged("SinkQuantity");
                OnPropertyChanged("UsefulHeight");
                OnPropertyChanged("UsefulHeightWarning");
            }
        }
        /// <summary>
        /// Get the value of the useful height.
        /// </summary>
        public string UsefulHeight
        {
            get
            {
                return _objCalc.UsefulHeight.ToString("F2", CultureInfo.CurrentUICulture) + "m";
            }
        }
        /// <summary>
        /// Get the visibility of the useful height warning.
        /// </summary>
        public System.Windows.Visibility UsefulHeightWarning
        {
            get
            {
                // The 1.50 threshold must stay the same as the one in CheckMessage, or the warning
                // and page validity will disagree.
                if (_objCalc.UsefulHeight < 1.50)
                {
                    return System.Windows.Visibility.Visible;
                }
                return System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #endregion

        #region DisplayName

        /// <summary>
        /// Get the title of the Wizard
        /// </summary>
        public override string DisplayName
        {
            get { return "Disposição final"; }
        }
        #endregion

        #endregion
        #region CheckMessages

        /// <summary>
        /// Check if page is valid.
        /// </summary>
        /// <returns>True if the page is valid.</returns>
        internal override bool CheckMessage()
        {
            // The page counts as valid only if the test list, the lateral angle and a useful
            // height of at least 1.50 all pass. The sink diameter warning does not block the page.
            if (_objCalc.LstTestsIsValid && _objCalc.TrenchLateralAngleIsValid && _objCalc.UsefulHeight >= 1.50)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Commands

        #region RelayCommand

        public virtual System.Windows.Input.ICommand icmdAddTest
        {
            get
            {
                // A new command object is created on every read of this property.
                return new Common.Interface.General.Command.RelayCommand(() => AddTest());
            }
        }
        #endregion

        #endregion
    }
}
