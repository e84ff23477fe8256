/*
 * OFCSystemType holds a system type's name, classification, id and a selection flag.
 * SelectSystemTypesVM copies a supplied list, sorted by Name, into its own list for binding. It
 * raises PropertyChanged only when the whole list reference is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PELRIMEX.MEP.Interface.Calculation.SelectSystemTypes.Model
{
    /// <summary>
    /// Class describing a system type
    /// </summary>
    public class OFCSystemType
    {
        private string _sClassification;
        private string _sName;
        private int _iId;
        private bool    _bSelect;

        public OFCSystemType(string sName, string sClassification, int iId)
        {
            this._sClassification = sClassification;
            this._sName           = sName;
            this._iId             = iId;
            // A new system type always starts unselected.
            this._bSelect         = false;
        }

        /// <summary>
        /// Return or set the classification 
        /// </summary>
        public string Classification
        {
            get { return _sClassification; }
            set { _sClassification = value; }
        }

        /// <summary>
        /// Return or set the system type name
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Return or set the IsSelect value
        /// </summary>
        public bool IsSelect
        {
            get { return _bSelect; }
            set { _bSelect = value; }
        }

        /// <summary>
        /// Return or set the id of system type
        /// </summary>
        public int Id
        {
            get { return _iId; }
            set { _iId = value; }
        }
    }

    /// <summary>
    /// Class managing list of systems types binding
    /// </summary>
    public class SelectSystemTypesVM : INotifyPropertyChanged
    {
        private IList<OFCSystemType> _lstSystemTypes;

        /// <summary>
        /// The items are copied into a new List, so adding to or removing from the caller's list
        /// later does not change this one. The OFCSystemType objects themselves are shared, not
        /// cloned. LINQ OrderBy throws ArgumentNullException for a null list, and it keeps equal
        /// names in their original order.
        /// </summary>
        public SelectSystemTypesVM(IList<OFCSystemType> lstOFCSystemType)
        {
            _lstSystemTypes = new List<OFCSystemType>();
            foreach (var sysType in lstOFCSystemType.OrderBy(x => x.Name))
                _lstSystemTypes.Add(sysType);
        }

        public IList<OFCSystemType> SystemTypes
        {
            get
            {
                return _lstSystemTypes;
            }

            set
            {
                // The comparison is by reference, so assigning the same list instance raises no
                // event. A list assigned here is not re-sorted, and adding to the list afterwards
                // raises nothing.
                if (this._lstSystemTypes != value)
                {
                    this._lstSystemTypes = value;
                    OnPropertyChanged("SystemTypes");
                }
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
