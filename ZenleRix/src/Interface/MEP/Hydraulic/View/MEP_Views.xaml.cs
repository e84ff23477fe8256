/*
 * Renders off-screen thumbnails of a product's 2D block drawing from six directions and lets the
 * user pick one of them. The constructor calls SetBitmap, which opens the product's DWG in a side
 * database and sets up one off-screen device, model and view, then calls SetView once per
 * ViewType. Each SetView call loads the matching block's entities into the view, aims the camera,
 * zooms to their extents, snapshots a 100 by 100 bitmap into _lstMEP_View_Item and clears the view
 * for the next call. The list is the window's DataContext, and picking an item stores its ViewType
 * in View_Type and closes the dialog with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ACCore = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.GraphicsSystem;
using System.Drawing;
using Mgd = Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Markup;
using System.Windows.Interop;
using Acad = Autodesk.AutoCAD.Runtime;
using System.Windows.Threading;
using System.ComponentModel;
using PELRIMEX.Core.Entities;

namespace ZenleRix.Interface.MEP.Hydraulic.View
{
    /// <summary>
    /// Interaction logic for MEP_Views.xaml
    /// </summary>
    /// 
        public partial class MEP_Views : System.Windows.Window
    {
        /// <summary>
        /// Filled by SetView while the constructor runs, so it must be created before SetBitmap is
        /// called; each rendered direction is appended to it as one MEP_View_Item.
        /// </summary>
        private ObservableCollection<MEP_View_Item> _lstMEP_View_Item;
        /// <summary>
        /// Result of the dialog, read through View_Type; it stays TOP unless the user selects an
        /// item, for example when the window is closed with Escape.
        /// </summary>
        private ViewType _enViewType;
        public MEP_Views(IPRODUCT pProd)
        {
            
            InitializeComponent();
            // Created before SetBitmap and bound as DataContext after it, so the window starts out
            // showing the thumbnails already rendered.
            _lstMEP_View_Item = new ObservableCollection<MEP_View_Item>();
            SetBitmap(pProd);
            this.DataContext = _lstMEP_View_Item;
            _enViewType = ViewType.TOP;
        }

       



        /// <summary>
        /// Opens
        /// &lt;Location.Path&gt;\&lt;Author.Number&gt;\&lt;Library.Number&gt;\Graphics\&lt;PartNumber&gt;_2D.dwg;
        /// for example, part P100 gives P100_2D.dwg. When the file doesn't exist no thumbnail is
        /// added. An exception raised while rendering is caught, and the list keeps whichever
        /// thumbnails were added before it.
        /// </summary>
        private void SetBitmap(IPRODUCT pProd)
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Get the graphics manager for this document
            Autodesk.AutoCAD.GraphicsSystem.Manager gsm = doc.GraphicsManager;

            // Create a GraphicsKernel descriptor to request the kind of kernel we want
            Autodesk.AutoCAD.GraphicsSystem.KernelDescriptor desc = new KernelDescriptor();
            desc.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));

            // Create a new GraphicsKernel for our off-screen rendering operations
            Autodesk.AutoCAD.GraphicsSystem.GraphicsKernel kernel = Manager.AcquireGraphicsKernel(desc);

            // Create an off-screen device and a manually regenerated model for this kernel
            Autodesk.AutoCAD.GraphicsSystem.Device offDev = gsm.CreateAutoCADOffScreenDevice(kernel);
            Autodesk.AutoCAD.GraphicsSystem.Model offModel = gsm.CreateAutoCADModel(kernel);

            Autodesk.AutoCAD.GraphicsSystem.Manager.ReleaseGraphicsKernel(kernel);


            // Create a database for the new view
            using (Database db = new Database(false, true))
            {

                // SetView takes the block name from this file name without its extension, so the
                // blocks inside the drawing must be named like P100_2D_TOP.
                string sBlockPath = pProd.Library.Location.Path + "\\" + pProd.Library.Author.Number + "\\" +
                     pProd.Library.Number  + "\\" + "Graphics\\" + pProd.PartNumber + "_2D.dwg";

                if (File.Exists(sBlockPath))
                {
                    // Read the DWG into our database
                    db.ReadDwgFile(sBlockPath, System.IO.FileShare.Read, true, "");
                    try
                    {
                        // All six SetView calls share this device, model and view, and all three
                        // are disposed when rendering ends.
                        using (offDev)
                        {
                            using (offModel)
                            {
                                using (Autodesk.AutoCAD.GraphicsSystem.View view = new Autodesk.AutoCAD.GraphicsSystem.View())
                                {

                                    // The device is sized to 100 by 100 pixels to match the
                                    // snapshot region taken in SetView.
                                    offDev.OnSize(new System.Drawing.Size(100, 100));
                                    offDev.BackgroundColor = Color.White;

                                    // Now add it to the device
                                    offDev.Add(view);

                                    // And update the device
                                    offDev.Update();
                                    // TOP is rendered first, while the view still has its initial
                                    // camera, because SetView sets no camera for TOP; each later
                                    // call sets its own camera.
                                    SetView(offModel, db, sBlockPath, view, ViewType.TOP);
                                    SetView(offModel, db, sBlockPath, view, ViewType.BOTTOM);
                                    SetView(offModel, db, sBlockPath, view, ViewType.LEFT);
                                    SetView(offModel, db, sBlockPath, view, ViewType.RIGHT);
                                    SetView(offModel, db, sBlockPath, view, ViewType.FRONT);
                                    SetView(offModel, db, sBlockPath, view, ViewType.BACK);
                                    // Removes the view from the device before the using blocks
                                    // dispose the view, the model and the device.
                                    offDev.Erase(view);
                                }
                            }
                        }
                    }

                    catch (System.Exception)
                    {
                    }
                }
            }


        }

        /// <summary>
        /// Renders one direction of the drawing into the shared view and appends the snapshot to
        /// _lstMEP_View_Item. The item is labelled with enViewType even when a fallback block
        /// supplied the geometry.
        /// </summary>
        private void SetView(Autodesk.AutoCAD.GraphicsSystem.Model model, Database db, string sBlockPath, 
            Autodesk.AutoCAD.GraphicsSystem.View view, ViewType enViewType)
        {
            // Now extract the blocks it contains
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Open the block table for read
                BlockTable blockTable =
                    tr.GetObject(db.BlockTableId,
                                 OpenMode.ForRead) as BlockTable;
                ObjectIdCollection ids = new ObjectIdCollection();



                string sBlockName = Path.GetFileNameWithoutExtension(sBlockPath);
                string sViewType = "_" + enViewType.ToString();


                // Falls back when the block is missing: RIGHT goes to LEFT, BACK goes to FRONT,
                // and LEFT, FRONT and BOTTOM go to TOP. If TOP is also missing, the transaction is
                // aborted and no thumbnail is added. Example: for P100_2D.dwg and RIGHT, the loop
                // tries P100_2D_RIGHT, then P100_2D_LEFT, then P100_2D_TOP.
                while (!blockTable.Has(sBlockName + sViewType))
                {
                    switch (sViewType)
                    {
                        case "_TOP": tr.Abort(); return;
                        case "_LEFT":
                        case "_FRONT":
                        case "_BOTTOM":
                            sViewType = "_TOP"; break;
                        case "_RIGHT": sViewType = "_LEFT"; break;
                        case "_BACK": sViewType = "_FRONT"; break;
                    }
                }
                sBlockName += sViewType;


                // The loop above exits only once the table has this name, so the lookup finds it.
                BlockTableRecord btr = tr.GetObject(blockTable[sBlockName], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    ids.Add(id);
                }


                // Extents start at zero, but bFlagFirstTime makes the first entity overwrite all
                // six values; after that each value only widens. Example: entities spanning x 2..5
                // and x -1..3 give dMinX -1 and dMaxX 5. A block with no entities leaves both
                // corners at the origin.
                double dMinX = 0, dMinY = 0, dMinZ = 0, dMaxX = 0, dMaxY = 0, dMaxZ = 0;
                bool bFlagFirstTime = true;
                foreach (ObjectId id in ids)
                {
                    Entity e = tr.GetObject(id, OpenMode.ForRead) as Entity;


                    if (e.GeometricExtents.MinPoint.X < dMinX || bFlagFirstTime)
                    {
                        dMinX = e.GeometricExtents.MinPoint.X;
                    }

                    if (e.GeometricExtents.MinPoint.Y < dMinY || bFlagFirstTime)
                    {
                        dMinY = e.GeometricExtents.MinPoint.Y;
                    }

                    if (e.GeometricExtents.MinPoint.Z < dMinZ || bFlagFirstTime)
                    {
                        dMinZ = e.GeometricExtents.MinPoint.Z;
                    }

                    if (e.GeometricExtents.MaxPoint.X > dMaxX || bFlagFirstTime)
                    {
                        dMaxX = e.GeometricExtents.MaxPoint.X;
                    }

                    if (e.GeometricExtents.MaxPoint.Y > dMaxY || bFlagFirstTime)
                    {
                        dMaxY = e.GeometricExtents.MaxPoint.Y;
                    }

                    if (e.GeometricExtents.MaxPoint.Z > dMaxZ || bFlagFirstTime)
                    {
                        dMaxZ = e.GeometricExtents.MaxPoint.Z;
                    }

                    bFlagFirstTime = false;
                    // Entities are added to the view while the transaction is still open; the
                    // commit follows the loop.
                    view.Add(e, model);
                }

                tr.Commit();


                Point3d ptMin = new Point3d(dMinX, dMinY, dMinZ);
                Point3d ptMax = new Point3d(dMaxX, dMaxY, dMaxZ);
                

                // The camera sits at the origin, looks toward the target point and uses the given
                // up vector, so the target's direction picks the side seen; for example, BOTTOM
                // looks along +Z and FRONT looks along +Y. TOP has no case and keeps the view's
                // existing camera.
                switch (enViewType)
                {
                    case ViewType.BOTTOM:
                        view.SetView(new Point3d(), new Point3d(0, 0, 1), new Vector3d(0, -1, 0), 1, 1);
                        break;
                    case ViewType.LEFT:
                        view.SetView(new Point3d(), new Point3d(1, 0, 0), new Vector3d(0, 1, 0), 1, 1);
                        break;
                    case ViewType.RIGHT:
                        view.SetView(new Point3d(), new Point3d(-1, 0, 0), new Vector3d(0, 1, 0), 1, 1);
                        break;
                    case ViewType.FRONT:
                        view.SetView(new Point3d(), new Point3d(0, 1, 0), new Vector3d(0, 0, 1), 1, 1);
                        break;
                    case ViewType.BACK:
                        view.SetView(new Point3d(), new Point3d(0, -1, 0), new Vector3d(0, 0, 1), 1, 1);
                        break;

                }

                // Fits the view to the bounding box collected from the block's entities.
                view.ZoomExtents(ptMin, ptMax);

                Rectangle region = new Rectangle(0, 0, 100, 100);
                // The 100 by 100 region matches the device size set in SetBitmap.
                Bitmap image = view.GetSnapshot(region);
                this._lstMEP_View_Item.Add(new MEP_View_Item(enViewType, image));
                // Clears the entities so the next SetView call starts from an empty view.
                view.EraseAll();
            }
        }
        /// <summary>
        /// Holds the direction picked in ListView_SelectionChanged, or TOP if none was picked.
        /// </summary>
        public ViewType View_Type
        {
            get { return _enViewType; }
            set 
            {
                _enViewType = value; 
            }
        }
        public ObservableCollection<MEP_View_Item> LstMEP_Views
        {
            get 
            { 
                return _lstMEP_View_Item; 
            }
            set 
            { 
                _lstMEP_View_Item = value; 
            }
        }

        /// <summary>
        /// Any selection change ends the dialog with a true result. When the sender is a ListView,
        /// the picked item's ViewType is first copied into View_Type.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView pSenderAsList = sender as ListView;


            if (pSenderAsList!=null) 
            {
                MEP_View_Item select = pSenderAsList.SelectedItem as MEP_View_Item;
                View_Type = select.View_Type;
            }
            this.DialogResult = true;
            this.Close();

        }

        /// <summary>
        /// Escape closes the dialog with a false result and leaves View_Type unchanged.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                this.Close();
            }
        }
    }
}
