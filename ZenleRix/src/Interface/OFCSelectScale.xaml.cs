/*
 * Lets the user pick the insertion units (INSUNITS) of the active drawing. InitAndShow builds the
 * window inside the culture override, parents it to the given native window handle, sets the
 * localized title and label, and shows it modally. The constructor loads the drawing's current
 * Insunits into EnScale and makes the window its own data context. The button handler writes
 * EnScale back to the database and closes the window.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.MEP.Interface.Localization;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenleRix.Interface
{
    /// <summary>
    /// Interaction logic for SelectScale.xaml
    /// </summary>
    public partial class OFCSelectScale : Window
    {
        private UnitsValue _enScale;

        public UnitsValue EnScale
        {
            get { return _enScale; }
            set { this._enScale = value; }
        }


        public static void InitAndShow(IntPtr iParentHwnd)
        {

            OFCMEPCultureOverride.Use(() => {


                OFCSelectScale sScale = new OFCSelectScale();
                System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(sScale);
                // Owning the dialog by the host window's handle keeps it in front of that window
                // while it is shown modally.
                wih.Owner = iParentHwnd;

                // The title of the window
                sScale.Title = ZenleRix.Properties.Resources.txtSCTitle;

                sScale.lbScale.Text = ZenleRix.Properties.Resources.txtSCProjectScale;

                sScale.ShowDialog();

            });


        }

        public OFCSelectScale()
        {
            InitializeComponent();
            // The drawing units offered: every INSUNITS value.
            cbScale.ItemsSource = Enum.GetValues(typeof(UnitsValue));

            // The drawing's current units become the initial value, so pressing the button without
            // changing anything rewrites the same value.
            Autodesk.AutoCAD.DatabaseServices.UnitsValue uv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.Insunits;
            EnScale = uv;

            this.DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Database bdRequest = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            // The database is changed only while the document lock is held, and the lock is
            // released before the window closes.
            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // Writes whatever EnScale holds: the unit chosen in cbScale.
                bdRequest.Insunits = this.EnScale;
            }
            this.Close();
        }
    }
}
