using System.Windows.Controls;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// Base of a tab of the add-in's preferences: its name, the filling of its controls, and whether
    /// it comes before the default tabs.
    /// </summary>
    public abstract class PreferenceTabForm : UserControl
    {
        #region Members
        private bool _bBeforeDefaultTabs = false;
        #endregion

        #region Properties
        /// <summary>
        /// True puts the tab before the default tabs; false (the default) after them.
        /// </summary>
        public bool BeforeDefaultTabs
        {
            get { return _bBeforeDefaultTabs; }
            set { _bBeforeDefaultTabs = value; }
        }
        #endregion

        #region Abstract Method
        public abstract string GetTabName();

        /// <summary>
        /// Fills the tab's controls from the stored settings; the base has nothing to fill.
        /// </summary>
        public virtual void FillTabInfo()
        {
        }
        #endregion
    }
}
