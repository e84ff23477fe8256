/*
 * A WPF dialog for adding and removing single chairs at the start and end of auditorium row paths.
 * It shows the result in a private preview drawing before anything is applied. The constructor
 * copies each path of the audit view, draws their base lines into its own Database and re-inserts
 * the existing start and end chairs there. The add and remove handlers work on the list of paths
 * held in the Tag of the selected cbLine item, changing both the working path lists and the
 * preview entities. OK copies the working paths back by index, redistributes them and refreshes
 * the main preview; Cancel only closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenleRix.Auditorium.Model;
//Autocad refereces
using Autodesk.AutoCAD.DatabaseServices;
using DatabasePreview;
using ZenleRix.Auditorium.Controler;
using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Services;

namespace ZenleRix.Auditorium.View
{
    /// <summary>
    /// Interaction logic for OFCAudInsertInd.xaml
    /// </summary>
    public partial class OFCAudInsertInd : System.Windows.Window
    {
        private ObjectIdCollection _objIdColl = null;
        /// <summary>
        /// Preview database that holds the base lines and the chair blocks inserted by InsertChair;
        /// it is disposed by both the OK and Cancel handlers.
        /// </summary>
        private Database dbPrev = null;
        /// <summary>
        /// Working copies of the view's paths, in the same order and count as LstPaths, since the
        /// constructor and btOk_Click pair them by index.
        /// </summary>
        private List<OFCAudPath> _lstPaths = null;
        /// <summary>
        /// Bound as DataContext of GridMain; AddChair clones it once per path for every chair
        /// added.
        /// </summary>
        private OFCAudChair _objMainChair = null;
        public OFCAudInsertInd()
        {
            DialogAutoPositioner.AttachPositionerToWindow(this, ServiceMain.UserSettings);
            
            InitializeComponent();

            _objMainChair = BRAVAFENAudService.MainChair.Clone();

            GridMain.DataContext = _objMainChair;
             
            _objIdColl = new ObjectIdCollection();

            _Preview.InitDrawingControl();

            dbPrev = new Database();

            _lstPaths = new List<OFCAudPath>();
            
            OFCAudPath pathClone;
            // Only the original line id, line width and ArcMin are carried over; the clone's chair
            // lists are filled by the loop below.
            foreach (OFCAudPath objPath in BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths)
            {
                pathClone = new OFCAudPath();
                pathClone.ObjIdOrigLine = objPath.ObjIdOrigLine;
                pathClone.LineWidth = objPath.LineWidth;
                pathClone.ArcMin = objPath.ArcMin;
                _lstPaths.Add(pathClone);
            }

            // cbLine is passed here, and the handlers later expect each of its items to carry a
            // List<OFCAudPath> in its Tag.
            BRAVAFENAudService.SetBaseLinesInDB( dbPrev, _lstPaths, cbLine);

            OFCAudChair objChairClone, objChairClone2;
            // Walks the original paths by index and pairs each with _lstPaths[i], built in the
            // same order above.
            for (int i = 0; i < BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths.Count; i++)
            {
                OFCAudPath objOrigPath = BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths[i];
                OFCAudPath objClonepath = _lstPaths[i];

                // Offsets add up the chair widths so each chair starts where the previous one
                // ends; widths 0.5 then 0.6 give offsets 0 and 0.5.
                double dDist = 0;
                foreach (OFCAudChair objChair in objOrigPath.LstStartChairs)
                {
                    objChairClone = objChair.Clone();
                    InsertChair(ref objChairClone, dDist, objClonepath, true);
                    objClonepath.LstStartChairs.Add(objChairClone);
                    dDist = dDist + objChairClone.ConfigWidth;
                }

                dDist = 0;
                foreach (OFCAudChair objChair in objOrigPath.LstEndChairs)
                {
                    objChairClone2 = objChair.Clone();
                    InsertChair(ref objChairClone2, dDist, objClonepath, false);
                    objClonepath.LstEndChairs.Add(objChairClone2);
                    dDist = dDist + objChairClone2.ConfigWidth;
                }
            }
                        
            cbLine.SelectedIndex = 0;
            // The preview control gets a Wblock copy of dbPrev, so later changes to dbPrev show
            // only after SetDB is called again, as every handler does.
            _Preview.SetDB(dbPrev.Wblock());
            _Preview.ZoomExtents();
        }        

        /// <summary>
        /// Recolours the base lines of the paths in the selected item's Tag and reloads the
        /// preview.
        /// </summary>
        private void cbLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            ComboBoxItem cbi = cbLine.SelectedValue as ComboBoxItem;
            List<OFCAudPath> lst = (List<OFCAudPath>)cbi.Tag;
            BRAVAFENAudService.ChangeBaseLineColor(dbPrev, lst);
            _Preview.SetDB(dbPrev.Wblock());            
        }
        
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The preview database is disposed before the working paths are copied back; the copy
            // reads only the path lists.
            dbPrev.Dispose();
            // Relies on _lstPaths matching LstPaths one to one, as built in the constructor.
            for(int i = 0; i < _lstPaths.Count(); i ++)
            {
                BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths[i].CopyElements(_lstPaths[i]);
            }

            foreach (OFCAudPath objPath in BRAVAFENAudService.DlgAudit.ObjAudiView.LstPaths)
            {
                // Each real path is redistributed after its start and end chairs have been
                // replaced.
                BRAVAFENAudService.DlgAudit.ObjAudiView.AutomaticDistribute(objPath);
            }
            BRAVAFENAudService.DlgAudit.ObjAudiView.AtualizePreview();
        }
        
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            dbPrev.Dispose();
        }

        /// <summary>
        /// Any combo wired to this handler snaps back to its first item when its selection becomes
        /// -1.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex == -1)
            {
                cb.SelectedIndex = 0;
                return;
            }
        }

        /// <summary>
        /// Start chairs followed by end chairs of one path; it indexes _lstPaths by cbLine's index
        /// directly, unlike the handlers, which use the item's Tag.
        /// </summary>
        public List<OFCAudChair> LstChair
        {
            get
            {
                List<OFCAudChair> LstALl = new List<OFCAudChair>();
                LstALl.AddRange(_lstPaths[cbLine.SelectedIndex].LstStartChairs);
                LstALl.AddRange(_lstPaths[cbLine.SelectedIndex].LstEndChairs);
                return LstALl;
            }
        }

        private void btAddStart_Click(object sender, RoutedEventArgs e)
        {
            AddChair(true);
        }

        private void btAddEnd_Click(object sender, RoutedEventArgs e)
        {
            AddChair(false);
        }

        private void btRemoveStart_Click(object sender, RoutedEventArgs e)
        {
            RemoveChair(true);
        }

        private void btRemoveEnd_Click(object sender, RoutedEventArgs e)
        {
            RemoveChair(false);
        }

        /// <summary>
        /// For every path of the selected item, drops the last chair on the chosen side from the
        /// preview and from the list; paths with no chair on that side are skipped.
        /// </summary>
        private void RemoveChair(bool bIsToSatart)
        {
            ComboBoxItem cbi = cbLine.SelectedValue as ComboBoxItem;
            List<OFCAudPath> lst = (List<OFCAudPath>)cbi.Tag;
            
            foreach (OFCAudPath objPath in lst)
            {
                List<OFCAudChair> lstChair = new List<OFCAudChair>();
                if (bIsToSatart)
                {
                    lstChair = objPath.LstStartChairs;
                }
                else
                {
                    lstChair = objPath.LstEndChairs;
                }
                
                if (lstChair.Count() == 0)
                {
                    continue;
                }
                
                OFCAudChair objChairToRemove = lstChair.Last();

                // If erasing throws, the transaction is aborted, yet the chair is still removed
                // from its list below.
                using (Transaction tr = dbPrev.TransactionManager.StartTransaction())
                {
                    try
                    {                        
                        foreach (ObjectId id in objChairToRemove.ObjIdColl)
                        {
                            DBObject obj = tr.GetObject(id, OpenMode.ForWrite);
                            obj.Erase();
                        }
                        tr.Commit();
                    }
                    catch (System.Exception)
                    {
                        tr.Abort();
                    }
                }
                               
                if (bIsToSatart)
                {
                    objPath.LstStartChairs.Remove(objChairToRemove);
                }
                else
                {
                    objPath.LstEndChairs.Remove(objChairToRemove);
                }
            }
            _Preview.SetDB(dbPrev.Wblock());
        }

        /// <summary>
        /// Adds one clone of the main chair to the chosen side of every path in the selected item,
        /// or shows a message for a path it does not fit.
        /// </summary>
        private void AddChair(bool bIsToSatart)
        {
            ComboBoxItem cbi = cbLine.SelectedValue as ComboBoxItem;
            List<OFCAudPath> lst = (List<OFCAudPath>)cbi.Tag;
           
            OFCAudChair objChairToAdd;
            
            foreach (OFCAudPath objPath in lst)
            {
                objChairToAdd = _objMainChair.Clone();

                double dTotalWidth = objPath.GetTotalStartEndWidth();
                // The check counts both sides of the path: LineWidth 10 with 9.2 already used and
                // a new chair 0.9 gives 10.1 > 10, so that path is skipped while the others are
                // still processed.
                if ((dTotalWidth + objChairToAdd.ConfigWidth) > objPath.LineWidth)
                {
                    System.Windows.MessageBox.Show(string.Format("This model \"{0}\" does not fit in \"{1}\"", objChairToAdd.SelectedModel.PN, (cbLine.SelectedValue as ComboBoxItem).Content), "Model not fit", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    continue;
                }
                
                double dDistToInsert = 0;
                bool bIsEmpty = true;
                List<OFCAudChair> lstChair = new List<OFCAudChair>();
                if (bIsToSatart)
                {
                    lstChair = objPath.LstStartChairs;
                }
                else
                {
                    lstChair = objPath.LstEndChairs;
                }
                // The new chair is placed after the chairs already on that side, at the sum of
                // their widths.
                foreach (OFCAudChair objOFCAudChair in lstChair)
                {                                     
                    dDistToInsert = dDistToInsert + objOFCAudChair.ConfigWidth;
                    bIsEmpty = false;
                }
                              
                // Individual mode forces Single; otherwise the first chair is Left at the start or
                // Right at the end, and any later chair is Central.
                if (cbIndividual.IsChecked == true)
                {
                    objChairToAdd.ConfigType = ConfigPosition.Single; 
                }
                else if (bIsEmpty == true)
                {
                    if (bIsToSatart)
                    {
                        objChairToAdd.ConfigType = ConfigPosition.Left; 
                    }
                    else
                    {
                        objChairToAdd.ConfigType = ConfigPosition.Right;
                    }
                   
                }
                else
                {
                    objChairToAdd.ConfigType = ConfigPosition.Central; 
                }
                
                dDistToInsert = InsertChair(ref objChairToAdd, dDistToInsert, objPath, bIsToSatart);
               
                              
                if (bIsToSatart)
                {
                    objPath.LstStartChairs.Add(objChairToAdd);
                }
                else
                {
                    objPath.LstEndChairs.Add(objChairToAdd);
                }
            }

            _Preview.SetDB(dbPrev.Wblock());
        }
        
        /// <summary>
        /// Places each block of the chair along the path's preview curve, inserts it into dbPrev
        /// and records the new ids; it returns the offset just past the chair.
        /// </summary>
        private double InsertChair(ref OFCAudChair objChairToAdd, double dDistToInsert, OFCAudPath objPath, bool bIsToSatart)
        {
            if (!bIsToSatart)
            {
                // End-side offsets are negative and counted back from the curve end: offset 0 with
                // width 0.6 becomes -0.6, so the chair spans -0.6 to 0 and its blocks are still
                // laid out forward.
                dDistToInsert = -(dDistToInsert + objChairToAdd.ConfigWidth);
            }
            
            // Clears any ids held earlier so that ObjIdColl lists only what this call inserts,
            // which is exactly what RemoveChair erases.
            objChairToAdd.ObjIdColl.Clear();
            foreach (OFCAudBlock objOfcblk in objChairToAdd.BlockList)
            {                                        
                Point3d ptInsert = new Point3d();
                double dAng = 0;

                double dHalfWidth = 0;

                dHalfWidth = objOfcblk.Width / 2;

                // Each block is centred by moving half its width before and half after: blocks 0.5
                // and 0.6 starting at 0 are centred at 0.25 and 0.8, and 1.1 is returned.
                dDistToInsert = dDistToInsert + dHalfWidth;

                using (Transaction tr = dbPrev.TransactionManager.StartTransaction()) 
                {
                    try
                    {                            
                        DBObject obj = tr.GetObject(objPath.ObjIdPreviewLine, OpenMode.ForRead);
                        Curve curv = obj as Curve;                                
                        
                        // The distance at the end point gives the curve length, used to turn
                        // negative end-side offsets into positions on the curve.
                        double dMaxdist = curv.GetDistAtPoint(curv.EndPoint);
                        
                        double dDists = dDistToInsert;
                        double dDistPt2 = 0;
                        
                        if(!bIsToSatart)
                        {
                            dDists = dMaxdist + dDistToInsert;
                        }
                        
                        // On arcs the distance is mirrored from the end, and the second point is
                        // taken slightly back toward the start. The direction vector therefore
                        // follows the placement direction, as it does for lines.
                        if (obj as Arc != null)
                        {
                            ptInsert = curv.GetPointAtDist(dMaxdist - dDists);
                            dDistPt2 = (dMaxdist - dDists) - 0.00001;
                        }
                        else
                        {
                            ptInsert = curv.GetPointAtDist(dDists);
                            dDistPt2 = dDists + 0.00001;
                        }
                        // The rotation is the angle from the X axis to the short chord at the
                        // insertion point, measured about Z.
                        dAng = Vector3d.XAxis.GetAngleTo(ptInsert.GetVectorTo(curv.GetPointAtDist(dDistPt2)), Vector3d.ZAxis);
                        tr.Commit();
                    }
                    catch (System.Exception)
                    {
                        // On failure ptInsert stays at the origin and the angle at 0, and the
                        // block is still inserted there.
                        tr.Abort();
                    }
                }

                // The service inserts the block into dbPrev through its unmanaged pointer; only
                // non-null resulting ids are recorded.
                OFCAudInsertion objOfcAudinsert = new OFCAudInsertion(objOfcblk, objChairToAdd.SelectedLibrary.GUID, objChairToAdd.GetBlockConfig(objOfcblk.EnTypeBlock));
                objOfcAudinsert.SetPointToTransf(ptInsert);
                objOfcAudinsert.SetAngleToTransf(dAng, Vector3d.ZAxis, ptInsert);
                BRAVAFENAudService.OnRumInsertion(dbPrev.UnmanagedObject, objOfcAudinsert);
                if (objOfcAudinsert.ObjID != ObjectId.Null)
                {
                    objChairToAdd.ObjIdColl.Add(objOfcAudinsert.ObjID);
                }
                dDistToInsert = dDistToInsert + dHalfWidth;
            }
            return dDistToInsert;
        }
    }
}
