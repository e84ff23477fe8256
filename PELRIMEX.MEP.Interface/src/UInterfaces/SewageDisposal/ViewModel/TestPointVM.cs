namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Common.Interface.Models;
    using System;
    using System.Globalization;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: TestPointVM.cs
    /// Summary: Visualization model for the test points.
    /// </summary>
    public class TestPointVM : NotifyPropertyChangedBase
    {
        #region Private Fields
        /// <summary>
        /// Value of the time between the two readings.
        /// </summary>
        private double _dVal;
        /// <summary>
        /// Parent visualizarion model.
        /// </summary>
        private SewageDisposalFinalDisposalVM _objParent;
        #endregion
        #region Creators
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="dVal">Value that will be initialized in the object.</param>
        /// <param name="objParent">Parent view model.</param>
        public TestPointVM(double dVal, SewageDisposalFinalDisposalVM objParent)
        {
            // The parent reference lets this row write itself back to the calculation and remove
            // itself from the parent's list.
            _dVal = dVal;
            _objParent = objParent;
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Get or sets the value of the test.
        /// </summary>
        public double Val
        {
            get
            {
                return _dVal;
            }
            // Setting Val directly neither saves to the model nor raises a notification. Only
            // ValAsString and RemoveTest push changes to the parent.
            set
            {
                _dVal = value;
            }
        }

        /// <summary>
        /// Get or sets the value of the test as a string.
        /// </summary>
        public string ValAsString
        {
            get
            {
                return _dVal.ToString("F2", CultureInfo.CurrentUICulture);
            }
            set
            {
                // Text that cannot be parsed keeps the previous value. The parent is still
                // resynced, and the box then shows the kept value again.
                double dVal = 0.0;
                if (System.Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dVal))
                {
                    _dVal = dVal;
                }
                // The parent has to resync before this row's notification, so the averages and
                // warnings are current when the box refreshes.
                _objParent.SaveTestPointVMInModel();
                FirePropertyChanged("ValAsString");
            }
        }

        #endregion

        #region Commands

        #region RelayCommand

        /// <summary>
        /// Get an object of the command binding to the remove test method.
        /// </summary>
        public virtual System.Windows.Input.ICommand icmdRemoveTest
        {
            get
            {
                return new Common.Interface.General.Command.RelayCommand(() => RemoveTest());
            }
        }
        #endregion

        #endregion
        #region Public Methods

        /// <summary>
        /// This method removes this instance from the list of instances of this class.
        /// </summary>
        public void RemoveTest()
        {
            // The row is removed from the collection first, so the resync that follows writes a
            // model list without it.
            _objParent.LstTest.Remove(this);
            _objParent.SaveTestPointVMInModel();
        }
        #endregion
    }
}
