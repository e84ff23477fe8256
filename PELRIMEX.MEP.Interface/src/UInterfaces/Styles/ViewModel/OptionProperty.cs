/*
 * Holds one selectable option: an id, name and category, candidate values with masks, and the
 * index of the default value. Setting DefaultIndex to a new in-range index records it, passes the
 * value at that index to the style singleton as the suggested property for Id, and raises a change
 * notification. DefaultIndexSilently makes the same check but only updates the index. Both ignore
 * unchanged or out-of-range indexes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PELRIMEX.Core.Entities;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.UInterfaces.Styles.ViewModel
{
    public class OptionProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 0, so setting DefaultIndex to 0 on a new option counts as unchanged and passes
        /// nothing to the singleton.
        /// </summary>
        private int defaultIndex;

        public OptionProperty()
        {
            Values = new List<IGENERIC_VALUE>();
            Masks = new List<string>();
        }


        public string Id { get; set; }

        public string Name { get; set; }

        public string Category { get; set; }

        public List<IGENERIC_VALUE> Values { get; set; }

        public List<string> Masks { get; set; }

        /// <summary>
        /// Returns the option itself, so a binding can reach the whole object through a property
        /// path.
        /// </summary>
        public OptionProperty Instance { get { return this; } }

        public int DefaultIndex
        {
            get { return defaultIndex; }

            set
            {
                // Valid indexes run from 0 to Values.Count minus 1: with three values, 2 is
                // accepted while 3 or -1 is ignored.
                if (defaultIndex != value && value >= 0 && value < Values.Count())
                {
                    defaultIndex = value;

                    Service.StyleSingleton.Instance.SetSuggestedProperty(Id, Values[defaultIndex]);

                    this.OnPropertyChanged("DefaultIndex");
                }
            }
        }

        public int DefaultIndexSilently
        {
            set
            {
                // Same bounds check as DefaultIndex, but no suggested property is set and no
                // notification is raised, so bound views keep showing the old index.
                if (defaultIndex != value && value >= 0 && value < Values.Count())
                {
                    defaultIndex = value;
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Notify PropertyChanged listeners
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
