/*
 * Backs a styles screen where an author is chosen, then one of that author's libraries, with
 * suggested properties shown as OptionProperty items. The selected author and library are not
 * stored here: they are read from and written to StyleSingleton.Instance, so they are shared with
 * all other code using that singleton. Libraries keeps only entries for which
 * IsPlumbingLibrary("isPlumbling") is true. The property list is rebuilt from the singleton's
 * SuggestedProperties on construction, on each author or library change, and when the
 * nominal_Diameter option changes its DefaultIndex.
 */
#region namespaces
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.Entities;
using PELRIMEX.MEP.Interface.Service;
#endregion

namespace PELRIMEX.MEP.Interface.UInterfaces.Styles.ViewModel
{
    public class StylesVM : INotifyPropertyChanged
    {
        #region fields
        private ObservableCollection<ModelAuthor> _lstAuthors;
        private ObservableCollection<ModelLibrary> _lstLibraries;
        private ObservableCollection<OptionProperty> _lstPropertiesOnlySuggested;
        #endregion


        #region constructors
        public StylesVM(IEnumerable<ModelAuthor> lstAuthors)
        {
            _lstAuthors = new ObservableCollection<ModelAuthor>(lstAuthors);
            // StyleSingleton.Instance.SelectedAuthor must already be set, since the library list
            // is built from it here. lstAuthors must not be null either.
            _lstLibraries = new ObservableCollection<ModelLibrary>(SelectedAuthor.Libraries.Where(x => x.IsPlumbingLibrary("isPlumbling")).ToList());
            UpdateOptionPropertyCollection();
        }

        #endregion

        #region properties
        /// <summary>
        /// Property corresponding to Authors
        /// </summary>
        public ObservableCollection<ModelAuthor> Authors
        {
            get { return _lstAuthors; }
            set
            {
                _lstAuthors = value;
                OnPropertyChanged("Authors");
            }
        }


        /// <summary>
        /// Property corresponding to SelectedAuthor
        /// </summary>
        public ModelAuthor SelectedAuthor
        {
            get
            {
                return StyleSingleton.Instance.SelectedAuthor;
            }
            set
            {
                // Null and the current author are ignored. On a change, the library list is
                // refiltered before the notifications fire, so a view that re-reads Libraries gets
                // the new list. SelectedLibrary is announced so that bound controls read it again
                // from the singleton.
                if (StyleSingleton.Instance.SelectedAuthor != value && value != null)
                {
                    StyleSingleton.Instance.SelectedAuthor = value;
                    _lstLibraries = new ObservableCollection<ModelLibrary>(value.Libraries.Where(x => x.IsPlumbingLibrary("isPlumbling")).ToList());
                    OnPropertyChanged("SelectedAuthor");
                    OnPropertyChanged("Libraries");
                    OnPropertyChanged("SelectedLibrary");
                    UpdateOptionPropertyCollection();
                }
            }
        }


        /// <summary>
        /// Property corresponding to Libraries
        /// </summary>
        public ObservableCollection<ModelLibrary> Libraries
        {
            // Has no setter. Only the SelectedAuthor setter replaces this list, and that setter
            // raises the Libraries notification itself.
            get { return _lstLibraries; }
        }

        /// <summary>
        /// Property corresponding to SelectedLibrary
        /// </summary>
        public ModelLibrary SelectedLibrary
        {
            get
            {
                return StyleSingleton.Instance.SelectedLibrary;
            }
            set
            {
                // Same guard as SelectedAuthor: a null or unchanged library does nothing.
                if (StyleSingleton.Instance.SelectedLibrary != value && value != null)
                {
                    StyleSingleton.Instance.SelectedLibrary = value;
                    UpdateOptionPropertyCollection();
                    OnPropertyChanged("SelectedLibrary");
                    UpdateOptionPropertyCollection();
                }

            }
        }

        #endregion

        #region other properties
        /// <summary>
        /// Property corresponding to PropertiesOnlySuggested
        /// </summary>
        public ObservableCollection<OptionProperty> PropertiesOnlySuggested
        {
            get { return _lstPropertiesOnlySuggested; }
            set
            {
                _lstPropertiesOnlySuggested = value;
                OnPropertyChanged("PropertiesOnlySuggested");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds a fresh collection and swaps it in through PropertiesOnlySuggested, so one
        /// notification covers the whole list. Values and Masks are filled in the same order, so
        /// Masks[i] is the mask of Values[i].
        /// </summary>
        private void UpdateOptionPropertyCollection()
        {

            var collection = new ObservableCollection<OptionProperty>();

            OptionProperty vProperty;
            foreach (GENERIC_PROPERTY genericProperty in StyleSingleton.Instance.SuggestedProperties)
            {
                vProperty = new OptionProperty
                {
                    Id = genericProperty.ID,
                    Name = genericProperty.Name,
                    Category = genericProperty.Category
                };

                foreach (IGENERIC_VALUE value in genericProperty.Values)
                {
                    vProperty.Values.Add(value);
                    vProperty.Masks.Add(value.Mask);
                }

                // The handler is attached only after this assignment, so setting the default index
                // here never reaches OptionPropertyDiameterChanged.
                vProperty.DefaultIndexSilently = genericProperty.DefaultValueIndex;
                vProperty.PropertyChanged += OptionPropertyDiameterChanged;
                collection.Add(vProperty);
            }
            PropertiesOnlySuggested = collection;
        }

        /// <summary>
        /// Reacts only to a DefaultIndex change on the option whose Id is nominal_Diameter. The
        /// rebuild replaces every OptionProperty object, including the one that raised the event.
        /// </summary>
        public void OptionPropertyDiameterChanged(object sender, PropertyChangedEventArgs args)
        {
            if (sender is OptionProperty && args.PropertyName == "DefaultIndex")
            {
                OptionProperty vOption = sender as OptionProperty;
                // The literal is on the left, so a null Id compares as false instead of throwing.
                if ("nominal_Diameter".Equals(vOption.Id))
                {
                    UpdateOptionPropertyCollection();
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Private, so only this class raises PropertyChanged. Nothing happens when no handler is
        /// attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
