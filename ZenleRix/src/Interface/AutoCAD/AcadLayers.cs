/*
 * On construction, fills itself with one AcadLayer per record in the active AutoCAD document's
 * layer table, reading everything inside one transaction. Each layer color is reduced to an RGB
 * triple. ByLayer and ByBlock colors become white, true colors keep their own RGB, and indexed
 * colors are looked up by index, with index 7 mapped to black or white. Constructing it needs an
 * active document, because a null MdiActiveDocument makes the acDoc.Editor access throw.
 */
using System.Collections.ObjectModel;

using Autodesk.AutoCAD.ApplicationServices;

namespace ZenleRix.Interface.AutoCAD
{
    public class AcadLayers : ObservableCollection<AcadLayer>
    {
        public AcadLayers()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb;
            acCurDb = acDoc.Database;

            // The records are opened ForRead and are read only while this transaction is open.
            // That is why each AcadLayer copies plain values and the ObjectId rather than keeping
            // the record.
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.LayerTable acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTable;

                // Enumerating the layer table yields ObjectIds, not records, so each id is opened
                // separately below.
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acLyrTbl)
                {
                    Autodesk.AutoCAD.DatabaseServices.LayerTableRecord acLyrTblRec = acTrans.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTableRecord;
                    Autodesk.AutoCAD.Colors.Color lcolor = acLyrTblRec.Color;
                    // IsByAci is false for true colors and for ByLayer and ByBlock. ByLayer and
                    // ByBlock have no RGB of their own, so they are tested first.
                    if (!lcolor.IsByAci)
                    {
                        if (lcolor.IsByLayer)
                        {
                            // A layer color set ByLayer or ByBlock has no RGB of its own, so both
                            // branches store white.
                            Add(new AcadLayer(acLyrTblRec.Name, 255, 255, 255,
                                !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                acLyrTblRec.ObjectId));
                        }
                        else if (lcolor.IsByBlock)
                        {
                            Add(new AcadLayer(acLyrTblRec.Name, 255, 255, 255,
                                !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                acLyrTblRec.ObjectId));
                        }
                        else
                        {
                            // For a true color, the layer stores the color's own RGB bytes
                            // unchanged.
                            Add(new AcadLayer(acLyrTblRec.Name, lcolor.Red, lcolor.Green, lcolor.Blue,
                                !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                acLyrTblRec.ObjectId));
                        }
                    }
                    else
                    {
                        var colorInd = lcolor.ColorIndex;
                        // Convert.ToByte throws OverflowException for an index outside 0 to 255.
                        byte bInd = System.Convert.ToByte(colorInd);
                        var rgb = Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb(bInd);
                        // The looked-up color is split as 0xRRGGBB. For example, 0xFF8000 gives
                        // red 255, green 128 and blue 0.
                        long blue = (rgb & 0xFF);
                        long green = (rgb & 0xFF00) >> 8;
                        long red = (rgb >> 0x10);

                        // For index 7 the stored color is the opposite shade of the lookup. A
                        // lookup with all channels at or below 128 stores white, and any brighter
                        // lookup, such as 255, 255, 255, stores black.
                        if (colorInd == 7)
                        {
                            // develop dual colour systems for layers that have color 7, white 
                            // when background is black
                            // and black when background is white
                            // with AutoCAD colors we need 2 different RGB for each layer
                            if (red <= 128 && green <= 128 && blue <= 128)
                            {
                                Add(new AcadLayer(acLyrTblRec.Name, 255, 255, 255,
                                   !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                   acLyrTblRec.ObjectId));
                            }
                            else
                            {
                                Add(new AcadLayer(acLyrTblRec.Name, 0, 0, 0,
                                    !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                    acLyrTblRec.ObjectId));
                            }
                        }
                        else
                        {
                            // Casting to byte keeps the low eight bits. The masked green and blue
                            // values always fit in a byte.
                            Add(new AcadLayer(acLyrTblRec.Name, (byte)red, (byte)green, (byte)blue,
                                   !acLyrTblRec.IsOff, acLyrTblRec.IsFrozen, acLyrTblRec.IsLocked,
                                   acLyrTblRec.ObjectId));
                        }

                    }
                }
                // Commit only closes the transaction here, since every object was opened ForRead
                // and nothing was changed.
                acTrans.Commit();
            }
        }
    }
}
