using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Interface.Model.FSR;

namespace PELRIMEX.Interface.UI.ViewModel
{
    /// <summary>
    /// The BIM filter window's data: the items offered, and after OK the ones the user checked.
    /// </summary>
    public class MainWinBimFilVM
    {
        #region Members
        private DialogMode _enumMode;
        private ObservableCollection<BimFilItem> _lstBimFilItem = new ObservableCollection<BimFilItem>();
        private List<BimFilItem> _lstBimFilItemFiltered = new List<BimFilItem>();
        private WindowBimFilter _objDlgCurrentBimFilter = null;
        #endregion

        #region Constructor
        public MainWinBimFilVM(DialogMode enumMode)
        {
            _enumMode = enumMode;
        }
        #endregion

        #region Properties
        public DialogMode Mode
        {
            get { return _enumMode; }
        }

        public ObservableCollection<BimFilItem> LstBimFilItem
        {
            get { return _lstBimFilItem; }
        }

        /// <summary>
        /// The items checked when the user pressed OK; empty until then.
        /// </summary>
        public List<BimFilItem> LstBimFilItemFiltered
        {
            get { return _lstBimFilItemFiltered; }
        }

        /// <summary>
        /// The window showing this filter; it gets this as its data.
        /// </summary>
        public WindowBimFilter DlgCurrentBimFilter
        {
            get { return _objDlgCurrentBimFilter; }
            set
            {
                _objDlgCurrentBimFilter = value;
                if (_objDlgCurrentBimFilter != null)
                {
                    _objDlgCurrentBimFilter.DataContext = this;
                }
            }
        }
        #endregion

        #region Methods
        public void AddBimFilItem(BimFilItem objItem)
        {
            _lstBimFilItem.Add(objItem);
        }

        /// <summary>
        /// Keeps the checked items as the filter's result.
        /// </summary>
        public void ApplyFilter()
        {
            _lstBimFilItemFiltered = _lstBimFilItem.Where(objItem => objItem.IsSelected).ToList();
        }
        #endregion
    }
}
