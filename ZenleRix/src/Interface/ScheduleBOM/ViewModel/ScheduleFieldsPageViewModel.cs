using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Interface.ScheduleBOM.Data;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Properties;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    /// <summary>
    /// Manages the fields selection
    /// </summary>
    public class ScheduleFieldsPageViewModel : ScheduleWizardPageViewModelBase
    {
        #region Class Members

        private ObservableCollection<OFCScheduleField> _lstSelectedFields;
        private ObservableCollection<OFCScheduleField> _lstAvailableFields;

        private RelayCommand _cmdAddField;
        private RelayCommand _cmdRemField;

        #endregion

        #region Class Constructor

        public ScheduleFieldsPageViewModel(OFCSchedule objSchedule, ScheduleWizardRunMode eMode) : base(objSchedule, eMode) 
        {
            // This rebuilds both lists whenever the category changes, dropping the current
            // selection in favour of the schedule contents. It stays subscribed until Dispose.
            ScheduleWizardService.CategoriesChanged += new EventHandler(OnBuildFieldsList);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets de list of selected fields
        /// </summary>
        public ObservableCollection<OFCScheduleField> SelectedFields
        {
            get 
            {
                if (_lstSelectedFields == null)
                {
                    // The first read builds both lists together, which also fills Schedule.Fields.
                    buildFieldsList();
                }
                else
                {
                    // Every read after the first copies the current selection into
                    // Schedule.Fields, so the schedule always follows the list order shown to the
                    // user.
                    updateScheduleFields();
                }

                return _lstSelectedFields;
            }
        }

        /// <summary>
        /// Gets the list of available fields
        /// </summary>
        public ObservableCollection<OFCScheduleField> AvailableFields
        {
            get 
            {
                if (_lstAvailableFields == null)
                {
                    buildFieldsList();
                }
                else
                {
                    updateScheduleFields();
                }

                return _lstAvailableFields;
            }
        }

        /// <summary>
        /// Gets the list of selected fields from the available
        /// </summary>
        public List<OFCScheduleField> SelectedAvailableFields
        {
            get 
            {
                List<OFCScheduleField> lstFields = new List<OFCScheduleField>();
                // This assumes the lists were built by a read of SelectedFields or AvailableFields
                // beforehand.
                foreach (OFCScheduleField oCurrField in _lstAvailableFields)
                {
                    if (oCurrField.IsSelected)
                    {
                        lstFields.Add(oCurrField);
                    }
                }
                return lstFields;
            }
        }

        /// <summary>
        /// Gets the list of selected fields from the selected
        /// </summary>
        public List<OFCScheduleField> SelectedSelFields
        {
            get
            {
                List<OFCScheduleField> lstFields = new List<OFCScheduleField>();
                foreach (OFCScheduleField oCurrField in _lstSelectedFields)
                {
                    if (oCurrField.IsSelected)
                    {
                        lstFields.Add(oCurrField);
                    }
                }
                return lstFields;
            }
        }

        /// <summary>
        /// Get the dialog name
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.dlgBomSelectFields; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command that adds the selected fields
        /// </summary>
        public ICommand AddField
        {
            get
            {
                if (_cmdAddField == null)
                {
                    // WPF re-queries canAddSelectedField to enable the command, so the button
                    // stays disabled until an available field is highlighted.
                    _cmdAddField = new RelayCommand(addSelectedField, canAddSelectedField);
                }
                return _cmdAddField;
            }
        }

        /// <summary>
        /// Add the selected fields to the selected fields collection
        /// </summary>
        private void addSelectedField()
        {
            if (canAddSelectedField())
            {
                foreach (OFCScheduleField oCurrField in SelectedAvailableFields)
                {
                    _lstSelectedFields.Add(oCurrField);
                }

                // The foreach takes one fresh list from SelectedAvailableFields, so removing from
                // _lstAvailableFields inside the loop does not disturb the enumeration. Moved
                // fields keep IsSelected set, so they stay highlighted in the other list.
                foreach (OFCScheduleField oCurrField in SelectedAvailableFields)
                {
                    _lstAvailableFields.Remove(oCurrField);
                }

                updateScheduleFields();
            }
        }

        /// <summary>
        /// Checks if fields can be added
        /// </summary>
        /// <returns>true if there are selected item, false otherwise</returns>
        private bool canAddSelectedField()
        {
            return SelectedAvailableFields.Count > 0;
        }

        /// <summary>
        /// Gets the command that removes the selected fields
        /// </summary>
        public ICommand RemField
        {
            get
            {
                if (_cmdRemField == null)
                {
                    _cmdRemField = new RelayCommand(remSelectedField, canRemSelectedField);
                }
                return _cmdRemField;
            }
        }

        /// <summary>
        /// Removes the selected field from the selected fields collection
        /// </summary>
        private void remSelectedField()
        {
            if (canRemSelectedField())
            {
                foreach (OFCScheduleField oCurrField in SelectedSelFields)
                {
                    _lstAvailableFields.Add(oCurrField);
                }

                // Same pattern as in addSelectedField: one snapshot list is enumerated while the
                // source collection shrinks.
                foreach (OFCScheduleField oCurrField in SelectedSelFields)
                {
                    _lstSelectedFields.Remove(oCurrField);
                }

                updateScheduleFields();
            }
        }

        /// <summary>
        /// Checks if fields can be removed
        /// </summary>
        /// <returns>true if there are selected item, false otherwise</returns>
        private bool canRemSelectedField()
        {
            return SelectedSelFields.Count > 0;
        }

        #endregion

        #region Base Management

        /// <summary>
        /// Builds the fields list using the properties defined in the model
        /// </summary>
        protected void buildFieldsList() 
        {
            if (_lstSelectedFields == null) _lstSelectedFields = new ObservableCollection<OFCScheduleField>(); else _lstSelectedFields.Clear();
            if (_lstAvailableFields == null) _lstAvailableFields = new ObservableCollection<OFCScheduleField>(); else _lstAvailableFields.Clear();

            List<OFCScheduleField> lstFields = new List<OFCScheduleField>();
            // If no delegate is registered, lstFields stays empty and both lists come out empty.
            // CheckMessage then blocks the page.
            if (BRAVAFENScheduleCADServices.DoFieldsFromCategory != null)
            {
                lstFields = null;
                BRAVAFENScheduleCADServices.DoFieldsFromCategory(XMLDataReader.FieldClassesFromCategory(ScheduleWizardService.Category), out lstFields);

                // The pre fields always lead the list and the pos fields always close it, around
                // the category fields.
                lstFields.InsertRange(0, OFCScheduleField.CreatePreFields());
                lstFields.InsertRange(lstFields.Count, OFCScheduleField.CreatePosFields());
            }

            // An empty schedule gets the category defaults. A schedule that already has fields
            // gets its saved selection back instead.
            if (Schedule.Fields.Count == 0)
            {
                buildFieldListDefault(lstFields);
            }
            else
            {
                buildFieldListFromSchedule(lstFields);
            }

            updateScheduleFields();
        }
        
        /// <summary>
        /// Builds the fields from the database reading
        /// </summary>
        /// <param name="lstFields">list of fields read from database</param>
        private void buildFieldListFromSchedule(List<OFCScheduleField> lstFields)
        {
            foreach (OFCScheduleField oCurrField in Schedule.Fields)
            {
                // Fields are matched by Name, not by reference. The saved field object is kept in
                // the saved order, and saved fields the category no longer offers are dropped. For
                // example, saved {A, X} against category {A, B} selects A and offers B.
                if (lstFields.Find(x => x.Name.Equals(oCurrField.Name)) != null)
                {
                    _lstSelectedFields.Add(oCurrField);
                }
            }

            foreach (OFCScheduleField oCurrField in lstFields)
            {
                // Anything already in the schedule is kept out of the available list, so no field
                // shows in both lists.
                if (Schedule.Fields.Find(x => x.Name.Equals(oCurrField.Name)) == null)
                {
                    _lstAvailableFields.Add(oCurrField);
                }
            }
        }

        /// <summary>
        /// Builds a default list of fields to place in dialog
        /// </summary>
        /// <param name="lstFields">list of fields read from database</param>
        private void buildFieldListDefault(List<OFCScheduleField> lstFields)
        {
            foreach (OFCScheduleField oCurrField in lstFields)
            {
                if (canInsertDefault(oCurrField.Name))
                {
                    _lstSelectedFields.Add(oCurrField);
                }
                else
                {
                    _lstAvailableFields.Add(oCurrField);
                }
            }
        }

        private bool canInsertDefault(string sFieldName)
        {
            // For products other than MEP, every field is selected by default and the available
            // list starts empty.
            if (!ScheduleWizardService.IsMEPProduct)
            {
                return true;
            }

            // For MEP, these names start in the available list, where the user can still add them
            // by hand. Matching is exact and case-sensitive.
            if (sFieldName.Equals("Group") || sFieldName.Equals("Finishes") || sFieldName.Equals("State") ||
                    sFieldName.Equals("GUID") || sFieldName.Equals("Parent GUID") || sFieldName.Equals("XData") ||
                    sFieldName.Equals("Author_Library") || sFieldName.Equals("Typical") || sFieldName.Equals("Keynote"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update the fields list of the schedule
        /// </summary>
        private void updateScheduleFields()
        {
            Schedule.Fields.Clear();
            // A new list is made so that later edits to _lstSelectedFields reach the schedule only
            // through this method.
            Schedule.Fields = new List<OFCScheduleField>(_lstSelectedFields);
        }

        #endregion

        #region MessageAction Members

        /// <summary>
        /// Shows a message if there are no selected fields, if not continue
        /// </summary>
        /// <returns>True if the selected fields collection contains items,
        /// False if not</returns>
        internal override bool CheckMessage()
        {
            // This reads the property rather than the field, so the lists are built if the page
            // was never displayed.
            if (SelectedFields.Count == 0)
            {
                MessageBox.Show(Resources.dlgBomNoSelectedFieldMsg,
                    Resources.dlgBomNoSelectedFieldCaption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return false;
            }

            return true;
        }

        #endregion

        #region Events Management

        /// <summary>
        /// Rebuilds the field list
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        public void OnBuildFieldsList(object sender, EventArgs e)
        {
            buildFieldsList();
        }
        #endregion
        //<inheritdoc/>
        public override void Dispose()
        {
            // A new delegate on the same instance and method compares equal to the one subscribed,
            // so this unsubscribes the constructor's handler.
            ScheduleWizardService.CategoriesChanged -= new EventHandler(OnBuildFieldsList);
        }
    }
}
