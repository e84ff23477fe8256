/*
 * A WPF window lays out auditorium chairs along baselines and inserts them into the active AutoCAD
 * drawing. The constructor binds the main grid to the shared BRAVAFENAudService.MainChair and
 * creates an OFCAudDlgView helper that owns the baseline paths and the preview database. Choosing
 * a model rebuilds the list of other library models, and choosing an accessory applies it by name
 * to each chair in that list. Update redistributes the chairs along every path and redraws the
 * preview, while Create redistributes the non-manual paths and inserts blocks into the drawing.
 * The insertion point and alignment are kept in static service fields, so the next window opens
 * with them.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Services;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using ZenleRix.Auditorium.Controler;
using ZenleRix.Auditorium.Model;



namespace ZenleRix.Auditorium.View
{
    /// <summary>
    /// Interaction logic for OFCAudMain.xaml
    /// </summary>
    public partial class OFCAudMain : Window
    {
        OFCAudDlgView _objAudiView;

        public OFCAudMain()
        {
            DialogAutoPositioner.AttachPositionerToWindow(this, ServiceMain.UserSettings);

            this.InitializeComponent();

            this._objAudiView = new OFCAudDlgView(this);
            GridMain.DataContext = BRAVAFENAudService.MainChair;
            _Preview.InitDrawingControl();

            _objAudiView.SelPtInsertion = BRAVAFENAudService.IsertPt;
            _objAudiView.SelAlignment = BRAVAFENAudService.Aligment;
        }

        public OFCAudDlgView ObjAudiView
        {
            get { return _objAudiView; }
            set { _objAudiView = value; }
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // A cleared selection (index -1) is forced back to the first item, so a combo using
            // this handler never stays without a choice.
            if (cb.SelectedIndex == -1)
                cb.SelectedIndex = 0;
        }

        private void cb_AccessSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                OFCAudAccessory objAccessory = e.AddedItems[0] as OFCAudAccessory;
                if (objAccessory != null)
                {
                    foreach (OFCAudChair objChair in lvDistrib.ItemsSource)
                    {
                        // Accessories are matched by name, ignoring case in the current culture,
                        // so choosing "Tablet" selects a chair's "tablet" entry. Chairs that have
                        // no matching accessory keep their current one.
                        var objTags = from objTag in objChair.SourceAccessory where objTag.Name.Equals(objAccessory.Name, StringComparison.CurrentCultureIgnoreCase) select objTag;
                        if (objTags.Count() > 0)
                        {
                            var objTag = objTags.First();
                            objChair.SelectedAccessory = objTag;
                        }
                    }
                }
            }
        }

        private void cbModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cb_SelectionChanged(sender, e);

            var objItems = new System.Collections.ObjectModel.ObservableCollection<OFCAudChair>();

            // Chairs are cached per ProductID in DicNonSelModel, so their settings survive model
            // changes. For models A, B and C with B selected, all three are cached and only A and
            // C are listed.
            foreach (OFCAudModel objModel in BRAVAFENAudService.MainChair.SelectedLibrary.ListModels)
            {
                if (!BRAVAFENAudService.DicNonSelModel.ContainsKey(objModel.ProductID))
                    BRAVAFENAudService.DicNonSelModel.Add(objModel.ProductID, new OFCAudChair(objModel));

                if (BRAVAFENAudService.MainChair.SelectedModel != objModel)
                    objItems.Add(BRAVAFENAudService.DicNonSelModel[objModel.ProductID]);
            }

            lvDistrib.ItemsSource = objItems;

            // Reapplying the stored accessory index lets cb_AccessSelectionChanged push that
            // accessory onto the rebuilt list when the selection changes.
            cbAccess.SelectedIndex = BRAVAFENAudService.MainChair.IndexAccessory;
        }

        private void btAtualize_Click(object sender, RoutedEventArgs e)
        {
            string sRadiusMin = "";
            int nCount = 0;
            // nCount numbers the baselines from 1 for the message. Each path is still distributed
            // even when its radius fails the check, and the check only adds it to the report.
            foreach (OFCAudPath objPath in _objAudiView.LstPaths)
            {
                nCount++;
                if (!BRAVAFENAudService.CheckArcMinIsValid(objPath))
                {
                    // The "#.##" format rounds to two decimals and drops a leading zero, so 12.345
                    // shows as "12.35" and 0.5 as ".5".
                    sRadiusMin += String.Format("\"Baseline {0}\" with radius {1}\n", nCount, objPath.ArcMin.ToString("#.##"));
                }
                _objAudiView.AutomaticDistribute(objPath);
            }
            _objAudiView.AtualizePreview();
            if (sRadiusMin != "")
            {
				MessageBox.Show($"The following baseline(s):\n\n{sRadiusMin}\n Will not be considered, because its radius are smaller than the minimum radius ({BRAVAFENAudService.MainChair.SelectedLibrary.ArcMin.ToString("#.##")}) of the selected library.", "Radius not allowed", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
        }

        private void btCreate_Click(object sender, RoutedEventArgs e)
        {
            // Closing first raises Window_Closed, which disposes the preview database. The
            // insertion below writes only into the active document's database.
            this.Close();

            Database objDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            // The destination is the active document's own Database, so it is left open here.
            Autodesk.AutoCAD.DatabaseServices.Database objDestDB = objDB;
            {
                foreach (OFCAudPath objPath in _objAudiView.LstPaths)
                {
                    // Paths marked manual keep their hand-placed chairs, and only automatic paths
                    // are redistributed before insertion.
                    if (!objPath.IsManual)
                        _objAudiView.AutomaticDistribute(objPath);
                }

                BRAVAFENAudService.InsertBlocks(objDB, _objAudiView.LstPaths, false);
            }

            _objAudiView.WriteLine();
            // The trailing space acts as Enter for the REGEN command, which is queued to run after
            // the current command returns.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("_REGEN ", false, false, false);
        }

        private void btCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btInsIndv_Click(object sender, RoutedEventArgs e)
        {
            OFCAudInsertInd objWindow = new OFCAudInsertInd();
            objWindow.Owner = this;
            objWindow.ShowDialog();
        }

        private void Quantity_Click(object sender, RoutedEventArgs e)
        {
            OFCAudQuant objWindow = new OFCAudQuant();
            objWindow.Owner = this;
            objWindow.ShowDialog();
        }

        private void rbInsertion_Checked(object sender, RoutedEventArgs e)
        {
            if (_objAudiView != null)
            {
                // The choice is written back to the static service field that the constructor
                // reads, so it carries over to the next window.
                BRAVAFENAudService.IsertPt = this.ObjAudiView.SelPtInsertion;
                _objAudiView.AtualizePreview();
            }
        }

        private void cbAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_objAudiView != null)
            {
                // The alignment is stored as the combo's index, not as a value, so reordering the
                // combo items changes the meaning of saved values.
                BRAVAFENAudService.Aligment = (sender as ComboBox).SelectedIndex;
                _objAudiView.AtualizePreview();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The preview database is disposed when the window closes, so the helper view cannot
            // drive a preview after that.
            _objAudiView.DbPreview.Dispose();
        }

        private void btIlumAdd_Click(object sender, RoutedEventArgs e)
        {
            OFCAudIlumId objWindow = new OFCAudIlumId();
            objWindow.Owner = this;
            objWindow.ShowDialog();
        }

        private void btnMinimize_Clicked(object sender, RoutedEventArgs e)
        {
           this.WindowState = WindowState.Minimized;
        }

        private void btnChangeWindowSize_Clicked(object sender, RoutedEventArgs e)
        {
            // A minimized window matches neither branch and is left unchanged.
            if (this.WindowState == WindowState.Normal)
                this.WindowState = WindowState.Maximized;
            else if (this.WindowState == WindowState.Maximized)
                this.WindowState = WindowState.Normal;
        }

    }
}
