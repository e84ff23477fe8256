using System.Collections.ObjectModel;

namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// The FSR parameters of a site.
    /// </summary>
    public class SiteContext
    {
        #region Members
        /// <summary>
        /// The collection is observable so bound views see added parameters. The property exposes
        /// this same collection, so adds made through it notify too.
        /// </summary>
        private ObservableCollection<ParameterModel> _lstParameterItems = new ObservableCollection<ParameterModel>();
        #endregion

        #region Properties
        public ObservableCollection<ParameterModel> ParameterItems
        {
            get { return _lstParameterItems; }
        }
        #endregion

        #region Methods
        public void AddParameterItem(ParameterModel objParameter)
        {
            _lstParameterItems.Add(objParameter);
        }
        #endregion
    }
}
