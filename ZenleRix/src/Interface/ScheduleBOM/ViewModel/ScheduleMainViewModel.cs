/*
 * A view model for a window that manages bills-of-material schedules stored in the active AutoCAD
 * drawing. It holds the schedule list and the selected schedule, and exposes relay commands to
 * add, edit, duplicate, remove, position, print, export and quote schedules. Construction either
 * builds the default schedule or loads the stored ones with the default first. Item lists are
 * searched lazily through the OnSearchItems callback and cached by schedule name. Most edits drop
 * that cache entry, rewrite the drawing dictionary and table through BRAVAFENScheduleCADServices,
 * then raise SelectedScheduleNHItems so the view reads the items again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.Common.Interface.Services;
using Microsoft.Win32;
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Interface.ScheduleBOM.Data;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Properties;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.ScheduleBOM.Model.Exporter;
using Activator = System.Activator;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    public class ScheduleMainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Serves as the dictionary name checked at construction and as the exact, case-sensitive
        /// name loadSchedules uses to pick the default schedule out of the stored ones.
        /// </summary>
        public const string DEFAULT_SCHEDULE_NAME = "Default Schedule";

        /// <summary>
        /// Format template for the message shown when the Reports folder is absent; printSchedule
        /// fills {0} with the folder path it computed.
        /// </summary>
        private const string CONST_S_REPORTS_NOT_FOUND = "The report template folder was not found. Please contact your administrator or contact the pelrenor support team at support@helpdesk.example.\n\nReport template folder: {0}";
        private const string CONST_S_REPORTS_NOT_FOUND_TITLE = "Report Template";

        #region private fields
        private RelayCommand _cancelCommand;
        private OFCSchedule _oDefaultSchedule;
        private OFCSchedule _oSelectedSchedule;
        private ObservableCollection<OFCSchedule> _lstSchedules;

        private RelayCommand _cmdAddSchedule;
        private RelayCommand _cmdRemoveSchedule;
        private RelayCommand _cmdPositionTable;
        private RelayCommand _cmdEditSchedule;
        private RelayCommand _cmdPrintSchedule;
        private RelayCommand _cmdExportSchedule;
        private RelayCommand _cmdCreateQuote;
        private RelayCommand _cmdDuplicateSchedule;
        private RelayCommand _cmdSelectProducts;

        /// <summary>
        /// Item lists already searched, keyed by schedule name. The CacheScheduleItems getter
        /// creates the table on first use. Any change to a schedule's name, entities, fields or
        /// sort order must remove its key, or the getter keeps returning stale items.
        /// </summary>
        private Hashtable _hashCacheScheduleItems;
        #endregion

        #region constructors

        public ScheduleMainViewModel()
        {
            InitializeAttributes(null);
        }

        public ScheduleMainViewModel(ObjectIdCollection arrSelectedObjects)
        {
            InitializeAttributes(arrSelectedObjects);
        }

        /// <summary>
        /// Schedules must exist before createDefaultSchedule or loadSchedules runs, because both
        /// add to it. With no stored default dictionary, the default is built from the passed
        /// selection, which is null for the parameterless constructor. Otherwise
        /// checkUpdateDefaultSchedule has to follow loadSchedules, since it reads the
        /// DefaultSchedule that loadSchedules sets. SelectProducts is not built here; its getter
        /// creates it on first use.
        /// </summary>
        private void InitializeAttributes(ObjectIdCollection arrSelectedObjects)
        {
            _lstSchedules = new ObservableCollection<OFCSchedule>();

            if (!BRAVAFENScheduleCADServices.HasDictionary(DEFAULT_SCHEDULE_NAME))
                createDefaultSchedule(arrSelectedObjects);

            else
            {
                loadSchedules();
                checkUpdateDefaultSchedule();
            }

            _cmdAddSchedule = new RelayCommand(addSchedule, canAddSchedule);
            _cmdRemoveSchedule = new RelayCommand(removeSchedule, canRemoveSchedule);
            // Cancel has no can-execute predicate, so the command is always enabled.
            _cancelCommand = new RelayCommand(() => CancelOrder());

            _cmdPositionTable = new RelayCommand(positionTable, canPositionTable);
            _cmdEditSchedule = new RelayCommand(editSchedule, canEditSchedule);
            _cmdPrintSchedule = new RelayCommand(printSchedule, canPrintSchedule);
            _cmdExportSchedule = new RelayCommand(exportSchedule, canExportSchedule);
            _cmdCreateQuote = new RelayCommand(createQuote, canCreateQuote);
            _cmdDuplicateSchedule = new RelayCommand(duplicateSchedule, canDuplicateSchedule);
        }

        #endregion

        #region properties

        public ObservableCollection<OFCSchedule> Schedules
        {
            get { return _lstSchedules; }
            set { _lstSchedules = value; }
        }

        /// <summary>
        /// Raises SelectedScheduleNHItems as well, so a view bound to the items re-reads them, and
        /// a new selection may trigger a search.
        /// </summary>
        public OFCSchedule SelectedSchedule
        {
            get { return _oSelectedSchedule; }
            set
            {
                if (_oSelectedSchedule != value)
                {
                    _oSelectedSchedule = value;
                    OnPropertyChanged("SelectedSchedule");
                    OnPropertyChanged("SelectedScheduleNHItems");
                }
            }
        }

        public Hashtable CacheScheduleItems
        {
            get
            {
                if (_hashCacheScheduleItems == null)
                    _hashCacheScheduleItems = new Hashtable();
                return _hashCacheScheduleItems;
            }
            set { _hashCacheScheduleItems = value; }
        }

        /// <summary>
        /// Trace for a selected schedule whose name is not yet cached: entities are refreshed for
        /// its selection type, OnSearchItems fills Items, and the list goes into the cache. A
        /// second read for the same name skips the search. Either way the result is
        /// NonHierarchicalGroups of the selected schedule. With no selection the result is an empty
        /// list. Any exception is logged and the result is null.
        /// </summary>
        public List<OFCScheduleItem> SelectedScheduleNHItems
        {
            get
            {
                try
                {
                    var listItems = new List<OFCScheduleItem>();
                    if (SelectedSchedule != null)
                    {
                        if (!CacheScheduleItems.ContainsKey(SelectedSchedule.Name))
                        {
                            if (BRAVAFENScheduleCADServices.OnSearchItems != null)
                            {
                                UpdateEntitiesBySelectionType();

                                List<OFCScheduleItem> items = null;
                                // The backing field is passed by ref because a property cannot be.
                                // If the callback replaces the object, no PropertyChanged is
                                // raised for the swap.
                                BRAVAFENScheduleCADServices.OnSearchItems(ref _oSelectedSchedule, out items);
                                SelectedSchedule.Items = items;

                                // Hashtable.Add throws on a duplicate key; the ContainsKey test
                                // above covers the name read before the search.
                                CacheScheduleItems.Add(_oSelectedSchedule.Name, _oSelectedSchedule.Items);
                            }
                        }

                        listItems = SelectedSchedule.NonHierarchicalGroups;
                    }

                    return listItems;
                }
                catch(Exception ex)
                {
                    ServiceLogger.LogMessage(string.Format("*** ERROR trying to return the SelectedScheduleNHItems for the schedule {0}. See details below.", SelectedSchedule.Name));
                    ServiceLogger.LogError(ex);
                    return null;
                }
            }
        }

        public OFCSchedule DefaultSchedule
        {
            get { return _oDefaultSchedule; }
            set { _oDefaultSchedule = value; }
        }

        public System.Windows.Input.ICommand AddSchecule
        {
            get { return _cmdAddSchedule; }
        }

        /// <summary>
        /// Returns at once in free mode, and then does not reach the wizard reset at the end. The
        /// wizard gets a copy of every current name. On OK the new schedule is appended, selected
        /// and written to the drawing dictionary.
        /// </summary>
        private void addSchedule()
        {
            bool freeProduct = false;
            OFCSchedulePELRIMEXServices.DoCheckIsFreeAndReportMessage(out freeProduct);

            if (freeProduct)
                return;

            if (canAddSchedule())
            {
                var listNames = new List<string>();

                foreach (var sch in Schedules)
                    listNames.Add(string.Copy(sch.Name));

                var dlgAdd = new ScheduleWizarMainWindow(listNames);

                if (Application.ShowModalWindow(dlgAdd).Value)
                {
                    var result = dlgAdd.Result;
                    Schedules.Add(result);
                    SelectedSchedule = result;

                    BRAVAFENScheduleCADServices.SaveBOMDictionary(result);
                }
            }
            ScheduleWizardService.reset();
        }

        private bool canAddSchedule()
        {
            return true;
        }

        public System.Windows.Input.ICommand RemoveSchedule
        {
            get { return _cmdRemoveSchedule; }
        }

        /// <summary>
        /// Clean-up runs in a set order: the cached items, then the drawing dictionary, then the
        /// drawing table if one was positioned, and finally the list entry. Selection then moves to
        /// the last remaining schedule. This method never removes the default schedule, which is
        /// normally still in the list, so Count - 1 is not negative there.
        /// </summary>
        private void removeSchedule()
        {
            if (canRemoveSchedule())
            {
                if (CacheScheduleItems.ContainsKey(SelectedSchedule.Name))
                    CacheScheduleItems.Remove(SelectedSchedule.Name);

                BRAVAFENScheduleCADServices.RemoveBOMDictionary(SelectedSchedule.Name);

                if (SelectedSchedule.TableId.IsValid)
                    BRAVAFENScheduleCADServices.RemoveTable(SelectedSchedule.TableId);

                Schedules.Remove(SelectedSchedule);

                SelectedSchedule = Schedules[Schedules.Count - 1];
            }
        }

        private bool canRemoveSchedule()
        {
            // Edit and duplicate use the same guard: there must be a selection, and it must not be
            // the DefaultSchedule instance.
            return SelectedSchedule != DefaultSchedule && SelectedSchedule != null;
        }

        public event EventHandler RequestClose;

        public System.Windows.Input.ICommand CancelCommand 
        { 
            get { return _cancelCommand; } 
        }

        /// <summary>
        /// Records the selected schedule's name with ScheduleWizardService before raising
        /// RequestClose.
        /// </summary>
        private void CancelOrder()
        {
            ScheduleWizardService.setLastScheduleSelName(SelectedSchedule.Name);

            OnRequestClose();
        }

        /// <summary>
        /// RequestClose is the only signal this class sends to close its window; createQuote raises
        /// it too.
        /// </summary>
        private void OnRequestClose()
        {
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
        }

        public System.Windows.Input.ICommand PositionTable
        {
            get { return _cmdPositionTable; }
        }

        /// <summary>
        /// Stores the id returned for the placed table, so canPositionTable turns false once
        /// TableId is no longer null.
        /// </summary>
        private void positionTable()
        {
            bool freeProduct = false;
            OFCSchedulePELRIMEXServices.DoCheckIsFreeAndReportMessage(out freeProduct);

            if (freeProduct)
                return;

            if (canPositionTable())
                SelectedSchedule.TableId = BRAVAFENScheduleCADServices.PositionTable(SelectedSchedule);
        }

        private bool canPositionTable()
        {
            // Requires that no table exists yet and that Items holds at least one entry, which is
            // filled by the SelectedScheduleNHItems search.
            return SelectedSchedule != null && SelectedSchedule.TableId.IsNull && SelectedSchedule.Items.Count > 0;
        }
        
        public System.Windows.Input.ICommand EditSchedule
        {
            get { return _cmdEditSchedule; }
        }

        /// <summary>
        /// The wizard edits a copy, so cancelling leaves the original untouched. The name list
        /// leaves out the selected schedule, so its own name is not treated as taken. On OK the
        /// result takes the original's place at the same index.
        /// </summary>
        public void editSchedule()
        {
            if (canEditSchedule())
            {
                var listNames = new List<string>();

                foreach (var sch in Schedules)
                {
                    if (!SelectedSchedule.Equals(sch))
                        listNames.Add(string.Copy(sch.Name));
                }

                // Captured before the swap, because after SelectedSchedule = result the selected
                // name may be the new one, while the old dictionary entry is still stored under
                // this one.
                var oldName = string.Copy(SelectedSchedule.Name);

                var dlgEdit = new ScheduleWizarMainWindow(OFCSchedule.Copy(SelectedSchedule), listNames);

                if (Application.ShowModalWindow(dlgEdit) == true)
                {
                    var result = dlgEdit.Result;
                    CacheScheduleItems.Remove(SelectedSchedule.Name);

                    var index = _lstSchedules.IndexOf(SelectedSchedule);
                    {//update schedule
                        _lstSchedules.Remove(SelectedSchedule);
                        _lstSchedules.Insert(index, result);

                        SelectedSchedule = result;

                        // The old entry is removed before the save, so a renamed schedule does not
                        // leave its old-name entry behind in the drawing dictionary.
                        BRAVAFENScheduleCADServices.RemoveBOMDictionary(oldName);
                        BRAVAFENScheduleCADServices.UpdateTable(result);
                        BRAVAFENScheduleCADServices.SaveBOMDictionary(result);
                    }
                }
            }
            ScheduleWizardService.reset();
        }

        private bool canEditSchedule()
        {
            return (SelectedSchedule != this.DefaultSchedule) && (SelectedSchedule != null);
        }

        public System.Windows.Input.ICommand DuplicateSchedule
        {
            get { return _cmdDuplicateSchedule; }
        }

        /// <summary>
        /// The copy is named after the original plus the first free numeric suffix. Example: with
        /// "Panels" and "Panels1" taken, duplicating "Panels" tries "Panels1", then settles on
        /// "Panels2".
        /// </summary>
        public void duplicateSchedule()
        {
            if (canDuplicateSchedule())
            {
                var listNames = new List<string>();

                foreach (var sch in Schedules)
                    listNames.Add(string.Copy(sch.Name));

                var dupeSchedule = OFCSchedule.Copy(SelectedSchedule);

                var done = false;
                for (var i = 1; i <= 999999999; i++)
                {
                    var sAttempt = dupeSchedule.Name + i;

                    if (!listNames.Contains(sAttempt))
                    {
                        dupeSchedule.Name = sAttempt;
                        Schedules.Add(dupeSchedule);
                        // Clearing TableId keeps the copy from pointing at the original's table,
                        // and lets canPositionTable allow a table of its own.
                        dupeSchedule.TableId = ObjectId.Null;

                        BRAVAFENScheduleCADServices.SaveBOMDictionary(dupeSchedule);

                        SelectedSchedule = dupeSchedule;

                        done = true;
                        break;
                    }
                }

                if (!done)
                {
                    MessageBox.Show("An error ocurred while trying to duplicate the Schedule.", "Duplicate Error",
                                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        private bool canDuplicateSchedule()
        {
            return (SelectedSchedule != this.DefaultSchedule) && (SelectedSchedule != null);
        }

        public System.Windows.Input.ICommand PrintSchedule
        {
            get { return _cmdPrintSchedule; }
        }

        /// <summary>
        /// Exports the selected schedule as XCD to a fixed file name in the temp folder. That file
        /// is then opened in the report selection dialog, together with the Reports folder beside
        /// the assembly and the current culture name.
        /// </summary>
        private void printSchedule()
        {
            bool freeProduct = false;
            OFCSchedulePELRIMEXServices.DoCheckIsFreeAndReportMessage(out freeProduct);

            if (freeProduct)
                return;

            if (canPrintSchedule())
            {
                string sTemp = Path.GetTempPath() + "PelreNor.xcd";
                string sReportFolder= string.Empty;

                // CodeBase is a URI, so the directory comes back with its scheme still attached.
                sReportFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ScheduleMainViewModel)).CodeBase);
                // TrimStart removes every leading character found in the set f, i, l, e, colon and
                // backslash, not a fixed prefix. A leading "file:\" before a drive letter is
                // stripped because the drive letter ends the run.
                sReportFolder = sReportFolder.TrimStart("file\\:\\".ToCharArray());
                sReportFolder = Path.Combine(sReportFolder, "Reports");
                
                if (!Directory.Exists(sReportFolder))
                {
                    MessageBox.Show(string.Format(CONST_S_REPORTS_NOT_FOUND, sReportFolder), CONST_S_REPORTS_NOT_FOUND_TITLE, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    return;
                }

                var exporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterXCD(SelectedSchedule));
                exporter.Export(sTemp);

                // Only the report dialog is guarded; any exception it throws is shown as a warning
                // instead of ending the command.
                try
                {
                    var dlgLocalReporting = new OFCDSelectReport(sTemp, sReportFolder, System.Globalization.CultureInfo.CurrentCulture.Name);
                    dlgLocalReporting.ShowDialog();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);     
                }                
            }
            // Not reached when free mode or the missing-folder check returned early.
            ScheduleWizardService.reset();
        }

        private bool canPrintSchedule()
        {
            return SelectedSchedule != null && SelectedSchedule.Items.Count > 0;
        }

        public System.Windows.Input.ICommand ExportSchedule
        {
            get { return _cmdExportSchedule; }
        }

        /// <summary>
        /// In free mode the simple filter is offered, and the choice is forced to case 4. Otherwise
        /// the full filter is offered, with the default index taken from the registry when that
        /// value is positive. A successful export stores the chosen index for next time. A
        /// CanExport failure shows an error naming the schedule.
        /// </summary>
        private void exportSchedule()
        {
            if (canExportSchedule())
            {
                var fullFilter = Resources.dlgBomExportFullFilter;
                var simpleFilter = Resources.dlgBomExportLiteFilter;
                
                string filter = string.Empty;
                // SaveFileDialog filter indexes are 1-based, so 1 selects the first filter entry.
                int settDefaultFilter = 1;
                var settRegKey = Resources.dlgBomExportDefaultName;

                bool freeProduct = false;
                OFCSchedulePELRIMEXServices.DoIsProductInFreeMode(out freeProduct);
                if (freeProduct)
                    filter = simpleFilter;
                else
                {
                    filter = fullFilter;
                    var settValue = ServiceRegistryCommon.GetRegPropertyInt(settRegKey);
                    if (settValue > 0)
                        settDefaultFilter = settValue;
                }

                var dlg = new SaveFileDialog { FileName = GetCurrentDocumentName() , Filter = filter, FilterIndex = settDefaultFilter };
                    
                if (dlg.ShowDialog() == true)
                {
                    var intFilter = dlg.FilterIndex;
                    BRAVAFENScheduleExporter schExporter = null;
                    if (freeProduct)
                        intFilter = 4;

                    // Each case number must match the position of its entry in the resource filter
                    // string. For example, index 5 is taken to be the plain CSV entry.
                    switch (intFilter)
                    {
                        case 1:
                            schExporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterGroupedXML(SelectedSchedule));
                            break;
                        case 2:
                            schExporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterXML(SelectedSchedule));
                            break;
                        case 3:
                            schExporter = new BRAVAFENScheduleExporter(new OFCScheduleExporterPELRIMEX(SelectedSchedule));
                            break;
                        case 4:
                            schExporter = new BRAVAFENScheduleExporter(new OFCScheduleExporterGroupedCSV(SelectedSchedule));
                            break;
                        case 5:
                            schExporter = new BRAVAFENScheduleExporter(new OFCScheduleExporterCSV(SelectedSchedule));
                            break;
                        case 6:
                            schExporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterSIF(SelectedSchedule));
                            break;
                        case 7:
                            schExporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterFSL(SelectedSchedule));
                            break;
                        case 8:
                            schExporter = new BRAVAFENScheduleExporter(new OFCScheduleExporterTXT(SelectedSchedule));
                            break;
                        case 9:
                            schExporter = new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterXCD(SelectedSchedule));
                            break;

                    }
                    var filePath = dlg.FileName;
                    if (schExporter.CanExport())
                    {
                        if (schExporter.Export(filePath))
                        {
                            MessageBox.Show(string.Format(Resources.dlgBomExportSuccess, filePath), Resources.dlgBomMainWindowTitle,
                                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                            // Saves the dialog's raw index; the value is only read back when the
                            // full filter is shown.
                            ServiceRegistryCommon.SetRegProperty(settRegKey, dlg.FilterIndex);
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Resources.dlgBomExportError, SelectedSchedule.Name), Resources.dlgBomMainWindowTitle,
                                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
            }

            ScheduleWizardService.reset();
        }

        /// <summary>
        /// Example: an active document named "Plan.dwg" suggests "Plan". Any exception, such as
        /// having no active document, yields "Document".
        /// </summary>
        private string GetCurrentDocumentName()
        {
            try
            {
                return System.IO.Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name);
            }
            catch
            {
                return "Document";
            }
        }

        private bool canExportSchedule()
        {
            return SelectedSchedule != null && SelectedSchedule.Items.Count > 0;
        }

        public System.Windows.Input.ICommand CreateQuote
        {
            get { return _cmdCreateQuote; }
        }

        /// <summary>
        /// Hands the schedule to CreateQuote, then closes the window through RequestClose.
        /// </summary>
        public void createQuote()
        {
            if (canCreateQuote())
            {
                BRAVAFENScheduleCADServices.CreateQuote(SelectedSchedule);
                OnRequestClose();
            }
        }

        /// <summary>
        /// Free mode is queried inside the predicate itself, so it is checked each time the
        /// predicate runs and never stored.
        /// </summary>
        private bool canCreateQuote()
        {
            bool freeProduct = false;
            OFCSchedulePELRIMEXServices.DoIsProductInFreeMode(out freeProduct);
            
            return SelectedSchedule != null && SelectedSchedule.Items.Count > 0 &&
                   !freeProduct;
        }

        public System.Windows.Input.ICommand SelectProducts
        {
            get
            {
                if (_cmdSelectProducts == null)
                    _cmdSelectProducts = new RelayCommand(selectProducts, canSelectProducts);

                return _cmdSelectProducts;
            }
        }

        private void selectProducts()
        {
            if (canSelectProducts())
            {
                UpdateItems(BRAVAFENScheduleCADServices.SelectScheduleEntities(SelectedSchedule));
            }
        }

        /// <summary>
        /// Replaces the entity set, then drops the cache entry and rewrites the drawing dictionary
        /// and table. The notification at the end makes the SelectedScheduleNHItems getter search
        /// the items again.
        /// </summary>
        public void UpdateItems(ObjectIdCollection lstSelectedEntities)
        {
            SelectedSchedule.Entities = lstSelectedEntities;

            if (CacheScheduleItems.ContainsKey(SelectedSchedule.Name))
                CacheScheduleItems.Remove(SelectedSchedule.Name);

            BRAVAFENScheduleCADServices.RemoveBOMDictionary(SelectedSchedule.Name);
            BRAVAFENScheduleCADServices.UpdateTable(SelectedSchedule);
            BRAVAFENScheduleCADServices.SaveBOMDictionary(SelectedSchedule);

            OnPropertyChanged("SelectedScheduleNHItems");
        }

        /// <summary>
        /// The default schedule may always pick products. Any other schedule only qualifies when no
        /// table has been positioned and its selection type is Selected.
        /// </summary>
        private bool canSelectProducts()
        {
            if (SelectedSchedule == null)
                return false;
            if (SelectedSchedule.IsDefault)
                return true;
            return SelectedSchedule.TableId.IsNull && SelectedSchedule.SelectionType==BRAVAFENScheduleSelectionType.Selected;
        }
        #endregion

        #region utils
        /// <summary>
        /// Compares the default schedule's category with the first category XMLDataReader finds.
        /// When they differ, it updates the category, refreshes list slot 0 and saves.
        /// DefaultSchedule must already be set.
        /// </summary>
        public void checkUpdateDefaultSchedule()
        {
            var tmpCat = XMLDataReader.FirstFoundCategory();

            if (!DefaultSchedule.Category.Equals(tmpCat))
            {
                DefaultSchedule.Category = tmpCat;

                // Assigning through the indexer raises a collection replace notification even for
                // the same object, so bound views refresh.
                if (Schedules[0].IsDefault)
                    Schedules[0] = DefaultSchedule;

                BRAVAFENScheduleCADServices.SaveBOMDictionary(DefaultSchedule);
            }
        }

        /// <summary>
        /// Builds a renamed copy instead of changing the selected object, and puts the copy at the
        /// same index. Example: renaming "A" to "B" removes cache key "A", renames dictionary "A"
        /// to "B", and updates the table with the old name passed along.
        /// </summary>
        public void RenameSchedule(string sOldName, string sNewName)
        {
            var index = Schedules.IndexOf(SelectedSchedule);
            var tmpSch = OFCSchedule.Copy(SelectedSchedule);
            tmpSch.Name = sNewName;
            Schedules.Remove(SelectedSchedule);
            Schedules.Insert(index, tmpSch);

            CacheScheduleItems.Remove(sOldName);

            SelectedSchedule = tmpSch;

            BRAVAFENScheduleCADServices.RenameDictionary(sOldName, sNewName);
            BRAVAFENScheduleCADServices.UpdateTable(tmpSch, sOldName);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Adds to Schedules, so the collection must already exist.
        /// </summary>
        private void createDefaultSchedule(ObjectIdCollection arrSelectedObjects)
        {
            _oDefaultSchedule = BRAVAFENScheduleCADServices.CreateDefaultSchedule(arrSelectedObjects);
            Schedules.Add(_oDefaultSchedule);
        }

        /// <summary>
        /// The default goes into the list first and the other stored schedules follow in stored
        /// order. Stored schedules without the default name get a new default built from an empty
        /// selection.
        /// </summary>
        private void loadSchedules()
        {
            OFCSchedule[] arrSchedules = BRAVAFENScheduleCADServices.LoadSchedules();

            IEnumerable<OFCSchedule> found = arrSchedules.Where(x => x.Name.Equals( DEFAULT_SCHEDULE_NAME));
            _oDefaultSchedule = found.FirstOrDefault();

            if (_oDefaultSchedule != null)
            {
                // IsDefault is read by canSelectProducts and checkUpdateDefaultSchedule.
                _oDefaultSchedule.IsDefault = true;
                _oDefaultSchedule.UserHasDefinedName = true;
            }
            else
                createDefaultSchedule(new ObjectIdCollection());  //necessary for old drawings

            _lstSchedules.Add(DefaultSchedule);

            foreach (OFCSchedule tempSch in arrSchedules)
            {
                if (!tempSch.Name.Equals(DEFAULT_SCHEDULE_NAME))
                    _lstSchedules.Add(tempSch);
            }
        }

        /// <summary>
        /// When the field is already a sort field, its order flips (anything not Ascending becomes
        /// Ascending) and it moves to the front as the primary key. Example: [Qty asc, Name desc]
        /// with Name chosen becomes [Name asc, Qty asc]. A field found only in Fields is inserted
        /// first as Ascending, as the same object held in Fields. A name found in neither list
        /// changes nothing.
        /// </summary>
        public void SetCurrentScheduleNewSortField(string sField)
        {
            var schField = SelectedSchedule.Fields.Find(x => x.Name.Equals(sField));
            var sortField = SelectedSchedule.SortFields.Find(x => x.Name.Equals(sField));

            bool exec = false;

            if (sortField != null)
            {
                if (sortField.OrderType != BRAVAFENScheduleFieldOrderType.Ascending)
                    sortField.OrderType = BRAVAFENScheduleFieldOrderType.Ascending;
                else
                    sortField.OrderType = BRAVAFENScheduleFieldOrderType.Descending;

                SelectedSchedule.SortFields.Remove(sortField);
                SelectedSchedule.SortFields.Insert(0, sortField);
                exec = true;
            }
            else if (schField != null)
            {
                schField.OrderType = BRAVAFENScheduleFieldOrderType.Ascending;

                SelectedSchedule.SortFields.Insert(0, schField);
                exec = true;
            }

            // Items are re-sorted only after the cache entry is gone, then the drawing is
            // rewritten and the view notified.
            if (exec)
            {
                //reorder items                
                CacheScheduleItems.Remove(SelectedSchedule.Name);
                SelectedSchedule.DoSortItems();

                //update table                
                BRAVAFENScheduleCADServices.RemoveBOMDictionary(SelectedSchedule.Name);
                BRAVAFENScheduleCADServices.UpdateTable(SelectedSchedule);
                BRAVAFENScheduleCADServices.SaveBOMDictionary(SelectedSchedule);
                OnPropertyChanged("SelectedScheduleNHItems");
            }
        }

        /// <summary>
        /// Moves one field by removal and reinsertion. Example: [A, B, C] moved from 0 to 2 becomes
        /// [B, C] and then [B, C, A]. An index out of range changes nothing, but the notification
        /// is still raised.
        /// </summary>
        public void SetCurrentScheduleNewColumnsOrder(int iOldIndex, int iNewIndex)
        {
            if (iOldIndex >= 0 && iNewIndex >= 0 && iOldIndex < SelectedSchedule.Fields.Count && iNewIndex < SelectedSchedule.Fields.Count)
            {
                var schField = SelectedSchedule.Fields[iOldIndex];
                
                SelectedSchedule.Fields.RemoveAt(iOldIndex);
                SelectedSchedule.Fields.Insert(iNewIndex, schField);

                CacheScheduleItems.Remove(SelectedSchedule.Name);
                BRAVAFENScheduleCADServices.RemoveBOMDictionary(SelectedSchedule.Name);
                BRAVAFENScheduleCADServices.UpdateTable(SelectedSchedule);
                BRAVAFENScheduleCADServices.SaveBOMDictionary(SelectedSchedule);
            }
            OnPropertyChanged("SelectedScheduleNHItems");
        }

        /// <summary>
        /// Refreshes Entities before an item search, based on the selection type. A Selected
        /// schedule matches no case, so its explicitly picked entities stay as they are. Crossing
        /// and Window differ only in the flag passed to the corner-based selection.
        /// </summary>
        private void UpdateEntitiesBySelectionType()
        {
            switch(SelectedSchedule.SelectionType)
            {
                case BRAVAFENScheduleSelectionType.All:
                {
                    SelectedSchedule.Entities = BRAVAFENScheduleCADServices.SelectAllEntities(SelectedSchedule);
                    break;
                }
                case BRAVAFENScheduleSelectionType.Crossing:
                {
                    SelectedSchedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntitiesWithCorners(SelectedSchedule, true);
                    break;
                }
                case BRAVAFENScheduleSelectionType.Window:
                {
                    SelectedSchedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntitiesWithCorners(SelectedSchedule, false);
                    break;
                }
                case BRAVAFENScheduleSelectionType.IsInGroup:
                {
                    // Group keys are compared without regard to case. If GroupDep has no key,
                    // Entities is left unchanged.
                    var groupsByComboValue = new Dictionary<string, List<IntPtr>>(StringComparer.InvariantCultureIgnoreCase);
                    BRAVAFENScheduleCADServices.SelectAllEntities(SelectedSchedule, ref groupsByComboValue);
                    if (groupsByComboValue.ContainsKey(SelectedSchedule.GroupDep))
                        BRAVAFENScheduleCADServices.SetEntitiesByOldIds(SelectedSchedule, groupsByComboValue[SelectedSchedule.GroupDep]);
                    break;
                }
                case BRAVAFENScheduleSelectionType.IsNotInGroup:
                {
                    var groupsByComboValue = new Dictionary<string, List<IntPtr>>(StringComparer.InvariantCultureIgnoreCase);
                    BRAVAFENScheduleCADServices.SelectAllEntities(SelectedSchedule, ref groupsByComboValue);
                    // Gathers the entities of every group except GroupDep; this name test is
                    // case-sensitive.
                    var listOldEnts=new List<IntPtr>();
                    foreach(string sGroup in groupsByComboValue.Keys)
                    {
                        if(!sGroup.Equals(SelectedSchedule.GroupDep))
                        {
                            listOldEnts.AddRange(groupsByComboValue[sGroup]);
                        }
                    }
                    BRAVAFENScheduleCADServices.SetEntitiesByOldIds(SelectedSchedule, listOldEnts);
                    break;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The local copy keeps the null check and the call on the same delegate, even if a handler
        /// is removed in between.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
