/*
 * Wraps a ModelSharedSmartSearch as a tree node under a shared folder node, exposing its name and
 * number. When selected, it records the full selection path with ServiceRegistryCommon.
 */
using System;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Models
{
    public class ViewModelSharedSmartSearch : TreeViewItemViewModel
    {
        private ModelSharedSmartSearch _objSharedSmartSearch;

        public ViewModelSharedSmartSearch(ViewModelSharedFolder objParent, ModelSharedSmartSearch objSharedSmartSearch)
            : base(objParent, true)
        {
            _objSharedSmartSearch = objSharedSmartSearch;
        }

        /// <summary>
        /// Deselection clears only the stored search. Selection walks up to the root shared folder
        /// node, then records the location, the parent folder and the search numbers, in that
        /// order. The constructor only accepts a ViewModelSharedFolder parent.
        /// </summary>
        protected override void SelectedChanged(bool bNewValue)
        {
            if (!bNewValue)
            {
                ServiceRegistryCommon.SetLastSelectedSharedSmartSearch(String.Empty);
                return;
            }

            TreeViewItemViewModel objParent = Parent;
            while (!(objParent is ViewModelRootSharedFolder))
            {
                objParent = objParent.Parent;
            }

            ServiceRegistryCommon.SetLastSelectedLocation((objParent.Parent as ViewModelLocation).Number);
            ServiceRegistryCommon.SetLastSelectedSharedFolder((Parent as ViewModelSharedFolder).Number);
            ServiceRegistryCommon.SetLastSelectedSharedSmartSearch(Number);
        }
        #region Public Properties.

        public ModelSharedSmartSearch SharedSmartSearch
        {
            get { return _objSharedSmartSearch; }
        }

        public string Name
        {
            get { return _objSharedSmartSearch.Name; }
        }

        public string Number
        {
            get { return _objSharedSmartSearch.Number; }
        }
        #endregion
    }
}
