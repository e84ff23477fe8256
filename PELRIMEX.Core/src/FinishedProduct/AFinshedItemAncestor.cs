/*
 * Base for finished-product objects that raise PropertyChanged. Subclasses call
 * FirePropertyChanged with a property name, and nothing is raised while no handler is attached.
 */
using System.ComponentModel;

namespace PELRIMEX.Core.FinishedProduct
{
    /// <summary>
    /// Implements INotifyPropertyChanged and facilitates firing the events.
    /// </summary>
    public abstract class AFinshedItemAncestor : INotifyPropertyChanged
    {
        #region Public declarations
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Protected methods
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
