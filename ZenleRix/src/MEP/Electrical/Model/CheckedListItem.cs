/*
 * Wraps a value of any type with a checked flag for binding to check lists, and raises
 * PropertyChanged whenever either one is set.
 */
using System.Linq;
using System.ComponentModel;

namespace ZenleRix.MEP.Electrical.Model
{
    public class CheckedListItem<T> : INotifyPropertyChanged
    {
        #region events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region attributes
        private bool isChecked;
        private T item;
        #endregion

        #region c'tor
        /// <summary>
        /// Leaves IsChecked false and Item at default(T).
        /// </summary>
        public CheckedListItem()
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckedListItem(T item, bool isChecked)
        {
            this.item = item;
            this.isChecked = isChecked;
        }
        #endregion

        #region properties
        /// <summary>
        /// setter and getter for item from type T
        /// </summary>
        public T Item
        {
            get { return item; }
            // Raises the event on every assignment, even when the value is unchanged.
            set 
            { 
                item = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Item"));
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set 
            {
                isChecked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        #endregion
    }
}
