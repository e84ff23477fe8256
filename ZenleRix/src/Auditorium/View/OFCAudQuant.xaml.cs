/*
 * Edits the chair sequence of each auditorium baseline on working copies of the audit view's
 * paths, and shows the result in a drawing preview. The constructor copies the paths, fills the
 * baseline combo and a base-line database, then selects the first baseline. Selecting a baseline
 * first writes the edited chairs back into the previously selected paths, then loads the new
 * baseline's chairs into the bound chair list. Add and Remove edit that list and refresh the
 * part-number legend. OK copies the working paths back by index and refreshes the parent preview,
 * while Cancel drops them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenleRix.Auditorium.Model;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using ZenleRix.Auditorium.Controler;
using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Services;
using DatabasePreview;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.Auditorium.View
{
    /// <summary>
    /// Interaction logic for OFCAudQuant.xaml
    /// </summary>
    public partial class OFCAudQuant : Window
    {
        #region --> Variáveis <--

        /// <summary>
        /// Observable, so rows bound through LstChair update as chairs are inserted, removed or
        /// cleared.
        /// </summary>
        ObservableCollection<OFCAudChair> _lstChair;
        /// <summary>
        /// Working copies in the same order as the source list, because btOk_Click pairs them by
        /// index.
        /// </summary>
        List<OFCAudPath> _lstPaths;
        /// <summary>
        /// Paths behind the selected baseline entry, which is null until the first selection, so
        /// the first change writes nothing back.
        /// </summary>
        List<OFCAudPath> _lstPathSel;

        /// <summary>
        /// Holds the baseline entities; it is recoloured on selection and its preview lines are
        /// cloned into each rebuilt preview.
        /// </summary>
        Database dbPrev;

        
        #endregion

        #region --> Construtor <--

        public OFCAudQuant()
        {
            DialogAutoPositioner.AttachPositionerToWindow(this, ServiceMain.UserSettings);
            InitializeComponent();
            GridMain.DataContext = this;

            _lstChair = new ObservableCollection<OFCAudChair>();

            _Preview.InitDrawingControl();

            _lstPaths = new List<OFCAudPath>();
            foreach (OFCAudPath p in BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths)
            {
                OFCAudPath p2 = new OFCAudPath();
                // Editing copies leaves the audit view's paths unchanged until OK.
                p2.CopyElements(p);
                _lstPaths.Add(p2);
            }

            dbPrev = new Database();
            BRAVAFENAudService.SetBaseLinesInDB(dbPrev, _lstPaths, cbBLine);
            // Selecting the first entry loads its chairs and colours.
            cbBLine.SelectedIndex = 0;

            _Preview.SetDB(dbPrev.Wblock());
            _Preview.ZoomExtents();
            AtualizePreview();
        }

        #endregion

        #region --> Metodos do botão Ok e Cancelar <--

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            for (int i = 0; i < _lstPaths.Count(); i++)
            {
                // Index i matches because the constructor added one copy per source path in order.
                BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths[i].CopyElements(_lstPaths[i]);
            }
            BRAVAFENAudService.DlgAudit.ObjAudiView.AtualizePreview();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region --> Metodos do botão Add e Remove <--

        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            // Each row button's Tag carries the chair of that row.
            OFCAudChair _chair = (sender as Button).Tag as OFCAudChair;
            int index = LstChair.IndexOf(_chair);

            // Inserting at the chair's own index puts the clone just before it, e.g. a chair at
            // index 2 gets its clone at 2 and moves to 3.
            _lstChair.Insert(index, _chair.Clone());
            AtualizeLegend();
        }

        private void btRemove_Click(object sender, RoutedEventArgs e)
        {
            OFCAudChair _chair = (sender as Button).Tag as OFCAudChair;

            _lstChair.Remove(_chair);
            AtualizeLegend();
        }

        #endregion

        #region --> Propriedades da classe e Combo baseline <--

        public ObservableCollection<OFCAudChair> LstChair
        {
            get { return _lstChair; }
            set { _lstChair = value; }
        }

        private void cbBaseLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Saves edits for the baseline being left, and a multi-path baseline asks first;
            // answering No drops the edits.
            if (_lstPathSel != null)
            {
                if (_lstPathSel.Count == 1)
                {
                    InsertToListPath();
                }
                else
                {
                    MessageBoxResult message = MessageBox.Show("This change will be applied in all Baselines. \n Are you sure to apply this changes?",
                                                                "Change in all Baselines", MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (message == MessageBoxResult.Yes)
                    {
                        InsertToListPath();
                    }
                }
            }

            ComboBoxItem _cbi = cbBLine.SelectedValue as ComboBoxItem;
            // Each combo item's Tag is the list of paths it stands for.
            _lstPathSel = (List<OFCAudPath>)_cbi.Tag;
            BRAVAFENAudService.ChangeBaseLineColor(dbPrev, _lstPathSel);
            AtualizePreview();

            _lstChair.Clear();
            if (_lstPathSel.Count == 1)
            {
                // A single path shows its own chair objects, so row edits change that path's
                // chairs directly.
                foreach (OFCAudChair _chair in _lstPathSel.First().LstAllChairs)
                {
                    _lstChair.Add(_chair);
                }
            }
            else
            {
                // A multi-path baseline starts from one chair built from the main chair's model
                // and accessory.
                OFCAudChair _chair = new OFCAudChair(BRAVAFENAudService.MainChair.SelectedModel);
                _chair.SelectedAccessory = BRAVAFENAudService.MainChair.SelectedAccessory;
                _lstChair.Add(_chair);
            }
            AtualizeLegend();
        }

        private void InsertToListPath()
        {
            foreach (OFCAudPath _path in _lstPathSel)
            {
                OFCAudPath _p2 = new OFCAudPath();

                // Finds the working copy with the same original line; if several match, the last
                // one wins.
                foreach (OFCAudPath p in _lstPaths)
                {
                    if (p.ObjIdOrigLine == _path.ObjIdOrigLine)
                    {
                        _p2 = p;
                    }
                }

                _p2.LstAllChairs.Clear();
                _p2.IsManual = true;

                // Every path in the group receives the same chair objects.
                foreach (OFCAudChair c in _lstChair)
                {
                    // Non-Single chairs become Left when first, Right when last and Central
                    // otherwise, e.g. three chairs give Left, Central, Right; a lone chair passes
                    // the first test and becomes Left.
                    if (c.ConfigType != ConfigPosition.Single)
                    {
                        if (c == _lstChair.First())
                        {
                            c.ConfigType = ConfigPosition.Left;
                        }
                        else if (c == _lstChair.Last())
                        {
                            c.ConfigType = ConfigPosition.Right;
                        }
                        else
                        {
                            c.ConfigType = ConfigPosition.Central;
                        }
                    }
                    _p2.LstAllChairs.Add(c);
                }
            }
        }

        #endregion

        #region --> Atualiza Preview e Legenda <--

        public void AtualizePreview()
        {
            // Disabled during the rebuild so no input lands mid-update.
            this.IsEnabled = false;
            Database db = new Database();
            BRAVAFENAudService.InsertBlocks(db, _lstPaths, true);
            
            // Copies each path's preview line from dbPrev into the new database at the origin,
            // ignoring duplicate records.
            ObjectIdCollection _objIds = new ObjectIdCollection();
            foreach (OFCAudPath p in _lstPaths)
            {
                _objIds.Add(p.ObjIdPreviewLine);
            }
            dbPrev.Wblock(db, _objIds, new Point3d(0, 0, 0), DuplicateRecordCloning.Ignore);
            
            _Preview.SetDB(db);
            _Preview.refreshView();
            this.IsEnabled = true;
        }
        
        public void AtualizeLegend()
        {
            List<String> lstName = new List<string>();
            List<int> lstQtt = new List<int>();

            if(_lstChair.Count ==0)
            {
                lbLegend.Content = "";
                return;
            }

            // Seeded with the first chair's part number and a zero count, so the loop counts that
            // chair as well.
            lstName.Add(_lstChair[0].SelectedModel.PN);
            lstQtt.Add(0);

            foreach (OFCAudChair _chair in _lstChair)
            {
                String name = _chair.SelectedModel.PN;

                // Counts runs of consecutive equal part numbers, not totals, e.g. A, A, B, A gives
                // "2-A, 1-B, 1-A".
                if (lstName[lstName.Count - 1] == name)
                {
                    lstQtt[lstName.Count - 1] += 1;
                    continue;
                }

                lstName.Add(name);
                lstQtt.Add(1);
            }

            {
                String legend = "";
                for (int i = 0; i < lstName.Count(); i++)
                {
                    // A separator goes before every entry except the first.
                    legend += legend == "" ? "" : ", ";
                    legend += lstQtt[i] + "-" + lstName[i];
                }

                lbLegend.Content = legend;
            }
        }

        private void btAtualizePrev_Click(object sender, RoutedEventArgs e)
        {
            // Writes the current chairs into the selected paths before redrawing, so the preview
            // shows unsaved edits.
            InsertToListPath();
            AtualizePreview();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A model change inside a chair row alters part numbers, so the legend is rebuilt.
            AtualizeLegend();
        }
        #endregion
    }
}
