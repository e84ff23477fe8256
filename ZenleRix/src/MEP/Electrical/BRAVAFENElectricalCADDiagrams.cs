/*
 * Draws a panel's single-line diagram into the current AutoCAD space inside one transaction. For
 * each bus bar it draws a circuit table with a schematic line beside every circuit row and the bus
 * bar itself, plus, when there are several buses, each bus's own protection chain. It then adds a
 * main bus joining the buses, a dashed frame with a title, and the incoming supply with its main
 * breaker, neutral and earth connections. CreateUnifilarTable is the public entry point; it sets
 * the shared static oD from the scale first, and most helpers read sizes, layers and text styles
 * from oD, so they must not run before that. Each helper appends its entities to the current space
 * and adds their ids to one ObjectIdCollection passed by reference; at the end those ids become a
 * Group named after the panel, and the group's earlier entities are erased when the diagram is
 * redrawn.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenleRix.AutoCAD;
using ZenleRix.Interface.General.FriendlyEnumValues;
using ZenleRix.Layers;
using ZenleRix.MEP.Electrical.Model;
using ZenleRix.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// Class to help draw a couple of diagrams needed for electrical panels.
    /// </summary>
    public class BRAVAFENElectricalCADDiagrams
    {
        #region Define common variables
        /// <summary>
        /// Set at the start of CreateUnifilarTable from the chosen scale and read by the drawing
        /// helpers for sizes, text heights and styles; being static, it is shared by all calls and
        /// keeps the parameters of the last diagram drawn.
        /// </summary>
        public static OFCElectricalCADDiagramParam oD; // cada desenho vai ter os seus valores escalados
        #endregion
        #region Helper Functions
        /// <summary>
        /// Draws an earth mark hanging below ptG: a closed square of side dSize whose top edge is
        /// centred on ptG, a circle of radius 0.4·dSize at the square's centre, a short stem up and
        /// three horizontal bars shrinking downward. With dSize = 10 and ptG at the origin, the
        /// square spans x −5..5 and y 0..−10, the circle sits at (0,−5) with radius 4, and the bars
        /// are 6, 3 and 1.5 wide at y −5, −6.5 and −8. All pieces go on idLayer and into ents.
        /// </summary>
        private static void DrawGroundSymbol(Transaction tr, BlockTableRecord btr, ref ObjectIdCollection ents, Point3d ptG, double dSize, ObjectId idLayer)
        {
            // Flat XY plane used only to turn the 3D corner points into the 2D vertices a Polyline
            // takes.
            Plane plnDrawing = new Plane(Point3d.Origin, Vector3d.ZAxis);
            // Half of dSize, used as the square's half-width and as the unit for the inner mark's
            // proportions.
            double dGroundPointSearchRadius = dSize / 2;

            // draw polyline
            Point3d p0 = ptG + new Vector3d(+dGroundPointSearchRadius, 0, 0);
            Point3d p1 = ptG + new Vector3d(+dGroundPointSearchRadius, -dSize, 0);
            Point3d p2 = ptG + new Vector3d(-dGroundPointSearchRadius, -dSize, 0);
            Point3d p3 = ptG + new Vector3d(-dGroundPointSearchRadius, 0, 0);

            // Vertices go right-top, right-bottom, left-bottom, left-top, so the closed polyline
            // is the square outline.
            Polyline oBusBar = new Polyline();
            oBusBar.SetDatabaseDefaults();
            oBusBar.LayerId = idLayer;

            oBusBar.AddVertexAt(0, p0.Convert2d(plnDrawing), 0, 0, 0);
            oBusBar.AddVertexAt(1, p1.Convert2d(plnDrawing), 0, 0, 0);
            oBusBar.AddVertexAt(2, p2.Convert2d(plnDrawing), 0, 0, 0);
            oBusBar.AddVertexAt(3, p3.Convert2d(plnDrawing), 0, 0, 0);

            oBusBar.Closed = true;
            ents.Add(btr.AppendEntity(oBusBar));
            tr.AddNewlyCreatedDBObject(oBusBar, true);

            // Diagonal from top-left to bottom-right; only its midpoint, the square's centre, is
            // used.
            LineSegment3d lbus = new LineSegment3d(p3, p1);

            // draw ground symbol
            Point3d midP = lbus.MidPoint;
            // A radius of 0.8 of the half-width leaves a margin of 0.2 of it between the circle
            // and the square's sides.
            Circle cir = new Circle(midP, Vector3d.ZAxis, dGroundPointSearchRadius * 0.8);
            cir.LayerId = idLayer;
            ents.Add(btr.AppendEntity(cir));
            tr.AddNewlyCreatedDBObject(cir, true);

            // H
            Line l3 = new Line(midP, midP + new Vector3d(-dGroundPointSearchRadius * 0.6, 0, 0));
            l3.LayerId = idLayer;
            ents.Add(btr.AppendEntity(l3));
            tr.AddNewlyCreatedDBObject(l3, true);

            Line l3b = new Line(midP, midP + new Vector3d(dGroundPointSearchRadius * 0.6, 0, 0));
            l3b.LayerId = idLayer;
            ents.Add(btr.AppendEntity(l3b));
            tr.AddNewlyCreatedDBObject(l3b, true);

            // Stem rising from the centre by 0.6 of the half-width, above the widest bar formed by
            // the two lines before it.
            Line l3c = new Line(midP, midP + new Vector3d(0, dGroundPointSearchRadius * 0.6, 0));
            l3c.LayerId = idLayer;
            ents.Add(btr.AppendEntity(l3c));
            tr.AddNewlyCreatedDBObject(l3c, true);

            // Middle bar: 0.6 of the half-width wide, placed 0.3 of it below the centre.
            Line l4 = new Line(midP + new Vector3d(-dGroundPointSearchRadius * 0.3, -dGroundPointSearchRadius * 0.3, 0), midP + new Vector3d(dGroundPointSearchRadius * 0.3, -dGroundPointSearchRadius * 0.3, 0));
            l4.LayerId = idLayer;
            ents.Add(btr.AppendEntity(l4));
            tr.AddNewlyCreatedDBObject(l4, true);

            // Bottom bar: half as wide as the middle bar and twice as far below the centre,
            // completing the shrinking bars.
            Line l5 = new Line(midP + new Vector3d(-dGroundPointSearchRadius * 0.15, -dGroundPointSearchRadius * 0.6, 0), midP + new Vector3d(dGroundPointSearchRadius * 0.15, -dGroundPointSearchRadius * 0.6, 0));
            l5.LayerId = idLayer;
            ents.Add(btr.AppendEntity(l5));
            tr.AddNewlyCreatedDBObject(l5, true);
        }

        /// <summary>
        /// Draws a circle on idLayer and, when bHatch is true, fills it with a solid hatch built
        /// from that circle, adding both ids to ents; unfilled circles serve as breaker terminals
        /// and filled ones as bus and connection dots.
        /// </summary>
        private static void DrawCircleWithHatch(Transaction tr, BlockTableRecord btr, ref ObjectIdCollection ents, Point3d ptC, double dRadius, ObjectId idLayer, bool bHatch)
        {
            // draw Circulo
            Circle oCircle = new Circle(ptC, Vector3d.ZAxis, dRadius);
            oCircle.LayerId = idLayer;
            ents.Add(btr.AppendEntity(oCircle));
            tr.AddNewlyCreatedDBObject(oCircle, true);

            // HatchSolid receives the circle after it has been appended and registered with the
            // transaction; the hatch id is collected too, so the fill is grouped and erased
            // together with its circle.
            if (bHatch)
            {
                // Hatch Solid
                ObjectId oHatchId = OFCAcadDrawingUtils.HatchSolid(tr, btr, oCircle, oCircle.LayerId);
                ents.Add(oHatchId);
            }
        }

        /// <summary>
        /// Places a label at ptText with a leader arrow pointing at ptLeader, both on the bus
        /// layer. It is used for the bus product labels beside each bus bar and the main bus. The
        /// text is attached at its bottom-right corner, so it sits left of and above ptText,
        /// wrapped to a width of two row heights.
        /// </summary>
        private static void DrawLeader(Transaction tr, BlockTableRecord btr, ref ObjectIdCollection ents, Point3d ptText, Point3d ptLeader, string sText)
        {
            // draw
            MText oMText = new MText();
            oMText.SetDatabaseDefaults();
            oMText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            oMText.TextStyleId = oD.idTxt1;
            oMText.Location = ptText;
            oMText.Width = oD.dRowHeight * 2;
            oMText.TextHeight = oD.iTextHeight;
            oMText.Attachment = AttachmentPoint.BottomRight;
            oMText.Contents = sText;
            ObjectId oMTextId = btr.AppendEntity(oMText);
            ents.Add(oMTextId);
            tr.AddNewlyCreatedDBObject(oMText, true);

            // add leader
            Leader ldr = new Leader();
            ldr.SetDatabaseDefaults();
            ldr.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            // A Leader draws its arrowhead at the first vertex, so ptLeader gets the arrow and
            // ptText the tail.
            ldr.AppendVertex(ptLeader);
            ldr.AppendVertex(ptText);
            ldr.HasArrowHead = true;
            // Arrow size is twice the bus point radius, equal to the diameter of the filled bus
            // dots.
            ldr.Dimasz = oD.dBusPointRadius * 2;
            ents.Add(btr.AppendEntity(ldr));
            tr.AddNewlyCreatedDBObject(ldr, true);
        }

        /// <summary>
        /// Sizes and fills the table for one bus: a header row, then for each circuit of that bus a
        /// spacing row followed by a circuit row, and for each circuit row it draws the schematic
        /// line to the left through DrawCircuitLine. ptTb is passed by reference and moved down by
        /// the header height and by every row height, so on return the caller's point is at the
        /// table's bottom-left; CreateUnifilarTable relies on that to size the bus bar and to place
        /// the next bus. The returned table is the one passed in.
        /// </summary>
        private static Table FormatTable(OFCElectricalPanel oPanel, int iBus, Transaction tr, ref Table tb, Database db, BlockTable bt, ref ObjectIdCollection ents, ref Point3d ptTb)
        {
            EnumNameConverter enumConverter = new EnumNameConverter();

            // Calculate number of rows
            int iRows = 1 + oPanel.GetBusCircuits(iBus).Count() * 2;// header + one spacing line and one circuit line per circuit
            int iCols = 6;              // circuit, wire section, protection, voltage, power and description

            // Configurar tamanho da tabela
            tb.SetSize(iRows, iCols);
            // A default width for every column; each one is replaced by its own width from oD in
            // the header loop below.
            tb.SetColumnWidth(10);

            // Populate Grid with the TextStrings
            string[,] sTableArray = new string[iRows, iCols];
            double[] dColWidth = new double[iCols];

            // Header row text
            sTableArray[0, 0] = "Circuito";
            dColWidth[0] = oD.dColWidth0;

            sTableArray[0, 1] = "Seção\n(mm²)";
            dColWidth[1] = oD.dColWidth1;

            sTableArray[0, 2] = "Disjunt\n(IN)(A)";
            dColWidth[2] = oD.dColWidth2;

            sTableArray[0, 3] = "Tensão\n(V)";
            dColWidth[3] = oD.dColWidth3;

            sTableArray[0, 4] = "Potência\n(W)";
            dColWidth[4] = oD.dColWidth4;

            sTableArray[0, 5] = "Descrição do\nCircuito";
            dColWidth[5] = oD.dColWidth5;

            // The header row gets its height from oD, and ptTb is later moved down by the same
            // value; the two must stay equal for the circuit lines to meet the middle of their
            // rows.
            tb.Rows[0].Height = oD.dHeaderRowHeight;

            //Change class of header content and width
            for (int c = 0; c < iCols; c++)
            {
                string sCellContent = tb.Cells[0, c].TextString; // Guardar string
                // Header cells take the _HEADER cell style, the header text height and the texts
                // prepared in sTableArray above.
                tb.Cells[0, c].Style = "_HEADER";
                tb.Cells[0, c].TextHeight = oD.iTextHeightHeader;
                tb.Cells[0, c].TextString = sTableArray[0, c];
                tb.Cells[0, c].Alignment = CellAlignment.MiddleCenter;
                tb.Columns[c].Width = dColWidth[c];
            }

            // Unmerge the header row
            tb.UnmergeCells(CellRange.Create(tb, 0, 0, 0, iCols - 1));

            // Moves the running point past the header to the top of row 1.
            ptTb += new Vector3d(0, -oD.dHeaderRowHeight, 0);

            // Fill columns
            int iCircIndex = 0;
            // iCircIndex counts circuits already written and is increased only after a circuit
            // row, so the spacing row before circuit k already reads index k; with n circuits, the
            // index never reaches n inside the loop.
            for (int i = 1; i < iRows; i++)
            {
                // spacing line?
                bool bIsSpacingLine = !(i % 2 == 0);

                // Depends if it is a circuit line or a spacing line
                tb.Rows[i].Height = bIsSpacingLine ? oD.dSpaceRowHeight : oD.dRowHeight;

                // Circuit rows draw their schematic before ptTb moves, so ptTb is still the row's
                // top, and DrawCircuitLine places its line half a row height below it, at the
                // row's vertical middle.
                if (!bIsSpacingLine)
                    DrawCircuitLine(tr, db, ref tb, ptTb, i, oPanel.GetBusCircuits(iBus)[iCircIndex], ref ents);

                // Advances by the height just set for this row, keeping ptTb at the next row's
                // top.
                ptTb += new Vector3d(0, -tb.Rows[i].Height, 0);

                // fill cells for each column
                for (int c = 0; c < iCols; c++)
                {
                    // The _DATA style is applied to spacing and circuit cells alike.
                    tb.Cells[i, c].Style = "_DATA";

                    // Read on spacing rows too, where it is the circuit that follows; only circuit
                    // rows use its values.
                    OFCElectricalPanelCircuit oCirc = oPanel.GetBusCircuits(iBus)[iCircIndex];

                    OFCElectricalPanel oCircPan = null;
                    // A circuit feeding a sub-panel is resolved to that panel only when the static
                    // callback is set and the circuit has exactly one linked entity. The callback
                    // fills oCircPan by reference, and when it does, columns 1, 2 and 4 show the
                    // sub-panel's wire section, main protection and total power instead of the
                    // circuit's own values.
                    if (oCirc.IsPanel && OFCElectricalCADServices.OnCircuitPanelIdToManagedPanel != null && oCirc.Entities.Count == 1)
                    {
                        OFCElectricalCADServices.OnCircuitPanelIdToManagedPanel(oCirc.Entities[0], ref oCircPan);
                    }

                    string sValue = string.Empty;
                    if (!bIsSpacingLine)
                    {
                        switch (c)
                        {
                            case 0:
                                sValue = oCirc.Name;
                                break;
                            case 1:
                                if (oCircPan != null)
                                {
                                    // Format 0.# keeps at most one decimal and drops a zero one:
                                    // 2.5 gives 2.5, 4.0 gives 4 and 2.54 gives 2.5.
                                    sValue = oCircPan.WireSection.ToString("0.#"); ;
                                }
                                else
                                {
                                    sValue = oCirc.WireSection.ToString("0.#");
                                }
                                break;
                            case 2:
                                if (oCircPan != null)
                                {
                                    sValue = oCircPan.MainCurrentProtection.ToString("0.#");
                                }
                                else
                                {
                                    sValue = oCirc.MainCurrentProtection.ToString("0.#");
                                }
                                break;
                            case 3:
                                // The voltage enum is turned into its display name using the
                                // current UI culture; the cast uses as, so a non-string result
                                // leaves null in the cell.
                                sValue = enumConverter.Convert(oPanel.GetBusCircuits(iBus)[iCircIndex].Voltage, oPanel.GetBusCircuits(iBus)[iCircIndex].Voltage.GetType(), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
                                break;
                            case 4:
                                if (oCircPan != null)
                                {
                                    sValue = oCircPan.TotalPower.ToString("0.#"); ;
                                }
                                else
                                {
                                    sValue = oCirc.TotalPower.ToString("0.#");
                                }
                                break;
                            case 5:
                                sValue = oCirc.Description;
                                break;
                        }

                        sTableArray[i, c] = sValue;
                        tb.Cells[i, c].TextString = sTableArray[i, c];
                        tb.Cells[i, c].TextHeight = oD.iTextHeight;
                        tb.Cells[i, c].Alignment = CellAlignment.MiddleCenter;
                    }
                    else
                    {
                        // Spacing rows get no text, a quarter-row text height and hidden side
                        // borders, so they read as gaps between circuit rows.
                        tb.Cells[i, c].TextHeight = oD.dSpaceRowHeight / 4;
                        tb.Cells[i, c].Borders.Left.IsVisible = false;
                        tb.Cells[i, c].Borders.Right.IsVisible = false;
                    }
                }

                if (!bIsSpacingLine)
                    iCircIndex++;
            }

            // This is the same Table instance received by reference; CreateUnifilarTable ignores
            // the return value and keeps using its own variable.
            return tb;
        }

        /// <summary>
        /// Draws a breaker symbol between two terminal points: an unfilled circle at each point, an
        /// arc of radius dBreakerRadius centred midway between them and spanning 10° to 170° (2π/36
        /// is 10°), and pole marks at the arc's top. Callers place the points 2·dBreakerRadius
        /// apart, so the arc's ends fall near the two circles. With dBreakerRadius = 5, each mark
        /// is 4 tall; 1 pole gives one mark at the top, 2 give marks at ±0.5, 3 give marks at −1, 0
        /// and +1, and any other count draws no mark.
        /// </summary>
        private static void DrawMainProtectionArc(Transaction tr, BlockTableRecord btr, ref ObjectIdCollection ents, Point3d ptiCircArc, Point3d ptjCircArc, ObjectId idLayerDR, int iPoles)
        {
            // Draw circle
            DrawCircleWithHatch(tr, btr, ref ents, ptiCircArc, oD.dArcPointsRadius, idLayerDR, false);

            // Draw Arc
            LineSegment3d lArc = new LineSegment3d(ptiCircArc, ptjCircArc);
            Arc arcBreaker = new Arc(lArc.MidPoint, oD.dBreakerRadius, ((2 * Math.PI) / 36) * 1, ((2 * Math.PI) / 36) * 17);
            arcBreaker.LayerId = idLayerDR;
            ents.Add(btr.AppendEntity(arcBreaker));
            tr.AddNewlyCreatedDBObject(arcBreaker, true);

            // Vertical breakers lines
            double dVertLinesDist = oD.dBreakerRadius / 5;
            double dVertLinesDistM = dVertLinesDist / 2;
            double dVertLinesH = dVertLinesDist * 2;

            // For an Arc the parameter is the angle, so halfway between the start and end
            // parameters is 90°, the arc's topmost point.
            Point3d ptPoleCenter = arcBreaker.GetPointAtParameter(arcBreaker.StartParam + ((arcBreaker.EndParam - arcBreaker.StartParam) / 2));

            switch (iPoles)
            {
                // Poles 1 and 3 share the centre mark; 3 adds one mark on each side at one
                // spacing.
                case 1:
                case 3:
                    Line l6 = new Line(ptPoleCenter + new Vector3d(0, dVertLinesH, 0), ptPoleCenter + new Vector3d(0, -dVertLinesH, 0));
                    l6.LayerId = idLayerDR;
                    ents.Add(btr.AppendEntity(l6));
                    tr.AddNewlyCreatedDBObject(l6, true);
                    if (iPoles == 3)
                    {
                        Line l7 = new Line(ptPoleCenter + new Vector3d(-dVertLinesDist, dVertLinesH, 0), ptPoleCenter + new Vector3d(-dVertLinesDist, -dVertLinesH, 0));
                        l7.LayerId = idLayerDR;
                        ents.Add(btr.AppendEntity(l7));
                        tr.AddNewlyCreatedDBObject(l7, true);

                        Line l8 = new Line(ptPoleCenter + new Vector3d(+dVertLinesDist, dVertLinesH, 0), ptPoleCenter + new Vector3d(+dVertLinesDist, -dVertLinesH, 0));
                        l8.LayerId = idLayerDR;
                        ents.Add(btr.AppendEntity(l8));
                        tr.AddNewlyCreatedDBObject(l8, true);
                    }
                    break;
                // Two poles sit half a spacing on either side of the centre, leaving the centre
                // itself empty.
                case 2:
                    Line l4 = new Line(ptPoleCenter + new Vector3d(-dVertLinesDistM, dVertLinesH, 0), ptPoleCenter + new Vector3d(-dVertLinesDistM, -dVertLinesH, 0));
                    l4.LayerId = idLayerDR;
                    ents.Add(btr.AppendEntity(l4));
                    tr.AddNewlyCreatedDBObject(l4, true);
                    Line l5 = new Line(ptPoleCenter + new Vector3d(+dVertLinesDistM, dVertLinesH, 0), ptPoleCenter + new Vector3d(+dVertLinesDistM, -dVertLinesH, 0));
                    l5.LayerId = idLayerDR;
                    ents.Add(btr.AppendEntity(l5));
                    tr.AddNewlyCreatedDBObject(l5, true);
                    break;
            }

            // Draw circle
            DrawCircleWithHatch(tr, btr, ref ents, ptjCircArc, oD.dArcPointsRadius, idLayerDR, false);
        }

        /// <summary>
        /// Draws the supply side to the left of ptMainBus. This covers a filled dot and a first
        /// line, the panel's main breaker labelled with its current, and the incoming line with a
        /// CONDUTOR/SEÇÃO caption and pole marks. It also draws dashed cyan neutral and green earth
        /// paths with boxed labels and a bolt-style earth link between the earth label and the
        /// first line. When the panel feeds sub-panels, it adds a drop from the earth label to an
        /// earth symbol below dBotG. Every position is derived from ptMainBus and oD, walking
        /// leftwards along the chain.
        /// </summary>
        private static void DrawDistributionSystem(Transaction tr, BlockTableRecord btr, ref ObjectIdCollection ents, Point3d ptMainBus, double dBotG, OFCElectricalPanel oPanel)
        {
            ObjectId idLayerDistSystem = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC);
            Plane plnDrawing = new Plane(Point3d.Origin, Vector3d.ZAxis);

            double dGround1LineWidth = oD.dFirstLineDS;
            double dNeutralLineWidth = oD.dSecondLineDS;
            // A quarter of the first line's length; it sets the size of the bends and the short
            // runs at the ends of the neutral and earth paths.
            double dGroundPointSearchRadius = dGround1LineWidth / 4;
            // Constant width given to the neutral and earth polylines.
            double dXsLength = oD.dGroundNeutralLineWidth;


            // Filled dot marking where the supply joins the main bus.
            DrawCircleWithHatch(tr, btr, ref ents, ptMainBus, oD.dBusPointRadius, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);

            Point3d pt1 = ptMainBus;
            Point3d pt2 = pt1 + new Vector3d(-dGround1LineWidth, 0, 0);
            Line oLine1 = new Line(pt1, pt2);
            oLine1.LayerId = idLayerDistSystem;
            ents.Add(btr.AppendEntity(oLine1));
            tr.AddNewlyCreatedDBObject(oLine1, true);

            // draw Main Protection
            ObjectId idLayerDR = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR);
            // The first terminal sits one terminal radius left of the line's end, and the second
            // sits 2·dBreakerRadius further left, the spacing the breaker arc is sized for.
            Point3d ptiCircArc = pt2 + new Vector3d(-oD.dArcPointsRadius, 0, 0);
            Point3d ptjCircArc = ptiCircArc + new Vector3d(-oD.dBreakerRadius * 2, 0, 0);

            DrawMainProtectionArc(tr, btr, ref ents, ptiCircArc, ptjCircArc, idLayerDR, oPanel.Poles);

            // Main protection value
            MText oMPText = new MText();
            oMPText.SetDatabaseDefaults();
            oMPText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT);
            oMPText.TextStyleId = oD.idTxt1;
            // Format # rounds to a whole number and prints nothing for zero: 40.6 gives 41 A, and
            // 0 leaves just A.
            oMPText.Contents = string.Format("{0} A", oPanel.MainProtection.I.ToString("#"));
            // Raised 1.8 breaker radii above the terminals' midpoint, above the arc, whose top is
            // one radius up.
            oMPText.Location = new LineSegment3d(ptiCircArc, ptjCircArc).MidPoint + new Vector3d(0, oD.dBreakerRadius * 1.8, 0);
            oMPText.Attachment = AttachmentPoint.BottomCenter;
            oMPText.TextHeight = oD.iTextHeight;
            ents.Add(btr.AppendEntity(oMPText));
            tr.AddNewlyCreatedDBObject(oMPText, true);

            // Distribution System
            Point3d p3 = ptjCircArc + new Vector3d(-oD.dArcPointsRadius, 0, 0);
            // The incoming line starts one terminal radius past the second breaker terminal and
            // ends dSecondLineDS further left, at p4.
            Point3d p4 = p3 + new Vector3d(-dNeutralLineWidth, 0, 0);
            Line lDS = new Line(p3, p4);
            lDS.LayerId = idLayerDistSystem;
            ents.Add(btr.AppendEntity(lDS));
            tr.AddNewlyCreatedDBObject(lDS, true);

            // Distribution System Text
            MText oDSText = new MText();
            oDSText.SetDatabaseDefaults();
            oDSText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT);
            oDSText.TextStyleId = oD.idTxt1;
            oDSText.Contents = "CONDUTOR:\nSEÇÃO:";
            // Anchored middle-left at p4, the far left end of the incoming line.
            oDSText.Location = p4;
            oDSText.Attachment = AttachmentPoint.MiddleLeft;
            oDSText.TextHeight = oD.iTextHeightHeader;
            ents.Add(btr.AppendEntity(oDSText));
            tr.AddNewlyCreatedDBObject(oDSText, true);

            // Draw distribution system symbol:
            LineSegment3d oDSLine = new LineSegment3d(p3, p4);
            ObjectId oTextLayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT);
            // Marks on the incoming line are spaced in units of the row height but sized from the
            // header height: each is 0.8 header heights tall, and its cap is half that wide.
            double dPointSpacingDist = oD.dRowHeight;
            double dDSXStart = 0.8 * oD.dHeaderRowHeight / 2;
            double dDSV2V2Width = 0.8 * oD.dHeaderRowHeight / 4;

            // upper point
            Point3d UpPointCenter = oDSLine.MidPoint + new Vector3d(dPointSpacingDist, 0, 0);
            // A green mark one row height right of the line's midpoint, capped with a centred bar
            // across its top.
            Line VLine1 = new Line(UpPointCenter + new Vector3d(0, dDSXStart, 0), UpPointCenter + new Vector3d(0, -dDSXStart, 0));
            VLine1.LayerId = oTextLayerId;
            VLine1.ColorIndex = 3;
            ents.Add(btr.AppendEntity(VLine1));
            tr.AddNewlyCreatedDBObject(VLine1, true);

            Line V2Line1 = new Line(UpPointCenter + new Vector3d(+dDSV2V2Width, dDSXStart, 0), UpPointCenter + new Vector3d(-dDSV2V2Width, dDSXStart, 0));
            V2Line1.LayerId = oTextLayerId;
            V2Line1.ColorIndex = 3;
            ents.Add(btr.AppendEntity(V2Line1));
            tr.AddNewlyCreatedDBObject(V2Line1, true);

            // bottom Lines
            Point3d BotPointCenter = oDSLine.MidPoint;
            // One red mark per panel pole, stepping left half a row height each time, so the point
            // ends one step past the last mark. Example with 3 poles and a row height of 10: marks
            // at the midpoint and at 5 and 10 left of it, with the point ending 15 left.
            for (int i = 0; i < oPanel.Poles; i++)
            {
                Line VLine2 = new Line(BotPointCenter + new Vector3d(0, dDSXStart, 0), BotPointCenter + new Vector3d(0, -dDSXStart, 0));
                VLine2.LayerId = oTextLayerId;
                VLine2.ColorIndex = 1;
                ents.Add(btr.AppendEntity(VLine2));
                tr.AddNewlyCreatedDBObject(VLine2, true);
                BotPointCenter += new Vector3d(-dPointSpacingDist / 2, 0, 0);
            }

            // Lastline
            Point3d LastLineCenter = BotPointCenter + new Vector3d(-dPointSpacingDist / 2, 0, 0);
            // The closing red mark is one more half-step left (20 left in the example above), with
            // a bar running left from its top only.
            Line VLine3 = new Line(LastLineCenter + new Vector3d(0, dDSXStart, 0), LastLineCenter + new Vector3d(0, -dDSXStart, 0));
            VLine3.LayerId = oTextLayerId;
            VLine3.ColorIndex = 1;
            ents.Add(btr.AppendEntity(VLine3));
            tr.AddNewlyCreatedDBObject(VLine3, true);

            Line V2Line3 = new Line(LastLineCenter + new Vector3d(0, dDSXStart, 0), LastLineCenter + new Vector3d(-dDSV2V2Width, dDSXStart, 0));
            V2Line3.LayerId = oTextLayerId;
            V2Line3.ColorIndex = 1;
            ents.Add(btr.AppendEntity(V2Line3));
            tr.AddNewlyCreatedDBObject(V2Line3, true);

            // Distribution text
            MText dsWire = new MText();
            dsWire.SetDatabaseDefaults();
            dsWire.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT);
            dsWire.TextStyleId = oD.idTxt1;
            dsWire.Attachment = AttachmentPoint.TopCenter;
            dsWire.Contents = oPanel.DistributionWireText;
            dsWire.TextHeight = oD.iTextHeightHeader;
            // Placed two mark half-heights below the midpoint, so the text's top edge clears the
            // marks' lower ends.
            dsWire.Location = oDSLine.MidPoint + new Vector3d(0, -dDSXStart * 2, 0);
            ents.Add(btr.AppendEntity(dsWire));
            tr.AddNewlyCreatedDBObject(dsWire, true);

            // Draw Grounding:
            Point3d ptJump = ptMainBus + new Vector3d(-dGround1LineWidth / 2, 0, 0);
            // Neutral path: from halfway along the first line, straight up by the first line's
            // length, then a bend to the upper left and a short run left to p1Grpp, where its
            // label goes.
            Point3d p1Gr = ptJump + new Vector3d(0, dGround1LineWidth, 0);
            Point3d p1Grp = p1Gr + new Vector3d(-dGroundPointSearchRadius, dGroundPointSearchRadius, 0);
            Point3d p1Grpp = p1Grp + new Vector3d(-dGroundPointSearchRadius / 4, 0, 0);

            Polyline oPL = new Polyline();
            oPL.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            oPL.ColorIndex = 4;
            oPL.Linetype = "DASHED";
            // Linetype scale follows the bus dot radius, so dash length follows the diagram's
            // scale.
            oPL.LinetypeScale = oD.dBusPointRadius * 10;

            oPL.AddVertexAt(0, ptJump.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            // A vertex's bulge curves the segment to the next vertex; 0.41 is close to tan(22.5°),
            // making that segment about a quarter circle, bending counter-clockwise.
            oPL.AddVertexAt(1, p1Gr.Convert2d(plnDrawing), 0.41, dXsLength, dXsLength);
            oPL.AddVertexAt(2, p1Grp.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            oPL.AddVertexAt(3, p1Grpp.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            oPL.Closed = false;

            ents.Add(btr.AppendEntity(oPL));
            tr.AddNewlyCreatedDBObject(oPL, true);

            // Leader
            Polyline oLPl = new Polyline();
            oLPl.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            oLPl.ColorIndex = 4;
            MText oLPText = new MText();
            oLPText.LayerId = oLPl.LayerId;
            oLPText.TextStyleId = oD.idTxt1;
            oLPText.ColorIndex = 4;
            // Builds the boxed NEUTRO label at p1Grpp into oLPl and oLPText by reference; both are
            // appended only after the shift below.
            OFCAcadDrawingUtils.CreateMTextWithRectangle(p1Grpp, " NEUTRO ", oD.iTextHeightHeader, 0, Math.PI / 2, ref oLPl, ref oLPText);

            Extents3d oLeaderExt = oLPl.GeometricExtents;
            // Shifts box and text left by half the box's X extent; a box 4 units wide moves 2
            // units left.
            Vector3d vRectTextCorrection = new Vector3d(-(oLeaderExt.MaxPoint.X - oLeaderExt.MinPoint.X) / 2, 0, 0);
            oLPl.TransformBy(Matrix3d.Displacement(vRectTextCorrection));
            oLPText.TransformBy(Matrix3d.Displacement(vRectTextCorrection));

            ents.Add(btr.AppendEntity(oLPl));
            tr.AddNewlyCreatedDBObject(oLPl, true);
            ents.Add(btr.AppendEntity(oLPText));
            tr.AddNewlyCreatedDBObject(oLPText, true);

            /////
            Point3d ptEJump = ptMainBus + new Vector3d(-dGround1LineWidth / 3, 0, 0);
            // The earth path mirrors the neutral: it starts a third of the first line left of the
            // bus dot, goes down instead of up, and its bulge is negated so the bend turns the
            // other way.
            Point3d p1GE = ptEJump + new Vector3d(0, -dGround1LineWidth, 0);
            Point3d p1GEp = p1GE + new Vector3d(-dGroundPointSearchRadius, -dGroundPointSearchRadius, 0);
            Point3d p1GEpp = p1GEp + new Vector3d(-dGroundPointSearchRadius / 4, 0, 0);

            Polyline oEPL = new Polyline();
            oEPL.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            oEPL.ColorIndex = 3;
            oEPL.Linetype = "DASHED";
            oEPL.LinetypeScale = oD.dBusPointRadius * 10;

            oEPL.AddVertexAt(0, ptEJump.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            oEPL.AddVertexAt(1, p1GE.Convert2d(plnDrawing), -0.41, dXsLength, dXsLength);
            oEPL.AddVertexAt(2, p1GEp.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            oEPL.AddVertexAt(3, p1GEpp.Convert2d(plnDrawing), 0, dXsLength, dXsLength);
            oEPL.Closed = false;

            ents.Add(btr.AppendEntity(oEPL));
            tr.AddNewlyCreatedDBObject(oEPL, true);

            // Leader
            Polyline oEPLPl = new Polyline();
            oEPLPl.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
            oEPLPl.ColorIndex = 3;
            MText oEPLText = new MText();
            oEPLText.LayerId = oEPLPl.LayerId;
            oEPLText.TextStyleId = oD.idTxt1;
            oEPLText.ColorIndex = 3;
            // The boxed TERRA label is built and then shifted the same way as the neutral label.
            OFCAcadDrawingUtils.CreateMTextWithRectangle(p1GEpp, " TERRA ", oD.iTextHeightHeader, 0, Math.PI / 2, ref oEPLPl, ref oEPLText);

            Extents3d oLeaderEExt = oEPLPl.GeometricExtents;
            Vector3d vRectTextECorrection = new Vector3d(-(oLeaderEExt.MaxPoint.X - oLeaderEExt.MinPoint.X) / 2, 0, 0);
            oEPLPl.TransformBy(Matrix3d.Displacement(vRectTextECorrection));
            oEPLText.TransformBy(Matrix3d.Displacement(vRectTextECorrection));

            ents.Add(btr.AppendEntity(oEPLPl));
            tr.AddNewlyCreatedDBObject(oEPLPl, true);
            ents.Add(btr.AppendEntity(oEPLText));
            tr.AddNewlyCreatedDBObject(oEPLText, true);

            // Ground point
            Point3d ptEstill = oEPLText.Location + new Vector3d(0, 0.8 * (oLeaderEExt.MaxPoint.Y - oLeaderEExt.MinPoint.Y) / 2, 0);
            // ptEstill lies 0.4 box heights above the label's location; projecting it along the Y
            // axis onto the first line, extended if needed, gives the point on that line at the
            // same X.
            Point3d ptEground = oLine1.GetClosestPointTo(ptEstill, Vector3d.YAxis, true);

            ObjectId idLayerDPS = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS);
            // Small filled dots, half the bus dot radius, mark both ends of the earth link.
            DrawCircleWithHatch(tr, btr, ref ents, ptEground, oD.dBusPointRadius / 2, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);
            DrawCircleWithHatch(tr, btr, ref ents, ptEstill, oD.dBusPointRadius / 2, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);

            LineSegment3d lSeg1 = new LineSegment3d(ptEground, ptEstill);
            // The gap is split into thirds: the outer thirds become plain lines and the middle
            // third the box. With ptEground at y 0 and ptEstill below it at y −9, dq is 3, the box
            // spans y −3 to −6, and ptBolt is at −4.5.
            double dq = lSeg1.Length / 3;
            Point3d ptEgroundC = ptEground + new Vector3d(0, -dq, 0);
            Point3d ptEstillC = ptEstill + new Vector3d(0, dq, 0);
            Point3d ptBolt = (new LineSegment3d(ptEgroundC, ptEstillC)).MidPoint;

            // Box width: three bus dot radii.
            double dBoltQ = oD.dBusPointRadius * 3;

            Point3d lB1 = ptEgroundC + new Vector3d(-dBoltQ / 2, 0, 0);
            Point3d lB2 = ptEgroundC + new Vector3d(dBoltQ / 2, 0, 0);
            Point3d lB3 = ptEstillC + new Vector3d(dBoltQ / 2, 0, 0);
            Point3d lB4 = ptEstillC + new Vector3d(-dBoltQ / 2, 0, 0);

            Polyline oPLB = new Polyline();
            oPLB.LayerId = idLayerDPS;
            oPLB.AddVertexAt(0, lB1.Convert2d(plnDrawing), 0, 0, 0);
            oPLB.AddVertexAt(1, lB2.Convert2d(plnDrawing), 0, 0, 0);
            oPLB.AddVertexAt(2, lB3.Convert2d(plnDrawing), 0, 0, 0);
            oPLB.AddVertexAt(3, lB4.Convert2d(plnDrawing), 0, 0, 0);
            oPLB.Closed = true;

            ents.Add(btr.AppendEntity(oPLB));
            tr.AddNewlyCreatedDBObject(oPLB, true);

            MText oT = new MText();
            oT.SetDatabaseDefaults();
            oT.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT);
            oT.TextStyleId = oD.idTxt1;
            oT.Attachment = AttachmentPoint.MiddleCenter;
            oT.Contents = oPanel.ClamperProduct;
            oT.TextHeight = oD.iTextHeightHeader;

            // Half the clamp text's width; when Bounds has no value, dBoltQ is used instead. The
            // text is centred 1.2 half-widths left of the box's left edge, so a text 10 wide ends
            // 1 unit short of the box.
            double brin = dBoltQ;
            if (oT.Bounds.HasValue)
                brin = (oT.Bounds.Value.MaxPoint.X - oT.Bounds.Value.MinPoint.X) / 2;
            oT.Location = new LineSegment3d(lB1, lB4).MidPoint + new Vector3d(-brin * 1.2, 0, 0);
            ents.Add(btr.AppendEntity(oT));
            tr.AddNewlyCreatedDBObject(oT, true);

            // Bolt arrow
            Leader ldrBolt = new Leader();
            ldrBolt.SetDatabaseDefaults();
            ldrBolt.LayerId = idLayerDPS;
            // Leader between the two inner points with its head at ptEstillC, then scaled to 70%
            // about the box centre so it sits inside the box; a 3-unit span becomes 2.1.
            ldrBolt.AppendVertex(ptEstillC);
            ldrBolt.AppendVertex(ptEgroundC);
            ldrBolt.HasArrowHead = true;
            ldrBolt.Dimasz = oD.dBusPointRadius * 4;
            ldrBolt.TransformBy(Matrix3d.Scaling(0.7, ptBolt));
            ents.Add(btr.AppendEntity(ldrBolt));
            tr.AddNewlyCreatedDBObject(ldrBolt, true);

            // Vertical line
            Line ec1 = new Line(ptEground, ptEgroundC);
            ec1.LayerId = idLayerDPS;
            ents.Add(btr.AppendEntity(ec1));
            tr.AddNewlyCreatedDBObject(ec1, true);
            Line ec2 = new Line(ptEstill, ptEstillC);
            ec2.LayerId = idLayerDPS;
            ents.Add(btr.AppendEntity(ec2));
            tr.AddNewlyCreatedDBObject(ec2, true);


            // Panels feeding sub-panels get an extra earth drop: from 0.4 box heights below the
            // label's location straight down to one row below dBotG, the frame's bottom edge
            // passed in by the caller, ending in an earth symbol of size DRSize.
            if (oPanel.HasCircuitPanels)
            {
                Point3d ptEstillVSP = oEPLText.Location + new Vector3d(0, -0.8 * (oLeaderEExt.MaxPoint.Y - oLeaderEExt.MinPoint.Y) / 2, 0);
                Point3d ptEgroundVSP = new Point3d(ptEstillVSP.X, dBotG - oD.dRowHeight, 0);

                DrawCircleWithHatch(tr, btr, ref ents, ptEstillVSP, oD.dBusPointRadius / 2, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);
                DrawCircleWithHatch(tr, btr, ref ents, ptEgroundVSP, oD.dBusPointRadius / 2, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);

                Line ht = new Line(ptEstillVSP, ptEgroundVSP);
                ht.LayerId = idLayerDPS;
                ents.Add(btr.AppendEntity(ht));
                tr.AddNewlyCreatedDBObject(ht, true);

                DrawGroundSymbol(tr, btr, ref ents, ptEgroundVSP, oD.DRSize, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS));
            }
        }

        /// <summary>
        /// Draws the schematic for one circuit row, running leftwards from the table's left edge at
        /// the row's vertical middle. It draws a first line with pole marks, an optional secondary
        /// protection square, a breaker with the circuit's poles, and a second line with the
        /// circuit's RST text for non-panel circuits. The chain ends in a filled dot. The breaker's
        /// position does not depend on whether the square is drawn, so breakers line up across
        /// rows.
        /// </summary>
        private static void DrawCircuitLine(Transaction tr, Database db, ref Table tb, Point3d ptTb, int iRow, OFCElectricalPanelCircuit oCirc, ref ObjectIdCollection ents)
        {
            // Find the current space for the database
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

            ObjectId idLayerDisjVertical = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC);

            // ptTb is the row's top-left corner; half the row height down is the row's middle.
            Point3d ptB = ptTb + new Vector3d(0, -tb.Rows[iRow].Height / 2, 0);
            Point3d ptD = ptB + new Vector3d(-oD.dFirstLine, 0, 0);

            Line lFirstLine = new Line(ptB, ptD);
            lFirstLine.LayerId = idLayerDisjVertical;
            ents.Add(btr.AppendEntity(lFirstLine));
            tr.AddNewlyCreatedDBObject(lFirstLine, true);

            // Vertical lines
            LineSegment3d lg = new LineSegment3d(ptB, ptD);

            ObjectId oTextLayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT);
            // Marks are spaced a third of a row apart and are 0.8 rows tall, with caps half that
            // wide; here they follow the row height rather than the header height used on the
            // supply side.
            double dq = oD.dRowHeight / 3;
            double dDSLength = 0.8 * oD.dRowHeight / 2;
            double dDSV2V2Width = 0.8 * oD.dRowHeight / 4;

            // The capped mark sits one spacing right of the first line's midpoint.
            Point3d LinePoint = lg.MidPoint + new Vector3d(dq, 0, 0); ;

            Line VLine = new Line(LinePoint + new Vector3d(0, dDSLength, 0), LinePoint + new Vector3d(0, -dDSLength, 0));
            VLine.LayerId = oTextLayerId;
            ents.Add(btr.AppendEntity(VLine));
            tr.AddNewlyCreatedDBObject(VLine, true);

            Line V2VLine = new Line(LinePoint + new Vector3d(dDSV2V2Width, dDSLength, 0), LinePoint + new Vector3d(-dDSV2V2Width, dDSLength, 0));
            V2VLine.LayerId = oTextLayerId;
            ents.Add(btr.AppendEntity(V2VLine));
            tr.AddNewlyCreatedDBObject(V2VLine, true);

            Point3d ptBv = lg.MidPoint;
            // One mark per circuit pole, stepping left; for 2 poles and a row height of 9 (spacing
            // 3), the marks fall at the midpoint and 3 left of it, and no closing mark follows.
            for (int i = 0; i < oCirc.Poles; i++)
            {
                Line bVLine = new Line(ptBv + new Vector3d(0, dDSLength, 0), ptBv + new Vector3d(0, -dDSLength, 0));
                bVLine.LayerId = oTextLayerId;
                ents.Add(btr.AppendEntity(bVLine));
                tr.AddNewlyCreatedDBObject(bVLine, true);
                ptBv += new Vector3d(-dq, 0, 0);
            }

            // Last v-line
            if (oCirc.Poles == 1)
            {
                // Only single-pole circuits get this extra mark, one spacing past the pole mark,
                // with a bar running left from its top.
                Line bVLine = new Line(ptBv + new Vector3d(0, dDSLength, 0), ptBv + new Vector3d(0, -dDSLength, 0));
                bVLine.LayerId = oTextLayerId;
                ents.Add(btr.AppendEntity(bVLine));
                tr.AddNewlyCreatedDBObject(bVLine, true);

                Line oLLine3 = new Line(ptBv + new Vector3d(0, dDSLength, 0), ptBv + new Vector3d(-dDSV2V2Width, dDSLength, 0));
                oLLine3.LayerId = oTextLayerId;
                ents.Add(btr.AppendEntity(oLLine3));
                tr.AddNewlyCreatedDBObject(oLLine3, true);
            }

            // Draw Short-Circuit and Protection Circuit Breakers
            Point3d pt3 = ptD;
            // Default chain: one line of DRSize plus one breaker radius, the same room the
            // protection square and its tail take.
            Point3d pt4 = pt3 + new Vector3d(-oD.DRSize - oD.dBreakerRadius, 0, 0);
            if (!oCirc.IsPanel)
            {
                // With secondary protection, a square of side DRSize holding the protection symbol
                // is drawn at ptD, and the line starts DRSize further left; pt4 ends at ptD −
                // DRSize − dBreakerRadius either way.
                if (oCirc.SecondaryProtection.ProtectionType != BRAVAFENElectricalProtection.none)
                {
                    Polyline oPl4 = new Polyline();
                    oPl4.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR);
                    MText oMTe4 = new MText();
                    oMTe4.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT);
                    oMTe4.TextStyleId = oD.idTxt1;
                    oMTe4.Contents = oCirc.SecondaryProtection.ProtectionTypeSymbol;
                    OFCAcadDrawingUtils.CreateSquareWithText(ptD, oD.DRSize, true, ref oPl4, ref oMTe4);
                    ents.Add(btr.AppendEntity(oPl4));
                    tr.AddNewlyCreatedDBObject(oPl4, true);
                    ents.Add(btr.AppendEntity(oMTe4));
                    tr.AddNewlyCreatedDBObject(oMTe4, true);

                    pt3 += new Vector3d(-oD.DRSize, 0, 0);
                    pt4 = pt3 + new Vector3d(-oD.dBreakerRadius, 0, 0);
                }
            }
            else
            {
                // Circuits feeding panels never get the square and keep the default line.
                pt3 = ptD;
                pt4 = pt3 + new Vector3d(-oD.DRSize - oD.dBreakerRadius, 0, 0);
            }

            Line LineD1 = new Line(pt3, pt4);
            LineD1.LayerId = idLayerDisjVertical;
            ents.Add(btr.AppendEntity(LineD1));
            tr.AddNewlyCreatedDBObject(LineD1, true);

            ptD = pt4;

            ObjectId idLayerDR = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR);

            // Protection breaker
            Point3d pt2 = ptD + new Vector3d(-oD.dArcPointsRadius, 0, 0);
            Point3d pt3b = pt2 + new Vector3d(-oD.dBreakerRadius * 2, 0, 0);

            // Breaker with this circuit's pole count, between terminals 2·dBreakerRadius apart.
            DrawMainProtectionArc(tr, btr, ref ents, pt2, pt3b, idLayerDR, oCirc.Poles);

            // Distribution System
            Point3d pt4b = pt3b + new Vector3d(-oD.dArcPointsRadius, 0, 0);
            Point3d pt5b = pt4b + new Vector3d(-oD.dSecondLine, 0, 0);
            Line oLine = new Line(pt4b, pt5b);
            oLine.LayerId = idLayerDisjVertical;
            ents.Add(btr.AppendEntity(oLine));
            tr.AddNewlyCreatedDBObject(oLine, true);

            if (!oCirc.IsPanel)
            {
                MText oMText = new MText();
                oMText.SetDatabaseDefaults();
                oMText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT);
                oMText.TextStyleId = oD.idTxt1;
                // The RST text sits just above the second line's middle, a quarter text height up.
                oMText.Location = new LineSegment3d(pt4b, pt5b).MidPoint + new Vector3d(0, oD.iTextHeight / 4, 0);
                oMText.TextHeight = oD.iTextHeight;
                oMText.Attachment = AttachmentPoint.BottomCenter;
                oMText.Contents = oCirc.RST;
                ents.Add(btr.AppendEntity(oMText));
                tr.AddNewlyCreatedDBObject(oMText, true);
            }

            // The end dot goes on the generic layer here, while the other filled dots use the bus
            // layer.
            DrawCircleWithHatch(tr, btr, ref ents, pt5b, oD.dBusPointRadius, idLayerDisjVertical, true);
        }
        #endregion Helper Functions

        #region Create Unifilar Diagram
        /// <summary>
        /// Entry point. It checks the panel has bus bars and circuits, sets oD from dScale, asks
        /// whether to replace an existing diagram, and asks for the insertion point, which becomes
        /// the first table's top-left. It then draws every bus, the main bus, the frame, the title
        /// and the supply in one transaction, and gathers all entities into a Group named after the
        /// panel. Each bus's table is placed three row heights below the previous table's bottom.
        /// </summary>
        public static void CreateUnifilarTable(OFCElectricalPanel oPanel, double dScale)
        {
            // Either empty list ends the command with a message before oD is assigned, so oD keeps
            // its previous value.
            if (oPanel.BusBarList.Count() == 0 || oPanel.Circuits.Count == 0)
            {
                MessageBox.Show("This Panel has no Circuits", "Panel Diagram", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Must come before every helper call, since they read sizes and styles from oD.
            oD = new OFCElectricalCADDiagramParam(dScale);

            Document acAcDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acAcDoc.Database;
            Editor ed = acAcDoc.Editor;

            // Check if table already exists and if it's supposed to erase it
            using (Transaction acTrans = acAcDoc.TransactionManager.StartTransaction())
            {
                // This transaction only reads the group dictionary; it is disposed without a
                // commit on both paths, so nothing in the drawing changes here.
                DBDictionary grpDict = (DBDictionary)acTrans.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForWrite);

                // An existing group with the panel's name means a diagram was drawn before;
                // answering No leaves it untouched.
                if (grpDict.Contains(oPanel.Name))
                {
                    if (MessageBox.Show("The Diagram for this Panel was already created." + "\n\nDo you want to update it?", "Panel Diagram", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }
            }

            // Get point to insert Unifilar diagram
            PromptPointResult pPtRes = ed.GetPoint("\n" + Resources.msgUnifilarDiagramInsert);

            // continue only if a point was picked
            if (pPtRes.Status == PromptStatus.OK)
            {
                // the group of all entities
                ObjectIdCollection oEnts = new ObjectIdCollection();

                // Transaction and database
                Transaction tr = acAcDoc.TransactionManager.StartTransaction();

                // Any exception inside aborts the transaction, so none of the entities created so
                // far stay in the drawing, and the method returns normally.
                try
                {
                    // BlockTable and BockTableRecord for working database
                    Plane plnDrawing = new Plane(Point3d.Origin, Vector3d.ZAxis);
                    BlockTable bt = (BlockTable)tr.GetObject(acAcDoc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite);

                    // Get insertion Point
                    Point3d ptPanel = pPtRes.Value;
                    // Collects, for each bus, the point where that bus's chain ends; the main bus
                    // is drawn through the first and last of them.
                    Point3dCollection oBusBarsMidP = new Point3dCollection();

                    // Create diagram for each bus bar
                    for (int ibus = 0; ibus < oPanel.BusBarList.Count(); ibus++)
                    {
                        /////////////////////////////////////////////
                        // Create Panel Table
                        // Create & Configure Table
                        Table tbTable = new Table();
                        tbTable.TableStyle = oD.idTbl1;
                        // The table hangs from ptPanel; FormatTable then moves ptPanel to the
                        // table's bottom.
                        tbTable.Position = ptPanel;
                        tbTable.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1);
                        // BusBarList entries are bus numbers passed on to the panel's per-bus
                        // queries; the loop index only walks the list.
                        int iThisBus = oPanel.BusBarList[ibus];

                        // Fill table and store it
                        FormatTable(oPanel, iThisBus, tr, ref tbTable, acCurDb, bt, ref oEnts, ref ptPanel);
                        // Layout is generated before appending, so the table's layout reflects the
                        // rows, heights and widths just set.
                        tbTable.GenerateLayout();
                        oEnts.Add(btr.AppendEntity(tbTable));
                        tr.AddNewlyCreatedDBObject(tbTable, true);

                        // Board Polyline around table
                        Point3d p0 = tbTable.Position + new Vector3d(-oD.BusHorizontalDistance + oD.dBusWidth / 2, 0, 0);
                        Point3d p1 = p0 + new Vector3d(-oD.dBusWidth, 0, 0);
                        Point3d p2 = ptPanel + new Vector3d(-oD.BusHorizontalDistance + oD.dBusWidth / 2, -oD.dRowHeight, 0);
                        Point3d p3 = p2 + new Vector3d(-oD.dBusWidth, 0, 0);

                        Polyline oBusBar = new Polyline();
                        oBusBar.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
                        // The vertex order p0, p1, p3, p2 walks the rectangle's corners in turn.
                        oBusBar.AddVertexAt(0, p0.Convert2d(plnDrawing), 0, 0, 0);
                        oBusBar.AddVertexAt(1, p1.Convert2d(plnDrawing), 0, 0, 0);
                        oBusBar.AddVertexAt(2, p3.Convert2d(plnDrawing), 0, 0, 0);
                        oBusBar.AddVertexAt(3, p2.Convert2d(plnDrawing), 0, 0, 0);
                        oBusBar.Closed = true;
                        oEnts.Add(btr.AppendEntity(oBusBar));
                        tr.AddNewlyCreatedDBObject(oBusBar, true);

                        // Draw bus point on the side of table
                        Point3d ptJump = tbTable.Position + new Vector3d(-oD.BusHorizontalDistance, -oD.dHeaderRowHeight, 0);
                        // The bus dot sits on the bus centreline at the header row's bottom edge
                        // and is also where this bus's outgoing line starts.
                        DrawCircleWithHatch(tr, btr, ref oEnts, ptJump, oD.dBusPointRadius, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);

                        // Bus Label (using a leader on table's bus name)
                        Point3d ptBusLabel = p1 + new Vector3d(-oD.dBusWidth * 2, oD.dBusWidth, 0);
                        // Label text from GetBusProductSpec, placed two bus widths left and one
                        // bus width up from the bus's top-left corner, with the arrow on that
                        // corner.
                        DrawLeader(tr, btr, ref oEnts, ptBusLabel, p1, oPanel.GetBusProductSpec(iThisBus));

                        // Horizontal line coming out of table
                        ObjectId oLayerHorizontalBus = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC); ;

                        Point3d pB = ptJump;
                        // By default the outgoing line is dFirstLine long. When the bus has only
                        // panel circuits, or the panel has a single bus, the protection chain
                        // below is skipped, and ptVrt is pushed further left by DRSize + 3 breaker
                        // radii + a bus dot radius + dSecondLine instead.
                        Point3d ptVrt = pB + new Vector3d(-oD.dFirstLine, 0, 0);

                        // if every circuit is a panel, lets see...
                        if (oPanel.IsAllCircuitPanelsInBus(iThisBus) || oPanel.BusBarList.Count == 1)
                            ptVrt = pB + new Vector3d(-oD.dFirstLine - oD.DRSize - oD.dBreakerRadius * 3
                                - oD.dBusPointRadius - oD.dSecondLine, 0, 0);

                        // Don't draw if panel has one bus
                        if (oPanel.BusBarList.Count() > 1)
                        {
                            // Drawn only when there is more than one bus; with a single bus
                            // nothing is drawn between the bus dot and ptVrt.
                            Line hLine = new Line(pB, ptVrt);
                            hLine.LayerId = oLayerHorizontalBus;
                            oEnts.Add(btr.AppendEntity(hLine));
                            tr.AddNewlyCreatedDBObject(hLine, true);
                        }

                        // Short Circuit & Protection

                        Point3d ptD = ptVrt;
                        // Bus-level protection is drawn only when the bus has a non-panel circuit
                        // and the panel has more than one bus. It follows a circuit row's chain,
                        // using bus totals: an optional secondary protection square with its
                        // current and sensitivity text, then a breaker with the panel's poles
                        // labelled with the bus total Ic. A second line follows, and its end
                        // becomes ptD.
                        if (!oPanel.IsAllCircuitPanelsInBus(iThisBus) && oPanel.BusBarList.Count() > 1)
                        {
                            Point3d pt3 = ptVrt;
                            Point3d pt4 = pt3 + new Vector3d(-oD.DRSize - oD.dBreakerRadius, 0, 0);
                            if (oPanel.SecondaryProtection.ProtectionType != BRAVAFENElectricalProtection.none)
                            {
                                Polyline oPl4 = new Polyline();
                                oPl4.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR);
                                MText oMTe4 = new MText();
                                oMTe4.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT);
                                oMTe4.Contents = oPanel.SecondaryProtection.ProtectionTypeSymbol;
                                OFCAcadDrawingUtils.CreateSquareWithText(ptVrt, oD.DRSize, true, ref oPl4, ref oMTe4);
                                oEnts.Add(btr.AppendEntity(oPl4));
                                tr.AddNewlyCreatedDBObject(oPl4, true);
                                oEnts.Add(btr.AppendEntity(oMTe4));
                                tr.AddNewlyCreatedDBObject(oMTe4, true);

                                // Text above terminal protection
                                MText oSDSText = new MText();
                                oSDSText.SetDatabaseDefaults();
                                oSDSText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT);
                                oSDSText.TextStyleId = oD.idTxt1;
                                // The bus's total Ic rounded to a whole number by #, with the
                                // panel's sensitivity on a second line.
                                oSDSText.Contents = string.Format("{0} A", oPanel.GetBusTotalIc(iThisBus).ToString("#")) + "\n" + oPanel.SecondaryProtectionSensibilidade;
                                oSDSText.Location = ptVrt + new Vector3d(-oD.DRSize / 2, oD.dBreakerRadius * 1.4, 0);
                                oSDSText.Attachment = AttachmentPoint.BottomCenter;
                                oSDSText.TextHeight = oD.iTextHeight;
                                oEnts.Add(btr.AppendEntity(oSDSText));
                                tr.AddNewlyCreatedDBObject(oSDSText, true);

                                pt3 += new Vector3d(-oD.DRSize, 0, 0);
                                pt4 = pt3 + new Vector3d(-oD.dBreakerRadius, 0, 0);
                            }

                            Line oLLine = new Line(pt3, pt4);
                            oLLine.LayerId = oLayerHorizontalBus;
                            oEnts.Add(btr.AppendEntity(oLLine));
                            tr.AddNewlyCreatedDBObject(oLLine, true);

                            ptD = pt4;

                            ObjectId idLayerDR = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR);

                            Point3d pt1 = ptD;
                            Point3d pt2 = pt1 + new Vector3d(-oD.dArcPointsRadius, 0, 0);
                            Point3d pt3b = pt2 + new Vector3d(-oD.dBreakerRadius * 2, 0, 0);

                            // Uses the panel's pole count, not a per-bus value.
                            DrawMainProtectionArc(tr, btr, ref oEnts, pt2, pt3b, idLayerDR, oPanel.Poles);

                            // Protection Text
                            MText oA2Text = new MText();
                            oA2Text.SetDatabaseDefaults();
                            oA2Text.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT);
                            oA2Text.TextStyleId = oD.idTxt1;
                            oA2Text.Contents = string.Format("{0} A", oPanel.GetBusTotalIc(iThisBus).ToString("#"));
                            oA2Text.Location = new LineSegment3d(pt2, pt3b).MidPoint + new Vector3d(0, oD.dBreakerRadius * 1.8, 0);
                            oA2Text.Attachment = AttachmentPoint.BottomCenter;
                            oA2Text.TextHeight = oD.iTextHeight;
                            oEnts.Add(btr.AppendEntity(oA2Text));
                            tr.AddNewlyCreatedDBObject(oA2Text, true);

                            // Distribution System
                            Point3d pRU1 = pt3b + new Vector3d(-oD.dArcPointsRadius, 0, 0);
                            Point3d pRU2 = pRU1 + new Vector3d(-oD.dSecondLine, 0, 0);
                            Line oLine = new Line(pRU1, pRU2);
                            oLine.LayerId = oLayerHorizontalBus;
                            oEnts.Add(btr.AppendEntity(oLine));
                            tr.AddNewlyCreatedDBObject(oLine, true);

                            ptD = pRU2;
                        }

                        // With several buses, a filled dot marks where this bus meets the main
                        // bus.
                        if (oPanel.BusBarList.Count() > 1)
                            DrawCircleWithHatch(tr, btr, ref oEnts, ptD, oD.dBusPointRadius, OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS), true);

                        // add point to be used with MidP between panels
                        oBusBarsMidP.Add(ptD);

                        // move insert point down for the next bus
                        ptPanel += new Vector3d(0, -oD.dRowHeight * 3, 0);
                    }

                    // Main Bus
                    Point3d pM = oBusBarsMidP[0] + new Vector3d(oD.dBusWidth/2, 3*oD.dRowHeight, 0);
                    // Main bus rectangle: its top edge is 3 row heights above the first bus's end
                    // point and its bottom edge is at ptPanel, which after the loop is 3 row
                    // heights below the last table's bottom; at the top it is centred on the first
                    // end point's X and at the bottom on the last one's.
                    Point3d pM1 = pM + new Vector3d(-oD.dBusWidth, 0, 0);
                    Point3d pM2 = new Point3d(oBusBarsMidP[oBusBarsMidP.Count - 1].X + oD.dBusWidth / 2, ptPanel.Y, 0);
                    Point3d pM3 = pM2 + new Vector3d(-oD.dBusWidth, 0, 0);

                    // The main bus and its label are drawn only when there is more than one bus.
                    if (oPanel.BusBarList.Count() > 1)
                    {
                        Polyline oBusMainBar = new Polyline();
                        oBusMainBar.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS);
                        oBusMainBar.AddVertexAt(0, pM.Convert2d(plnDrawing), 0, 0, 0);
                        oBusMainBar.AddVertexAt(1, pM1.Convert2d(plnDrawing), 0, 0, 0);
                        oBusMainBar.AddVertexAt(2, pM3.Convert2d(plnDrawing), 0, 0, 0);
                        oBusMainBar.AddVertexAt(3, pM2.Convert2d(plnDrawing), 0, 0, 0);
                        oBusMainBar.Closed = true;
                        oEnts.Add(btr.AppendEntity(oBusMainBar));
                        tr.AddNewlyCreatedDBObject(oBusMainBar, true);

                        // Bus Label (using a leader on table's bus name)
                        Point3d pMBusLabel = pM1 + new Vector3d(-oD.dBusWidth * 2, oD.dBusWidth, 0);
                        DrawLeader(tr, btr, ref oEnts, pMBusLabel, pM1, oPanel.GetMainBusProductSpec());
                    }

                    // The supply attaches at the centre of the main bus rectangle; with a single
                    // bus there is no main bus, and the point is BusHorizontalDistance right of
                    // that bus's end point.
                    Point3d pMidP = new LineSegment3d(pM, pM3).MidPoint;
                    if (oPanel.BusBarList.Count() == 1)
                        pMidP = oBusBarsMidP[oBusBarsMidP.Count - 1] + new Vector3d(oD.BusHorizontalDistance, 0, 0);

                    // Create highlight polyline combining all buses carefully without taking out the dist line for the nS part
                    double dPanelTop = pM.Y + oD.dHeaderRowHeight * 2;
                    // Each frame edge takes whichever reaches further: two header heights beyond
                    // the main bus ends or 1.8·dFirstLineDS from the supply point. Example: a main
                    // bus top at y 100 with a header height of 5 gives 110, and a supply point at
                    // y 70 with dFirstLineDS 20 gives 106, so the top is at 110.
                    double dDSTop = pMidP.Y + oD.dFirstLineDS * 1.8;
                    if(dPanelTop < dDSTop)
                        dPanelTop = dDSTop;
                    double dPanelBot = pM3.Y - oD.dHeaderRowHeight * 2;
                    double dDSBot = pMidP.Y - oD.dFirstLineDS * 1.8;
                    if (dPanelBot > dDSBot)
                        dPanelBot = dDSBot;

                    // The left side is 1.4·dFirstLineDS left of the supply point, and the right
                    // side is 0.8·dFirstLine left of the picked point, the tables' left edge, so
                    // the frame crosses the circuits' first lines and leaves the tables outside.
                    Point3d p10 = new Point3d(pMidP.X - oD.dFirstLineDS * 1.4, dPanelTop, 0);
                    Point3d p11 = new Point3d(pPtRes.Value.X - oD.dFirstLine * 0.8, dPanelTop, 0);
                    Point3d p12 = new Point3d(pPtRes.Value.X - oD.dFirstLine * 0.8,  dPanelBot, 0);
                    Point3d p13 = new Point3d(pMidP.X - oD.dFirstLineDS * 1.4,  dPanelBot, 0);

                    Polyline oSPl = new Polyline();
                    oSPl.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC);
                    oSPl.Linetype = "DASHED";
                    oSPl.LinetypeScale = oD.dBusPointRadius * 10;

                    oSPl.AddVertexAt(0, p10.Convert2d(plnDrawing), 0, 0, 0);
                    oSPl.AddVertexAt(1, p11.Convert2d(plnDrawing), 0, 0, 0);
                    oSPl.AddVertexAt(2, p12.Convert2d(plnDrawing), 0, 0, 0);
                    oSPl.AddVertexAt(3, p13.Convert2d(plnDrawing), 0, 0, 0);
                    oSPl.Closed = true;

                    oEnts.Add(btr.AppendEntity(oSPl));
                    tr.AddNewlyCreatedDBObject(oSPl, true);

                    // Main Info Text (board name) - create over highlight pline
                    MText oAddText = new MText();
                    oAddText.SetDatabaseDefaults();
                    oAddText.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT);
                    oAddText.TextStyleId = oD.idTxt1;
                    oAddText.Contents = "DIAGRAMA UNIFILAR - " + oPanel.Name;
                    // The title sits one breaker radius above the frame's top-left corner, at
                    // twice the header text height.
                    oAddText.Location = p10 + new Vector3d(0, oD.dBreakerRadius, 0);
                    oAddText.Attachment = AttachmentPoint.BottomLeft;
                    oAddText.TextHeight = oD.iTextHeightHeader * 2;
                    oEnts.Add(btr.AppendEntity(oAddText));
                    tr.AddNewlyCreatedDBObject(oAddText, true);

                    // Draw distribution system
                    DrawDistributionSystem(tr, btr, ref oEnts, pMidP, dPanelBot, oPanel);

                    // Create Panel Group
                    Group acGroup = null;
                    // Opened again in this transaction, since the earlier check used a separate
                    // one.
                    DBDictionary grpDict = (DBDictionary)tr.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForWrite);

                    // Create/Update a Group
                    if (grpDict.Contains(oPanel.Name))
                    {
                        ObjectId grpId;
                        grpId = grpDict.GetAt(oPanel.Name);
                        acGroup = tr.GetObject(grpId, OpenMode.ForWrite) as Group;
                        // The old ids are read, the group is emptied, and each old entity is
                        // erased; the new entities are not in the group yet, so only the earlier
                        // diagram is removed, and the same group object is reused.
                        ObjectId[] grpObjs = acGroup.GetAllEntityIds();
                        acGroup.Clear();
                        foreach (ObjectId objId in grpObjs)
                        {
                            DBObject dbObj = tr.GetObject(objId, OpenMode.ForWrite);
                            dbObj.Erase();
                        }
                    }
                    else
                    {
                        // The new group is stored in the named-groups dictionary under the panel
                        // name, the key the earlier duplicate check looks for.
                        acGroup = new Group();
                        grpDict.SetAt(oPanel.Name, acGroup);
                        tr.AddNewlyCreatedDBObject(acGroup, true);
                    }

                    // Add entities to group
                    acGroup.Append(oEnts);
                    // Only here do the drawn entities and the group that holds them become part of
                    // the drawing.
                    tr.Commit();

                }
                catch (System.Exception)
                {
                    tr.Abort();
                }
            }
        }
        #endregion
    }
}
