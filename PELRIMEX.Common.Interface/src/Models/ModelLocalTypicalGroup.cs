/*
 * Adds change notification to a local typical group for views. Name, Typicals and ReloadTypicals
 * hide the base members with new, so notifications are raised only when code uses a
 * ModelLocalTypicalGroup reference. Calls made through an ALocalTypicalGroup reference bypass
 * them. IsEditing is view state with no base counterpart.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface.Models
{    
    public class ModelLocalTypicalGroup : ALocalTypicalGroup, INotifyPropertyChanged
    {
        #region MEMBERS

        private bool _bIsEditing;

        #endregion

        #region CONSTRUCTORS

        public ModelLocalTypicalGroup(string sNumber, string sName)
            : base(sNumber, sName)
        {
        }

        #endregion

        #region METHODS

        public new void ReloadTypicals()
        {
            base.ReloadTypicals();
            // Typicals returns the base collection, so this event tells bindings to read it again
            // after the reload.
            FirePropertyChanged("Typicals");
        }

        #endregion

        #region ATRIBUTES

        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {  
                // The event fires even when the new name equals the old one.
                base.Name = value;
                FirePropertyChanged("Name");
            }
        }

        public new ReadOnlyObservableCollection<ALocalTypical> Typicals
        {
            get
            {
                return base.Typicals;
            }
        }

        public bool IsEditing
        {
            get
            {
                return _bIsEditing;
            }
            set
            {
                // There is no equality check, so every assignment raises IsEditing.
                _bIsEditing = value;
                FirePropertyChanged("IsEditing");
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string sPropertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion
    }
}
