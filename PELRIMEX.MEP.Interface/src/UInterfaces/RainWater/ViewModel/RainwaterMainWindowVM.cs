/*
 * View model for the main rainwater window, built around one `OFCRainwaterCalc`. It loads the city
 * lists once, keyed by return time. It maps the return-time options (1, 5, 25 or special) and the
 * chosen reference city onto the calc. Any change to the return time or the special flag goes
 * through `UpdateFields`, which re-raises every dependent property. The commands open the wizard
 * dialog on the calc or on a clone of the selected output and add each accepted result to
 * `RainwaterOutputs`. Export builds the final report and saves it as RTF.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.Rainwater;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.data;
using Resources = PELRIMEX.MEP.Interface.Properties.Resources;
#endregion

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public class RainwaterMainWindowVM : System.ComponentModel.INotifyPropertyChanged
    {
        private OFCRainwaterCalc _objOFCDRainwaterCalc;
        private OFCRainwaterOutput _objOutputSelected;

        /// <summary>
        /// Key is the return time. Whenever `IsSpecial` is false, `ReturnTime` must be a key here,
        /// because `AvailableCities` and `CityName` index the dictionary directly and a missing key
        /// throws `KeyNotFoundException`.
        /// </summary>
        private Dictionary<int, List<OFCCity>> _dicCities;
        #region Commands

        private RelayCommand _cmdInclude;
        private RelayCommand _cmdRemove;
        private RelayCommand _cmdEdit;
        private RelayCommand _cmdCopy;
        private RelayCommand _cmdExport;
        private RelayCommand _cmdClose;
        #endregion

        #region Attributes

        private FlowDocument _mcFlowDoc;
        #endregion

        #region Constructors
        public RainwaterMainWindowVM()
        {
            // Filled once per view model, before any property reads it.
            _dicCities = OFCRainwaterDataParser.ParseCities();
            _objOFCDRainwaterCalc = new OFCRainwaterCalc();
            _cmdInclude = new RelayCommand(include, canInclude);
            _cmdRemove = new RelayCommand(() => { remove(); }, canRemove);
            _cmdEdit = new RelayCommand(() => { edit(); }, canEdit);
            _cmdCopy = new RelayCommand(() => { copy(); }, canCopy);
            _cmdExport = new RelayCommand(() => { export(); }, canExport);
            _cmdClose = new RelayCommand(() => { CancelOrder(); });
            _objOutputSelected = null;
        }
        #endregion


        #region Public properties

        public OFCRainwaterCalc OFCDRainwaterCalc
        {
            get { return _objOFCDRainwaterCalc; }
            set { _objOFCDRainwaterCalc = value; }
        }

        public int ReturnTime
        {
            get { return OFCDRainwaterCalc.ReturnTime; }
            // Setting the return time fires `UpdateFields`, so the option flags, city list and
            // city name are all re-read by the view.
            set { OFCDRainwaterCalc.ReturnTime = value; UpdateFields(); }
        }

        /// <summary>
        /// The three option properties can each be true only while `IsSpecial` is false and
        /// `ReturnTime` matches their value. Setting one to false does nothing. Setting it to true
        /// writes `ReturnTime` and then clears `IsSpecial`, and each of those runs `UpdateFields`.
        /// Example: setting `IsRegularRoof` to true sets `ReturnTime` to 5 and `IsSpecial` to
        /// false, so `IsRegularRoof` now reads true and the other two read false.
        /// </summary>
        public bool IsPavedArea
        {
            get { return (ReturnTime == 1 && IsRegular); }
            set { if (value == true) { ReturnTime = 1; IsSpecial = false; } }
        }

        public bool IsRegularRoof
        {
            get { return (ReturnTime == 5 && IsRegular); }
            set { if (value == true) { ReturnTime = 5; IsSpecial = false; } }
        }

        public bool IsIntolerantRoof
        {
            get { return (ReturnTime == 25 && IsRegular); }
            set { if (value == true) { ReturnTime = 25; IsSpecial = false; } }
        }

        public bool IsSpecial
        {
            get { return _objOFCDRainwaterCalc.IsSpecialReturnTime; }
            set { _objOFCDRainwaterCalc.IsSpecialReturnTime = value; UpdateFields(); }
        }

        public bool IsRegular
        {
            get { return !_objOFCDRainwaterCalc.IsSpecialReturnTime; }
        }

        public int Intensity
        {
            get { return (_objOFCDRainwaterCalc.Intensity); }
            set
            {
                // A negative value is ignored silently, and no notification is raised for it.
                if (value >= 0)
                {
                    _objOFCDRainwaterCalc.Intensity = value;
                    OnPropertyChanged("Outputs");
                }
            }
        }

        public bool IsIntensityChangeEnabled
        {
            // Intensity can be typed in only when no reference city resolves, that is when
            // `CityName` returns the none entry.
            get { return (CityName == Resources.txtRWNone); }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<string> AvailableCities
        {
            get
            {
                // With a special return time the list holds only the none entry. Otherwise it
                // holds the non-null city names for `ReturnTime`, with the none entry inserted at
                // index 0. Example: `ReturnTime` 5 with cities A and B gives [none, A, B].
                List<string> result;
                if (!IsSpecial)
                {
                    result = _dicCities[ReturnTime].Where(s => s.Name != null).Select(s => s.Name).ToList();
                }
                else
                {
                    result = new List<string>();
                }
                result.Insert(0, Resources.txtRWNone);
                return new System.Collections.ObjectModel.ReadOnlyCollection<string>(result);
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<OFCRainwaterOutput> Outputs
        {
            // A new read-only wrapper is created on each read. It wraps the live list, so the view
            // only sees changes when "Outputs" is raised.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<OFCRainwaterOutput>(OFCDRainwaterCalc.RainwaterOutputs); }
        }

        public string CityName
        {
            get
            {
                // The getter has side effects. It looks up the current `ReferenceCity` by name in
                // the list for the current return time. If found, it swaps in that list's
                // instance; if not found, or if the return time is special, it clears
                // `ReferenceCity`. Example: after switching from 5 to 25, a city absent from the
                // 25 list is dropped when `UpdateFields` causes this getter to be read. Every read
                // also raises "Intensity".
                string result = Resources.txtRWNone;
                if (_objOFCDRainwaterCalc.ReferenceCity != null)
                {
                    List<OFCCity> _Cities = IsSpecial ? null : _dicCities[ReturnTime];
                    OFCCity objCity = _Cities == null ? null : _Cities.Find(x => x.Name == _objOFCDRainwaterCalc.ReferenceCity.Name);

                    if (objCity != null)
                    {
                        _objOFCDRainwaterCalc.ReferenceCity = objCity;
                        result = _objOFCDRainwaterCalc.ReferenceCity.Name;
                    }    
                    else
                    {
                        _objOFCDRainwaterCalc.ReferenceCity = null;
                    }
                }
                OnPropertyChanged("Intensity");
                return result;
            }
            set
            {
                // `Find` returns null for a name that is not in the list, so `ReferenceCity` ends
                // up null. A null value or a special return time clears it as well.
                if (!IsSpecial && _dicCities[ReturnTime] != null && value != null)
                {
                    _objOFCDRainwaterCalc.ReferenceCity = _dicCities[ReturnTime].Find(x => x.Name == value);
                }
                else
                {
                    _objOFCDRainwaterCalc.ReferenceCity = null;
                }
                OnPropertyChanged("Intensity");
                OnPropertyChanged("IsIntensityChangeEnabled");
                OnPropertyChanged("Outputs");
            }
        }

        /// <summary>
        /// The setter raises no notification. Code that changes the selection raises
        /// "OutputSelected" itself, as `include` and `edit` do.
        /// </summary>
        public OFCRainwaterOutput OutputSelected
        {
            get { return _objOutputSelected; }
            set { _objOutputSelected = value; }
        }

        public FlowDocument FinalReport
        {
            get
            {
                // A new report is generated on every read, so `export` reads it once into a local
                // variable.
                _mcFlowDoc = OFCDRainwaterCalc.GenerateFinalReport();
                return _mcFlowDoc;
            }
        }
        #endregion

        #region Public Methods
        #region Include
        public ICommand Include
        {
            get { return _cmdInclude; }
        }

        void include()
        {
            if (canInclude())
            {
                // The wizard works on the calc itself. Only a dialog result of true adds `Result`
                // and selects it; false or null leaves the list unchanged.
                RainwaterWizardMainWindow _objWindow = new RainwaterWizardMainWindow(OFCDRainwaterCalc);
                bool? _eResult = _objWindow.ShowDialog();
                if (_eResult.HasValue)
                {
                    if (_eResult.Value)
                    {
                        _objOFCDRainwaterCalc.RainwaterOutputs.Add(_objWindow.Result);
                        OutputSelected = _objWindow.Result;
                        OnPropertyChanged("Outputs");
                        OnPropertyChanged("OutputSelected");
                    }
                }
            }
        }

        bool canInclude()
        {
            return true;
        }
        #endregion

        #region Remove
        public ICommand Remove
        {
            get { return _cmdRemove; }
        }

        void remove()
        {
            if(canRemove())
            {
                OFCDRainwaterCalc.RainwaterOutputs.Remove(OutputSelected);
                OnPropertyChanged("Outputs");
            }
        }

        bool canRemove()
        {
            return (OutputSelected != null);
        }
        #endregion

        #region Edit
        public ICommand Edit
        {
            get { return _cmdEdit; }
        }

        void edit()
        {
            if (canEdit())
            {
                // The wizard edits a clone, so cancelling leaves the selected output untouched. On
                // OK the original is removed and the result is appended, which moves the edited
                // item to the end of the list.
                OFCRainwaterOutput _objToEdit = OFCRainwaterOutput.Clone(OutputSelected);
                RainwaterWizardMainWindow _objWindow = new RainwaterWizardMainWindow(_objToEdit);
                bool? _eResult = _objWindow.ShowDialog();
                if (_eResult.HasValue)
                {
                    if (_eResult.Value)
                    {
                        OFCDRainwaterCalc.RainwaterOutputs.Remove(OutputSelected);
                        OFCDRainwaterCalc.RainwaterOutputs.Add(_objWindow.Result);
                        OutputSelected = _objWindow.Result;
                        OnPropertyChanged("Outputs");
                        OnPropertyChanged("OutputSelected");
                    }
                }
            }
        }

        bool canEdit()
        {
            return (OutputSelected != null);
        }
        #endregion

        #region Copy
        public ICommand Copy
        {
            get { return _cmdCopy; }
        }

        void copy()
        {
            if (canCopy())
            {
                // The clone is appended to the end of the list, and the selection stays on the
                // original.
                _objOFCDRainwaterCalc.RainwaterOutputs.Add(OFCRainwaterOutput.Clone(OutputSelected));
                OnPropertyChanged("Outputs");
            }
        }

        bool canCopy()
        {
            return (OutputSelected != null);
        }
        #endregion
        #region Export
        public ICommand Export
        {
            get { return _cmdExport; }
        }

        void export()
        {
            FlowDocument doc = FinalReport;
            // The method exits with no dialog when there are no outputs or the report is null.
            if (!canExport() || doc == null)
                return;

            System.Windows.Documents.TextRange contentRange = new System.Windows.Documents.TextRange(doc.ContentStart, doc.ContentEnd);
            // If the content cannot be saved as RTF, the method does nothing and shows no message.
            bool result = contentRange.CanSave(DataFormats.Rtf);
            if (result == true)
            {
                Stream fileStream = null;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                try
                {
                    string filter = "RTF Files|*.rtf";
                    int filterIndex = 1;
                    saveFileDialog.FileName = GetCurrentDocumentName();
                    saveFileDialog.Filter = filter;
                    saveFileDialog.FilterIndex = filterIndex;
                    string _filePath = null;
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        _filePath = saveFileDialog.FileName;
                        // `FileMode.Create` overwrites an existing file. Any exception while
                        // creating or saving the file shows the error message with the chosen
                        // name, and the `finally` block closes the stream in both cases.
                        fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                        contentRange.Save(fileStream, DataFormats.Rtf);
                        System.Windows.MessageBox.Show(
                            String.Format(Interface.Properties.Resources.msgSaveSucess, _filePath),
                            Interface.Properties.Resources.dlgRainwaterTitle,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show(
                        String.Format(Interface.Properties.Resources.msgSaveError, saveFileDialog.FileName),
                        Interface.Properties.Resources.dlgRainwaterTitle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
        }

        bool canExport()
        {
            // Export is enabled only when at least one output exists.
            return (OFCDRainwaterCalc.RainwaterOutputs.Count > 0);
        }
        #endregion

        #region RequestClose
        public event EventHandler RequestClose;
        #endregion

        #region Close
        #region CANCEL
        public ICommand Close
        {
            get { return _cmdClose; }
        }

        private void CancelOrder()
        {
            // The view model does not close anything itself. It only raises `RequestClose` for
            // whichever listener owns the window.
            this.OnRequestClose();
        }
        #endregion

        #endregion

        private void OnRequestClose()
        {
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void UpdateFields()
        {
            // Raises every property derived from `ReturnTime` or `IsSpecial`. "CityName" is raised
            // before "IsIntensityChangeEnabled", so the getter has already cleared a city that no
            // longer matches by the time the enabled state is read.
            OnPropertyChanged("IsPavedArea");
            OnPropertyChanged("IsRegularRoof");
            OnPropertyChanged("IsIntolerantRoof");
            OnPropertyChanged("IsSpecial");
            OnPropertyChanged("IsRegular");
            OnPropertyChanged("CityName");
            OnPropertyChanged("AvailableCities");
            OnPropertyChanged("IsIntensityChangeEnabled");
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        // Used to notify the view that a given property has been updated.
        public void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Support Methods

        private string GetCurrentDocumentName()
        {
            try
            {
                string _sResult = String.Empty;
                // The static `OnCurrentDocName` hook fills the name through a ref parameter. With
                // no hook the name stays empty, and if the hook throws, the `txtDocument` resource
                // is used instead.
                if (OFCRainwaterService.OnCurrentDocName != null)
                    OFCRainwaterService.OnCurrentDocName(ref _sResult);
                return _sResult;
            }
            catch
            {
                return Resources.txtDocument;
            }
        }
        #endregion
    }
}
