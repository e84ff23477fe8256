/*
 * Builds an AutoCAD table that lists each circuit of an electrical panel with its loads, phase
 * powers, currents, correction factors, conductor sections and protections, and inserts it at a
 * point the user picks. CreatePanelTable checks the panel and sets the shared static drawing
 * parameters oD from the scale. It then asks for the insertion point and, inside one transaction,
 * creates the table, lets FormatTable size and fill it, lays it out and appends it to the current
 * space. FormatTable writes three header rows from a string grid, then one row per circuit in name
 * order, a circuit-total row and a distribution row, and finally merges header cells into their
 * groups. Its column count grows with the number of distinct lighting and outlet power ratings the
 * panel uses, so most later column indices are offset by that count.
 */
using System;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

using ZenleRix.MEP.Electrical.Model;
using ZenleRix.Layers;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// ZenleRix,
    /// OFCElectricalCADPanelTable Class define generate a Panel Table for Electrical Circuitry
    /// Ref. Panels_DetailedData_Report_Template.dwg
    /// </summary>
    public class OFCElectricalCADPanelTable
    {
        /// <summary>
        /// OFC Electrical CAD Diagram Parameters
        /// </summary>
        public static OFCElectricalCADDiagramParam oD;
        /// <summary>
        /// Sizes the table to three header rows, one row per circuit and two total rows, and to 27
        /// columns plus one per lighting rating and one per outlet rating, then fills and merges
        /// cells in place. All widths, heights and text heights come from the static oD, so oD must
        /// be assigned before this runs. The same Table object passed in is returned.
        /// </summary>
        private static Table FormatTable(OFCElectricalPanel oPanel, Transaction tr, ref Table tb, Database db, BlockTable bt)
        {
            ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter enumNameConverter = new ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter();

            // Example: 10 circuits give 3 + 10 + 2 = 15 rows; circuit rows are 3 to 12, the
            // circuit-total row is 13 and the distribution row is 14.
            int iRow = 3 + (oPanel.CircuitsOrderByName.Count()) + 2;
            // The 27 fixed columns are 4 circuit columns plus 23 computed columns. Example: 2
            // lighting and 3 outlet ratings give 32 columns, indices 0 to 31. The header lines
            // below write exactly 4 + L + O + 23 columns, which matches this size.
            int iColumn = 27 + oPanel.UsedPowerLightList.Count + oPanel.UsedPowerOutletList.Count;

            // Must run before any row, column or cell is touched below, since every index used
            // later assumes this size.
            tb.SetSize(iRow, iColumn);
            // Gives every column a default width; each column then gets its own width from
            // dColWidth in the header loop.
            tb.SetColumnWidth(oD.dColWidth0);

            // Header text is collected here first (only rows 0 to 2 are filled) and copied to the
            // table in one loop; dColWidth holds each column's width as a fraction or multiple of
            // dColWidth0.
            string[,] sTableMemory = new string[iRow, iColumn];
            double[] dColWidth = new double[iColumn];

            // iBaseCol is the running column cursor: each header line writes rows 1 and 2 of the
            // current column and then advances it, so the order of these lines is the column order
            // the data loop relies on.
            int iBaseCol = 0;
            for (int i = 0; i < iColumn; i++)
            {
                if (i == 0)
                {
                    // Only column 0 carries the title; the wording uses "Geral" when the panel has
                    // circuit panels and "de Distribuição" otherwise, followed by the panel name
                    // and description.
                    sTableMemory[0, i] = " Quadro " + (oPanel.HasCircuitPanels == true ? "Geral - " : "de Distribuição - ") + oPanel.Name + ": " + oPanel.Description;
                }
                else
                {
                    sTableMemory[0, i] = "";
                }
            }

            // Row 1 holds the group label and row 2 the column label; adjacent columns with the
            // same row-1 label are merged at the end. Example with dColWidth0 = 17: Número is 10
            // wide, Descrição 28.9, Local 25.5.
            sTableMemory[1, iBaseCol] = "Circuito"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Número";
            sTableMemory[1, iBaseCol] = "Circuito"; dColWidth[iBaseCol] = oD.dColWidth0 * 1.7; sTableMemory[2, iBaseCol++] = "Descrição";
            sTableMemory[1, iBaseCol] = "Circuito"; dColWidth[iBaseCol] = oD.dColWidth0 * 1.5; sTableMemory[2, iBaseCol++] = "Local";
            sTableMemory[1, iBaseCol] = "Tensão (V)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Tensão (V)";

            // One column per distinct lighting power rating, starting at column 4, with the rating
            // itself as its row-2 label.
            int UsedPowerLightListCount = oPanel.UsedPowerLightList.Count;
            if (UsedPowerLightListCount > 0)
            {
                // The data rows later find these keys by position through Keys.ToList(), so header
                // and data stay aligned only while both enumerations yield the keys in the same
                // order.
                foreach (int PowerLight in oPanel.UsedPowerLightList.Keys)
                {
                    // Every rating column repeats the same row-1 label so the later merge can span
                    // them as one group.
                    sTableMemory[1, iBaseCol] = "Quantidade de\npontos x potência de\niluminação (VA)"; dColWidth[iBaseCol] = oD.dColWidth0; sTableMemory[2, iBaseCol] = PowerLight.ToString(); iBaseCol++;
                }
            }

            int UsedPowerOutletListCount = oPanel.UsedPowerOutletList.Count;
            // Total number of rating columns; every column after the circuit columns is shifted
            // right by this amount.
            int iBaseColSalv = UsedPowerLightListCount + UsedPowerOutletListCount;
            if (UsedPowerOutletListCount > 0)
            {
                foreach (int PowerOutlet in oPanel.UsedPowerOutletList.Keys)
                {
                    sTableMemory[1, iBaseCol] = "Quantidade de\npontos x potência de\ntomadas (VA)"; dColWidth[iBaseCol] = oD.dColWidth0; sTableMemory[2, iBaseCol] = PowerOutlet.ToString(); iBaseCol++;
                }
            }

            // First computed column, at index 4 + L + O. The data loop and the merge calls address
            // the following columns by their offset from here, offsets 0 to 22 in exactly the
            // order written below.
            sTableMemory[1, iBaseCol] = "Potência (VA)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Potência (VA)";
            sTableMemory[1, iBaseCol] = "Potência (W)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Potência (W)";

            // Phase columns R, S and T at offsets 2 to 4, each 1/2.8 of the base width, sharing
            // one row-1 label.
            sTableMemory[1, iBaseCol] = "Potência instalada(VA)"; dColWidth[iBaseCol] = oD.dColWidth0 / 2.8; sTableMemory[2, iBaseCol++] = "R";
            sTableMemory[1, iBaseCol] = "Potência instalada(VA)"; dColWidth[iBaseCol] = oD.dColWidth0 / 2.8; sTableMemory[2, iBaseCol++] = "S";
            sTableMemory[1, iBaseCol] = "Potência instalada(VA)"; dColWidth[iBaseCol] = oD.dColWidth0 / 2.8; sTableMemory[2, iBaseCol++] = "T";

            // Offsets 5 to 10: design current, grouped-circuit count, grouping factor, loaded
            // conductors, temperature factor and corrected current; each repeats its label in both
            // header rows.
            sTableMemory[1, iBaseCol] = "Corrente de Projeto\nlb ou lp = P/U (A)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Corrente de Projeto\nlb ou lp = P/U (A)";
            sTableMemory[1, iBaseCol] = "Maior nº\nde circuitos\nagrupados"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Maior nº\nde circuitos\nagrupados";
            sTableMemory[1, iBaseCol] = "Fator de\nagrupamento\n(f) ou FCA"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Fator de\nagrupamento\n(f) ou FCA";
            sTableMemory[1, iBaseCol] = "Número\nde condutores\ncarregados"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Número\nde condutores\ncarregados";
            sTableMemory[1, iBaseCol] = "Fator de correção\nde temperatura\nFCT Tab.40 NBR"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Fator de correção\nde temperatura\nFCT Tab.40 NBR";
            sTableMemory[1, iBaseCol] = "Corrente\ncorrigida\nIc (A)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Corrente\ncorrigida\nIc (A)";

            // Offsets 11 to 15: installation method, nominal section, minimum section and the two
            // voltage-drop columns.
            sTableMemory[1, iBaseCol] = "Seção dos condutores dos circuitos"; dColWidth[iBaseCol] = oD.dColWidth0 * 2; sTableMemory[2, iBaseCol++] = "Método e Forma de instalação";
            sTableMemory[1, iBaseCol] = "Seção dos condutores dos circuitos"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Seção nominal\n(mm²)\nTab.36 NBR";
            sTableMemory[1, iBaseCol] = "Seção mínima\n(mm²)\nAdotada"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Seção mínima\n(mm²)\nAdotada";
            sTableMemory[1, iBaseCol] = "Queda de tensão"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Δe\nAcumulado (%)";
            sTableMemory[1, iBaseCol] = "Queda de tensão"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Seção nominal\n(mm²)\nTab.36 NBR";

            // Offsets 16 to 21 form the protection group; offset 22, the final conductor section,
            // ends at column iColumn - 1.
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Principal";
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.3; sTableMemory[2, iBaseCol++] = "Secundária";
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.7; sTableMemory[2, iBaseCol++] = "Pólos";
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Corrente corrigida\nIc (A)";
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Corrente nominal\n(A) DTM/DR";
            sTableMemory[1, iBaseCol] = "Proteção"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Capacidade condução\nde corrente\ndo condutor";
            sTableMemory[1, iBaseCol] = "Seção do\ncondutor final\n(mm²)"; dColWidth[iBaseCol] = oD.dColWidth0 / 1.5; sTableMemory[2, iBaseCol++] = "Seção do\ncondutor final\n(mm²)";

            //format Header
            tb.Rows[0].Height = oD.dHeaderRowHeight * 2;
            // Title row 0 is twice the header height; rows 1 and 2 use the header height itself.
            tb.Rows[1].Height = oD.dHeaderRowHeight;
            tb.Rows[2].Height = oD.dHeaderRowHeight;
            // At this point iBaseCol equals iColumn, so this loop styles and fills all three
            // header rows of every column and applies each column's width.
            for (int i = 0; i < iBaseCol; i++)
            {
                tb.Cells[0, i].Style = "_TITLE";
                // Title text is twice the header text height and left aligned, unlike the centred
                // header rows.
                tb.Cells[0, i].TextHeight = oD.iTextHeightHeader * 2;
                tb.Cells[0, i].TextString = sTableMemory[0, i];
                tb.Cells[0, i].Alignment = CellAlignment.MiddleLeft;

                tb.Cells[1, i].Style = "_HEADER";
                tb.Cells[1, i].TextHeight = oD.iTextHeightHeader;
                tb.Cells[1, i].TextString = sTableMemory[1, i];
                tb.Cells[1, i].Alignment = CellAlignment.MiddleCenter;

                tb.Cells[2, i].Style = "_HEADER";
                tb.Cells[2, i].TextHeight = oD.iTextHeightHeader;
                tb.Cells[2, i].TextString = sTableMemory[2, i];
                tb.Cells[2, i].Alignment = CellAlignment.MiddleCenter;
                tb.Columns[i].Width = dColWidth[i];
            }
            // Clears any merged cells across header rows 1 and 2, so the explicit merges at the
            // end start from single cells.
            tb.UnmergeCells(CellRange.Create(tb, 1, 0, 2, iBaseCol - 1));

            // iCounter indexes CircuitsOrderByName and advances once per data row, so table row i
            // shows circuit i - 3.
            int iCounter = 0;

            // iFinalCol is the first rating column (4, right after the circuit columns). iFinalRow
            // holds a column index: the first computed column, 4 + L + O. Example: with 2 lighting
            // and 3 outlet ratings it is 9.
            int iFinalCol = 4;
            int iDefaultCols = iFinalCol;
            int iFinalRow = iDefaultCols + iBaseColSalv;

            // Format circuits Rows and Data
            for (int i = 3; i < iRow - 2; i++)
            {
                // Data rows run from 3 up to iRow - 3, one per circuit; the last two rows are
                // filled separately below.
                tb.Rows[i].Height = oD.dRowHeight;
                // First four columns: circuit name, description, rooms and voltage text; every k
                // here matches a case, so the "_" default does not appear in these columns.
                for (int k = 0; k < iDefaultCols; k++)
                {
                    string sDataTemp = "_";
                    switch (k)
                    {
                        case 0:
                            sDataTemp = oPanel.CircuitsOrderByName[iCounter].Name;
                            break;
                        case 1:
                            sDataTemp = oPanel.CircuitsOrderByName[iCounter].Description;
                            break;
                        case 2:
                            sDataTemp = oPanel.CircuitsOrderByName[iCounter].Rooms;
                            break;
                        case 3:
                            sDataTemp = oPanel.CircuitsOrderByName[iCounter].VoltageTxt;
                            break;
                    }

                    tb.Cells[i, k].Style = "_DATA";
                    tb.Cells[i, k].TextString = sDataTemp;
                    tb.Cells[i, k].TextHeight = oD.iTextHeight;
                    tb.Cells[i, k].Alignment = CellAlignment.MiddleCenter;

                }

                // Each lighting column shows how many points of that rating the circuit has, or
                // stays blank when the circuit has no entry for it. Example: a circuit whose
                // DictPowerLight maps 100 to 3 shows 3 under the 100 column.
                if (UsedPowerLightListCount > 0)
                {
                    for (int k = iFinalCol; k < iFinalCol + UsedPowerLightListCount; k++)
                    {
                        // Column k maps back to the rating key at position k - iFinalCol, the same
                        // position the header used.
                        int iBaseCount = oPanel.UsedPowerLightList.Keys.ToList()[k - iFinalCol];

                        string sDataTemp = "";
                        if (oPanel.CircuitsOrderByName[iCounter].DictPowerLight.ContainsKey(iBaseCount))
                        {
                            int iValue = oPanel.CircuitsOrderByName[iCounter].DictPowerLight[iBaseCount];
                            sDataTemp = iValue.ToString();
                        }

                        tb.Cells[i, k].Style = "_DATA";
                        tb.Cells[i, k].TextString = sDataTemp;
                        tb.Cells[i, k].TextHeight = oD.iTextHeight;
                        tb.Cells[i, k].Alignment = CellAlignment.MiddleCenter;
                    }
                }

                if (UsedPowerOutletListCount > 0)
                {
                    // Outlet columns follow the lighting columns, so the key position is k minus
                    // both the first rating column and the lighting count.
                    for (int k = iFinalCol + UsedPowerLightListCount; k < iFinalCol + (UsedPowerLightListCount + UsedPowerOutletListCount); k++)
                    {
                        int iBaseCount = oPanel.UsedPowerOutletList.Keys.ToList()[k - (iFinalCol + UsedPowerLightListCount)];

                        string sDataTemp = "";
                        if (oPanel.CircuitsOrderByName[iCounter].DictPowerOutlet.ContainsKey(iBaseCount))
                        {
                            int iValue = oPanel.CircuitsOrderByName[iCounter].DictPowerOutlet[iBaseCount];
                            sDataTemp = iValue.ToString();
                        }

                        tb.Cells[i, k].Style = "_DATA";
                        tb.Cells[i, k].TextString = sDataTemp;
                        tb.Cells[i, k].TextHeight = oD.iTextHeight;
                        tb.Cells[i, k].Alignment = CellAlignment.MiddleCenter;
                    }
                }


                // Fills the 23 computed columns; the offset k - iFinalRow selects which value the
                // chain below writes.
                for (int k = iFinalRow; k < iBaseCol; k++)
                {
                    string sDataTemp = "_";
                    OFCElectricalPanelCircuit oCircuit = oPanel.CircuitsOrderByName[iCounter];
                    OFCElectricalPanel oPanelBase = null;
                    // For a circuit that feeds another panel, the delegate
                    // OnCircuitPanelIdToManagedPanel resolves that panel from the circuit's single
                    // entity. When the delegate is unset or the circuit has any other number of
                    // entities, oPanelBase stays null and the circuit's own values are used. The
                    // lookup is repeated for each column of the row.
                    if (oCircuit.IsPanel)
                    {
                        if(ZenleRix.MEP.Electrical.OFCElectricalCADServices.OnCircuitPanelIdToManagedPanel != null)
                        {
                            if(oCircuit.Entities.Count == 1)
                            {
                                ZenleRix.MEP.Electrical.OFCElectricalCADServices.OnCircuitPanelIdToManagedPanel(oCircuit.Entities[0], ref oPanelBase);
                            }
                        }
                    }


                    // Apparent power, active power, design current, corrected current, protection
                    // symbols and final wire section come from the fed panel when one was
                    // resolved; the remaining columns always use the circuit.
                    if (k == iFinalRow)
                    {
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.TotalApparentPower.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.TotalApparentPower.ToString("0.0");
                        }
                    }
                    else if (k == iFinalRow + 1)
                    {
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.TotalPower.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.TotalPower.ToString("0.0");
                        }
                    }
                    else if (k == iFinalRow + 2)
                    {
                        // Phase powers stay blank for panel circuits and for phases whose load is
                        // not positive; for other circuits the R, S and T entries are read
                        // directly from DictRST.
                        sDataTemp = !oCircuit.IsPanel && oCircuit.DictRST["R"] > 0 ? oCircuit.DictRST["R"].ToString() : "";
                    }
                    else if (k == iFinalRow + 3)
                    {
                        sDataTemp = !oCircuit.IsPanel && oCircuit.DictRST["S"] > 0 ? oCircuit.DictRST["S"].ToString() : "";
                    }
                    else if (k == iFinalRow + 4)
                    {
                        sDataTemp = !oCircuit.IsPanel && oCircuit.DictRST["T"] > 0 ? oCircuit.DictRST["T"].ToString() : "";
                    }
                    else if (k == iFinalRow + 5)
                    {
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.Ib.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.Ib.ToString("0.0");
                        }
                    }
                    else if (k == iFinalRow + 6)
                    {
                        sDataTemp = oCircuit.GroupedCircuits.ToString();
                    }
                    else if (k == iFinalRow + 7)
                    {
                        // Grouping factor derived from the grouped-circuit count by
                        // OFCElectricalService, shown with two decimals.
                        sDataTemp = OFCElectricalService.FindGroupedCircuitsFactor(oCircuit.GroupedCircuits).ToString("0.00");
                    }
                    else if (k == iFinalRow + 8)
                    {
                        sDataTemp = oCircuit.HotWires.ToString();
                    }
                    else if (k == iFinalRow + 9)
                    {
                        // Temperature factor derived from insulation type, installation method and
                        // ambient temperature.
                        sDataTemp = OFCElectricalService.FindTemperatureFactor(oCircuit.WireInsulationType, oCircuit.InstallationMethod, oCircuit.AmbientTemperature).ToString("0.00");
                    }
                    else if (k == iFinalRow + 10)
                    {
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.Ic.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.Ic.ToString("0.0");
                        }
                    }
                    else if (k == iFinalRow + 11)
                    {
                        sDataTemp = oCircuit.InstallationMethodTxt;
                    }
                    else if (k == iFinalRow + 12)
                    {
                        sDataTemp = oCircuit.WireSectionNominal.ToString("0.00");
                    }
                    else if (k == iFinalRow + 13)
                    {
                        sDataTemp = oCircuit.WireSectionMinimum.ToString("0.00");
                    }
                    else if (k == iFinalRow + 14)
                    {
                        //Queda de tensão
                        sDataTemp = "-";
                    }
                    else if (k == iFinalRow + 15)
                    {
                        //Queda de tensão
                        sDataTemp = "-";
                    }
                    else if (k == iFinalRow + 16)
                    {
                        //Proteção
                        if (oPanelBase != null)
                        {
                            // Reads the symbol of the main protection, so the fed panel or the
                            // circuit must have one assigned.
                            sDataTemp = oPanelBase.MainProtection.ProtectionTypeSymbol;
                        }
                        else
                        {
                            sDataTemp = oCircuit.MainProtection.ProtectionTypeSymbol;
                        }
                    }
                    else if (k == iFinalRow + 17)
                    {
                        //Proteção
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.SecondaryProtection.ProtectionTypeSymbol;
                        }
                        else
                        {
                            sDataTemp = oCircuit.SecondaryProtection.ProtectionTypeSymbol;
                        }
                    }
                    else if (k == iFinalRow + 18)
                    {
                        //Proteção
                        sDataTemp = oCircuit.Poles.ToString();
                    }
                    else if (k == iFinalRow + 19)
                    {
                        //Proteção
                        if (oPanelBase != null)
                        {
                            // Offset 19 repeats the corrected current of offset 10 under the
                            // protection group.
                            sDataTemp = oPanelBase.Ic.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.Ic.ToString("0.0");
                        }
                    }
                    else if (k == iFinalRow + 20)
                    {
                        //Proteção
                        sDataTemp = oCircuit.NominalCurrent;
                    }
                    else if (k == iFinalRow + 21)
                    {
                        //Proteção
                        sDataTemp = oCircuit.WireConductionCapability.ToString("0.0");
                    }
                    else if (k == iFinalRow + 22)
                    {
                        //Proteção
                        if (oPanelBase != null)
                        {
                            sDataTemp = oPanelBase.WireSection.ToString("0.0");
                        }
                        else
                        {
                            sDataTemp = oCircuit.WireSection.ToString("0.0");
                        }
                    }


                    // Every computed cell gets the data style regardless of its value.
                    tb.Cells[i, k].Style = "_DATA";
                    tb.Cells[i, k].TextString = sDataTemp;
                    tb.Cells[i, k].TextHeight = oD.iTextHeight;
                    tb.Cells[i, k].Alignment = CellAlignment.MiddleCenter;
                }
                iCounter++;
            }

            // Row-1 "Circuito" label spans the first three columns; the voltage column 3 spans
            // rows 1 and 2.
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 0, 1, 2));
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 3, 2, 3));

            if (UsedPowerLightListCount > 0)
            {
                // Rating group labels span row 1 only, so each rating stays visible in row 2;
                // skipped when a list is empty, since the range would end before it starts.
                tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 4, 1, 4 + UsedPowerLightListCount - 1)); // Luminaria
            }

            if (UsedPowerOutletListCount > 0)
            {
                tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 4 + UsedPowerLightListCount, 1, 4 + (UsedPowerLightListCount + UsedPowerOutletListCount) - 1)); // Tomadas
            }

            // Each range from here is a fixed position plus L + O. Potência VA and W each span
            // rows 1 and 2; example with L + O = 5: columns 9 and 10.
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 4 + (UsedPowerLightListCount + UsedPowerOutletListCount), 2, 4 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 5 + (UsedPowerLightListCount + UsedPowerOutletListCount), 2, 5 + (UsedPowerLightListCount + UsedPowerOutletListCount)));

            // R, S and T share the "Potência instalada" label across row 1 (computed offsets 2 to
            // 4).
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 6 + (UsedPowerLightListCount + UsedPowerOutletListCount), 1, 8 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            // Computed offsets 5 to 10 have the same label in both rows, so each spans rows 1 and
            // 2.
            for (int k = 9; k < 15; k++)
            {
                tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, k + (UsedPowerLightListCount + UsedPowerOutletListCount), 2, k + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            }
            // Method and nominal section share one row-1 label (offsets 11 and 12).
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 15 + (UsedPowerLightListCount + UsedPowerOutletListCount), 1, 16 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            // Minimum section spans rows 1 and 2 (offset 13).
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 17 + (UsedPowerLightListCount + UsedPowerOutletListCount), 2, 17 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            // The two voltage-drop columns share one row-1 label (offsets 14 and 15).
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 18 + (UsedPowerLightListCount + UsedPowerOutletListCount), 1, 19 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            // The six protection columns share one row-1 label (offsets 16 to 21).
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 20 + (UsedPowerLightListCount + UsedPowerOutletListCount), 1, 25 + (UsedPowerLightListCount + UsedPowerOutletListCount)));
            // The final conductor section spans rows 1 and 2 in the last column, 26 + L + O, which
            // equals iColumn - 1.
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, 1, 26 + (UsedPowerLightListCount + UsedPowerOutletListCount), 2, 26 + (UsedPowerLightListCount + UsedPowerOutletListCount)));


            // Circuit-total row is iRow - 2, right after the last circuit row, and the
            // distribution row is the last row. Example: 15 rows give rows 13 and 14.
            int iRowTotalCircuits = (iRow - 1) - 1; // Total circuits
            int iRowTotal = iRowTotalCircuits + 1; // Total panel
            tb.Cells[iRowTotalCircuits, 0].Style = "_DATA";
            tb.Cells[iRowTotalCircuits, 0].TextString = "SOMATÓRIO DOS CIRCUITOS";
            tb.Cells[iRowTotalCircuits, 0].TextHeight = oD.iTextHeight;
            tb.Cells[iRowTotalCircuits, 0].Alignment = CellAlignment.MiddleCenter;
            // The label covers the circuit and rating columns, 0 to iFinalRow - 1; only column 0
            // is styled because the merged cell shows column 0's content.
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, iRowTotalCircuits, 0, iRowTotalCircuits, iFinalRow - 1));

            // Panel totals in the computed columns: offsets 0 to 4 hold apparent, active and
            // per-phase power, 5 a dash, 6 and 7 the panel's grouping count and factor, and the
            // rest are blank.
            for (int k = iFinalRow; k < iColumn; k++)
            {
                string sTemp = "";
                if (k == iFinalRow)
                {
                    sTemp = oPanel.TotalApparentPower.ToString("0.0");
                }
                else if (k == iFinalRow + 1)
                {
                    sTemp = oPanel.TotalPower.ToString("0.0");
                }
                else if (k == iFinalRow + 2)
                {
                    sTemp = oPanel.TotalPowerR.ToString();
                }
                else if (k == iFinalRow + 3)
                {
                    sTemp = oPanel.TotalPowerS.ToString();
                }
                else if (k == iFinalRow + 4)
                {
                    sTemp = oPanel.TotalPowerT.ToString();
                }
                else if (k == iFinalRow + 5)
                {
                    sTemp = "-";
                }
                else if (k == iFinalRow + 6)
                {
                    sTemp = oPanel.TotalGroupedCircuits.ToString();
                }
                else if (k == iFinalRow + 7)
                {
                    sTemp = oPanel.TotalGroupedFactor.ToString("0.00");
                }
                else
                {
                    sTemp = "";
                }

                tb.Cells[iRowTotalCircuits, k].Style = "_DATA";
                tb.Cells[iRowTotalCircuits, k].TextString = sTemp;
                tb.Cells[iRowTotalCircuits, k].TextHeight = oD.iTextHeight;
                tb.Cells[iRowTotalCircuits, k].Alignment = CellAlignment.MiddleCenter;
            }

            // Format Total Distributing Row 
            tb.Cells[iRowTotal, 0].Style = "_DATA";
            // Distribution row label for the circuit between the distribution panel and the meter
            // panel; its texts are wrapped in inline formatting braces inside the cell string.
            tb.Cells[iRowTotal, 0].TextString = "{\\BDISTRIBUIÇÃO}";
            tb.Cells[iRowTotal, 0].TextHeight = oD.iTextHeight;
            tb.Cells[iRowTotal, 0].Alignment = CellAlignment.MiddleCenter;
            // Label spans columns 0 and 1; column 2 holds the description and column 3 the panel
            // voltage.
            tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, iRowTotal, 0, iRowTotal, 1));

            tb.Cells[iRowTotal, 2].Style = "_DATA";
            tb.Cells[iRowTotal, 2].TextString = "{\\BCircuito entre o quadro de\ndistribuição e o quadro medidor.}";
            tb.Cells[iRowTotal, 2].TextHeight = oD.iTextHeight;
            tb.Cells[iRowTotal, 2].Alignment = CellAlignment.MiddleCenter;

            tb.Cells[iRowTotal, 3].Style = "_DATA";
            tb.Cells[iRowTotal, 3].TextString = "{\\B" + oPanel.VoltageTxt + "}";
            tb.Cells[iRowTotal, 3].TextHeight = oD.iTextHeight;
            tb.Cells[iRowTotal, 3].Alignment = CellAlignment.MiddleCenter;


            // Rating columns in this row are emptied and merged into one blank block for lighting
            // and one for outlets; the computed columns of this row are not written here.
            if (UsedPowerLightListCount > 0)
            {
                for (int k = iFinalCol; k < iFinalCol + UsedPowerLightListCount; k++)
                {
                    tb.Cells[iRowTotal, k].Style = "_DATA";
                    tb.Cells[iRowTotal, k].TextString = "";
                    tb.Cells[iRowTotal, k].TextHeight = oD.iTextHeight;
                    tb.Cells[iRowTotal, k].Alignment = CellAlignment.MiddleCenter;
                }
                tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, iRowTotal, iFinalCol, iRowTotal, iFinalCol + UsedPowerLightListCount - 1)); // Luminaria
            }

            if (UsedPowerOutletListCount > 0)
            {
                for (int k = iFinalCol + UsedPowerLightListCount; k < iFinalCol + (UsedPowerLightListCount + UsedPowerOutletListCount); k++)
                {
                    tb.Cells[iRowTotal, k].Style = "_DATA";
                    tb.Cells[iRowTotal, k].TextString = "";
                    tb.Cells[iRowTotal, k].TextHeight = oD.iTextHeight;
                    tb.Cells[iRowTotal, k].Alignment = CellAlignment.MiddleCenter;
                }
                tb.MergeCells(Autodesk.AutoCAD.DatabaseServices.CellRange.Create(tb, iRowTotal, iFinalCol + UsedPowerLightListCount, iRowTotal, iFinalCol + (UsedPowerLightListCount + UsedPowerOutletListCount) - 1)); // Tomadas
            }


            // Returns the same Table instance that was passed by reference and filled in place.
            return tb;
        }

        /// <summary>
        /// CreatePanelTable responsable to create a Panel Details Table with circuits data
        /// </summary>
        /// <param name="oPanel">OFCElectricalPanel Panel</param>
        /// <param name="dScale">Double Scale</param>
        public static void CreatePanelTable(OFCElectricalPanel oPanel, double dScale)
        {
            // Stops with a message box when the panel has no bus bars or no circuits; both cases
            // show the same message and nothing is drawn.
            if (oPanel.BusBarList.Count() == 0 || oPanel.Circuits.Count == 0) 
            {
                System.Windows.Forms.MessageBox.Show("This Panel has no Circuits", "Panel Table", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return;
            }
            // oD is a static field shared by this class; it is replaced on each call and must be
            // set before FormatTable, which reads every size from it.
            oD = new OFCElectricalCADDiagramParam(dScale);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // Asks for the table's insertion point; on cancel or any non-OK status the method
            // returns without opening a transaction.
            PromptPointResult pr = ed.GetPoint("\n" + ZenleRix.Properties.Resources.msgPanelTableInsert);
            if (pr.Status == PromptStatus.OK)
            {
                // All database changes happen in this one transaction, so nothing remains from a
                // failed attempt.
                Transaction tr = doc.TransactionManager.StartTransaction();
                try
                {
                    BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    // Current space is opened for write because the new table is appended to it.
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    Table acTable = new Table();

                    // Style, position and layer are set before FormatTable; the cell style names
                    // it assigns (_TITLE, _HEADER, _DATA) refer to cell styles of the table style
                    // set here.
                    acTable.TableStyle = oD.idTbl2;
                    acTable.Position = pr.Value;
                    acTable.LayerId = OFCElectricalCADDiagramParam.idLayer(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2);

                    FormatTable(oPanel, tr, ref acTable, db, bt);
                    // Recomputes the table layout after all sizes, texts and merges are set,
                    // before the table is added to the drawing.
                    acTable.GenerateLayout();

                    btr.AppendEntity(acTable);
                    // Registers the new table with the transaction so it is saved to the drawing
                    // on commit.
                    tr.AddNewlyCreatedDBObject(acTable, true);
                    tr.Commit();
                }
                catch (System.Exception)
                {
                    // Any exception rolls back the transaction, so no partial table is added; the
                    // exception is not reported further and the command ends without a table.
                    tr.Abort();
                }
            }
        }
    }
}
