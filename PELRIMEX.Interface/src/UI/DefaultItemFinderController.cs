using System.Windows;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// Decides which buttons the item finder (search in project) shows; an installation overrides it
    /// to hide the ones it does not offer. By default both are shown.
    /// </summary>
    public class DefaultItemFinderController
    {
        #region Methods - Overridable
        public virtual Visibility ButtonFinishesVibility()
        {
            return Visibility.Visible;
        }

        public virtual Visibility ButtonReplaceVibility()
        {
            return Visibility.Visible;
        }
        #endregion
    }
}
