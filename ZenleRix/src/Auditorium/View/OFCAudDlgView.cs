using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using ZenleRix.Auditorium.CalculadorAuditorio;
using ZenleRix.Auditorium.Controler;
using ZenleRix.Auditorium.Model;
using ZenleRix.Dictionary;

namespace ZenleRix.Auditorium.View
{
    /// <summary>
    /// The logic of the auditorium dialog (OFCAudMain): the selected paths, the preview drawing holding
    /// their baselines, the distribution of chairs along each path, the chairs' identification, and the row
    /// data kept in the drawing (PelreNor/Auditorium, one Xrecord per baseline handle) for EAUD.
    /// </summary>
    public class OFCAudDlgView
    {
        #region Variables
        private const string DIC_PELRENOR = "PelreNor";
        private const string DIC_AUDITORIUM = "Auditorium";

        /// <summary>
        /// Where a chair stands in the path's lists, as stored in the row data.
        /// </summary>
        private const short CHAIR_START = 0;
        private const short CHAIR_ROW = 1;
        private const short CHAIR_END = 2;

        private OFCAudMain _dlgAudit;
        private List<OFCAudPath> _lstPaths;
        private Database _dbPreview;
        #endregion

        #region Constructor
        public OFCAudDlgView(OFCAudMain dlgAudit)
        {
            _dlgAudit = dlgAudit;
            _lstPaths = new List<OFCAudPath>();
            _dbPreview = new Database();
        }
        #endregion

        #region Properties
        public List<OFCAudPath> LstPaths
        {
            get { return _lstPaths; }
            set { _lstPaths = value; }
        }

        /// <summary>
        /// The preview drawing: a copy of the selected baselines.
        /// </summary>
        public Database DbPreview
        {
            get { return _dbPreview; }
        }

        /// <summary>
        /// The selected baselines in the drawing, in the order of the paths.
        /// </summary>
        public ObjectIdCollection ObjOriginalIdColl
        {
            get
            {
                ObjectIdCollection objIdColl = new ObjectIdCollection();
                foreach (OFCAudPath objPath in _lstPaths)
                {
                    objIdColl.Add(objPath.ObjIdOrigLine);
                }
                return objIdColl;
            }
        }

        /// <summary>
        /// The insertion point of the rows: 1, 2 or 3 for the radio buttons rb1, rb2 and rb3.
        /// </summary>
        public int SelPtInsertion
        {
            get
            {
                if (_dlgAudit.rb1.IsChecked == true)
                    return 1;
                if (_dlgAudit.rb3.IsChecked == true)
                    return 3;
                return 2;
            }
            set
            {
                switch (value)
                {
                    case 1:
                        _dlgAudit.rb1.IsChecked = true;
                        break;
                    case 3:
                        _dlgAudit.rb3.IsChecked = true;
                        break;
                    default:
                        _dlgAudit.rb2.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The alignment of the rows (BRAVAFENAudService.Aligment): 0 left, 1 center, 2 right, 3 dispersed.
        /// </summary>
        public int SelAlignment
        {
            get { return _dlgAudit.cbAlign.SelectedIndex; }
            set { _dlgAudit.cbAlign.SelectedIndex = value; }
        }
        #endregion

        #region Distribution and preview
        /// <summary>
        /// Fills the path with the seats that fit between its start and end chairs: the main chair's model
        /// and the models ticked in the distribution list, counted by the optimiser (the main chair never gets
        /// fewer seats than another model) and ordered as the priorities say (larger or smaller chairs in
        /// the centre or at the ends). The chairs at the ends of the row take the end accessories.
        /// </summary>
        public void AutomaticDistribute(OFCAudPath objPath)
        {
            OFCAudChair objMainChair = BRAVAFENAudService.MainChair;

            List<OFCAudChair> lstModelChairs = new List<OFCAudChair>();
            lstModelChairs.Add(objMainChair);
            foreach (OFCAudChair objChair in BRAVAFENAudService.DicNonSelModel.Values)
            {
                if (objChair.IsSelected && objChair.SelectedLibrary == objMainChair.SelectedLibrary && objChair.SelectedModel != objMainChair.SelectedModel)
                    lstModelChairs.Add(objChair);
            }

            Dictionary<ModeloAssento, OFCAudChair> dicChairOfModel = new Dictionary<ModeloAssento, OFCAudChair>();
            foreach (OFCAudChair objChair in lstModelChairs)
            {
                dicChairOfModel.Add(new ModeloAssento(objChair.GetWidthConfig(ConfigPosition.Central)), objChair);
            }

            // The optimiser counts central seats: a row's first chair takes its left end in place of the
            // central one and its last chair takes the right end as well.
            double dLength = objPath.LineWidth - objPath.GetTotalStartEndWidth();
            if (objPath.LstStartChairs.Count == 0)
                dLength -= objMainChair.GetWidthConfig(ConfigPosition.Left) - objMainChair.GetWidthConfig(ConfigPosition.Central);
            if (objPath.LstEndChairs.Count == 0)
                dLength -= objMainChair.GetWidthConfig(ConfigPosition.Right) - objMainChair.GetWidthConfig(ConfigPosition.Central);

            CalculadoraAuditorio.TipoOrdenacao eOrdenacao = (CalculadoraAuditorio.TipoOrdenacao)(_dlgAudit.cbPrioSize.SelectedIndex * 2 + _dlgAudit.cbPrioPosition.SelectedIndex);
            CalculadoraAuditorio objCalc = new CalculadoraAuditorio(Math.Max(dLength, 0), eOrdenacao, dicChairOfModel.Keys.ToList(), true);
            objCalc.calcular();

            List<OFCAudChair> lstRow = new List<OFCAudChair>();
            foreach (ModeloAssento objModelo in objCalc.ModelosOrdenados)
            {
                OFCAudChair objChair = dicChairOfModel[objModelo].Clone();
                objChair.ConfigType = ConfigPosition.Central;
                lstRow.Add(objChair);
            }
            if (lstRow.Count == 1 && objPath.LstStartChairs.Count == 0 && objPath.LstEndChairs.Count == 0)
            {
                lstRow[0].ConfigType = ConfigPosition.Single;
            }
            else if (lstRow.Count > 0)
            {
                if (objPath.LstStartChairs.Count == 0)
                    lstRow.First().ConfigType = ConfigPosition.Left;
                if (objPath.LstEndChairs.Count == 0)
                    lstRow.Last().ConfigType = ConfigPosition.Right;
            }

            // The end chairs were laid from the line's end inwards.
            objPath.LstAllChairs.Clear();
            objPath.LstAllChairs.AddRange(objPath.LstStartChairs);
            objPath.LstAllChairs.AddRange(lstRow);
            objPath.LstAllChairs.AddRange(Enumerable.Reverse(objPath.LstEndChairs));
            objPath.IsManual = false;
        }

        /// <summary>
        /// Numbers the chairs, then draws the rows of every path with their baselines in a new drawing and
        /// shows it in the dialog's preview.
        /// </summary>
        public void AtualizePreview()
        {
            for (int i = 0; i < _lstPaths.Count; i++)
            {
                SetIdentification(_lstPaths[i], i);
            }

            Database db = new Database();
            BRAVAFENAudService.InsertBlocks(db, _lstPaths, true);

            ObjectIdCollection objPreviewIdColl = new ObjectIdCollection();
            foreach (OFCAudPath objPath in _lstPaths)
            {
                objPreviewIdColl.Add(objPath.ObjIdPreviewLine);
            }
            _dbPreview.Wblock(db, objPreviewIdColl, new Point3d(0, 0, 0), DuplicateRecordCloning.Ignore);

            _dlgAudit._Preview.SetDB(db);
            _dlgAudit._Preview.refreshView();
        }

        /// <summary>
        /// Gives the path's chairs the lighting and identification chosen for the main chair (OFCAudIlumId)
        /// and their numbers: the row's (HalId, one step per path) on the row's end accessories, the seat's
        /// (SeatId, one step per chair from left to right) on the chair.
        /// </summary>
        private void SetIdentification(OFCAudPath objPath, int iRow)
        {
            OFCAudChair objMainChair = BRAVAFENAudService.MainChair;
            BRAVAFENAudConfigIluId objCfgIluId = BRAVAFENAudService.CfgIluId;

            string sRowId = objCfgIluId.HalIdPre + StepValue(objCfgIluId.HalIdInitVal, iRow) + objCfgIluId.HalIdSu;
            int iSeat = 0;
            foreach (OFCAudChair objChair in objPath.LstAllChairs)
            {
                string sSeatId = objCfgIluId.SeatIdPre + StepValue(objCfgIluId.SeatIdInitVal, iSeat) + objCfgIluId.SeatIdSu;
                iSeat++;

                objChair.ConfIluIdChair = objMainChair.ConfIluIdChair;
                objChair.ConfIluIdLeft = objMainChair.ConfIluIdLeft;
                objChair.ConfIluIdCenter = objMainChair.ConfIluIdCenter;
                objChair.ConfIluIdRight = objMainChair.ConfIluIdRight;

                objChair.NumbIdLeft = sRowId;
                objChair.NumbIdRight = sRowId;
                objChair.NumbIdCenter = sSeatId;
                objChair.NumbIdChair = sSeatId;
            }
        }

        /// <summary>
        /// The value iStep places after sInitVal: numbers count on (7, 8, 9, 10), letters run as a sheet's
        /// columns do (Y, Z, AA); any other value stays as it is.
        /// </summary>
        private static string StepValue(string sInitVal, int iStep)
        {
            int iNumber;
            if (int.TryParse(sInitVal, out iNumber))
                return (iNumber + iStep).ToString();

            if (sInitVal.Length == 0 || sInitVal.Any(cLetter => cLetter < 'A' || cLetter > 'Z'))
                return sInitVal;

            int iValue = 0;
            foreach (char cLetter in sInitVal)
            {
                iValue = iValue * 26 + (cLetter - 'A' + 1);
            }
            iValue += iStep;

            string sValue = "";
            while (iValue > 0)
            {
                sValue = (char)('A' + (iValue - 1) % 26) + sValue;
                iValue = (iValue - 1) / 26;
            }
            return sValue;
        }
        #endregion

        #region Row data in the drawing
        /// <summary>
        /// Keeps each path's row in the drawing under its baseline's handle: whether it was made by hand,
        /// the main chair with its lighting and identification, the chairs and the entities drawn for it.
        /// </summary>
        public void WriteLine()
        {
            OFCAudChair objMainChair = BRAVAFENAudService.MainChair;
            BRAVAFENAudConfigIluId objCfgIluId = BRAVAFENAudService.CfgIluId;

            Dictionary<string, TypedValue[]> dicRows = new Dictionary<string, TypedValue[]>();
            foreach (OFCAudPath objPath in _lstPaths)
            {
                List<TypedValue> lstRow = new List<TypedValue>();
                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)(objPath.IsManual ? 1 : 0)));
                AddChair(lstRow, objMainChair, CHAIR_ROW);
                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objMainChair.ConfIluIdChair));
                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objMainChair.ConfIluIdLeft));
                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objMainChair.ConfIluIdCenter));
                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objMainChair.ConfIluIdRight));
                foreach (string sId in new[] { objCfgIluId.HalIdPre, objCfgIluId.HalIdInitVal, objCfgIluId.HalIdSu, objCfgIluId.SeatIdPre, objCfgIluId.SeatIdInitVal, objCfgIluId.SeatIdSu })
                {
                    lstRow.Add(new TypedValue((int)DxfCode.Text, sId ?? ""));
                }

                lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objPath.LstAllChairs.Count));
                foreach (OFCAudChair objChair in objPath.LstAllChairs)
                {
                    short iPlace = objPath.LstStartChairs.Contains(objChair) ? CHAIR_START : objPath.LstEndChairs.Contains(objChair) ? CHAIR_END : CHAIR_ROW;
                    AddChair(lstRow, objChair, iPlace);
                }

                foreach (ObjectId objId in objPath.ObjIdCollOrigBlocks)
                {
                    lstRow.Add(new TypedValue((int)DxfCode.SoftPointerId, objId));
                }

                dicRows[objPath.ObjIdOrigLine.Handle.ToString()] = lstRow.ToArray();
            }

            BRAVAFENDictionaryUtils.WriteDictionary(new List<string> { DIC_PELRENOR, DIC_AUDITORIUM }, dicRows);
        }

        /// <summary>
        /// Reads back the rows WriteLine kept for the selected baselines (EAUD): the main chair and its
        /// settings, each path's chairs, and the entities drawn for it, which the next insertion erases. The
        /// models of a row other than the main chair's are ticked in the distribution list again.
        /// </summary>
        public void ReadDictionary()
        {
            OFCAudChair objMainChair = BRAVAFENAudService.MainChair;

            foreach (OFCAudPath objPath in _lstPaths)
            {
                string sKey = objPath.ObjIdOrigLine.Handle.ToString();
                Dictionary<string, TypedValue[]> dicRow = new Dictionary<string, TypedValue[]>();
                if (!BRAVAFENDictionaryUtils.LoadDictionaryByName(new List<string> { DIC_PELRENOR, DIC_AUDITORIUM, sKey }, ref dicRow) || !dicRow.ContainsKey(sKey))
                    continue;

                TypedValue[] arrRow = dicRow[sKey];
                int iPos = 0;
                objPath.IsManual = (short)arrRow[iPos++].Value != 0;

                short iPlace;
                OFCAudChair objStoredMain = ReadChair(arrRow, ref iPos, out iPlace);
                if (objStoredMain != null)
                {
                    objMainChair.SelectedLibrary = objStoredMain.SelectedLibrary;
                    objMainChair.SelectedModel = objStoredMain.SelectedModel;
                    if (objStoredMain.SelectedAccessory != null)
                        objMainChair.SelectedAccessory = objStoredMain.SelectedAccessory;
                    objMainChair.IsIndividual = objStoredMain.IsIndividual;
                }
                objMainChair.ConfIluIdChair = (ConfigBlock)(short)arrRow[iPos++].Value;
                objMainChair.ConfIluIdLeft = (ConfigBlock)(short)arrRow[iPos++].Value;
                objMainChair.ConfIluIdCenter = (ConfigBlock)(short)arrRow[iPos++].Value;
                objMainChair.ConfIluIdRight = (ConfigBlock)(short)arrRow[iPos++].Value;

                BRAVAFENAudConfigIluId objCfgIluId = BRAVAFENAudService.CfgIluId;
                objCfgIluId.HalIdPre = (string)arrRow[iPos++].Value;
                objCfgIluId.HalIdInitVal = (string)arrRow[iPos++].Value;
                objCfgIluId.HalIdSu = (string)arrRow[iPos++].Value;
                objCfgIluId.SeatIdPre = (string)arrRow[iPos++].Value;
                objCfgIluId.SeatIdInitVal = (string)arrRow[iPos++].Value;
                objCfgIluId.SeatIdSu = (string)arrRow[iPos++].Value;

                objPath.LstAllChairs.Clear();
                objPath.LstStartChairs.Clear();
                objPath.LstEndChairs.Clear();
                int iChairs = (short)arrRow[iPos++].Value;
                for (int i = 0; i < iChairs; i++)
                {
                    OFCAudChair objChair = ReadChair(arrRow, ref iPos, out iPlace);
                    if (objChair == null)
                        continue;

                    objPath.LstAllChairs.Add(objChair);
                    if (iPlace == CHAIR_START)
                        objPath.LstStartChairs.Add(objChair);
                    else if (iPlace == CHAIR_END)
                        objPath.LstEndChairs.Insert(0, objChair);
                    else if (objChair.SelectedModel != objMainChair.SelectedModel)
                    {
                        if (!BRAVAFENAudService.DicNonSelModel.ContainsKey(objChair.SelectedModel.ProductID))
                            BRAVAFENAudService.DicNonSelModel.Add(objChair.SelectedModel.ProductID, new OFCAudChair(objChair.SelectedModel));
                        BRAVAFENAudService.DicNonSelModel[objChair.SelectedModel.ProductID].IsSelected = true;
                    }
                }

                objPath.ObjIdCollOrigBlocks.Clear();
                for (; iPos < arrRow.Length; iPos++)
                {
                    objPath.ObjIdCollOrigBlocks.Add((ObjectId)arrRow[iPos].Value);
                }
            }
        }

        /// <summary>
        /// A chair in the row data: its model, accessory, place in the path, position in the row and
        /// whether it stands alone.
        /// </summary>
        private static void AddChair(List<TypedValue> lstRow, OFCAudChair objChair, short iPlace)
        {
            lstRow.Add(new TypedValue((int)DxfCode.Text, objChair.SelectedModel.ProductID));
            lstRow.Add(new TypedValue((int)DxfCode.Text, objChair.SelectedAccessory != null ? objChair.SelectedAccessory.Name : ""));
            lstRow.Add(new TypedValue((int)DxfCode.Int16, iPlace));
            lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)objChair.ConfigType));
            lstRow.Add(new TypedValue((int)DxfCode.Int16, (short)(objChair.IsIndividual ? 1 : 0)));
        }

        /// <summary>
        /// The chair AddChair wrote, or null when its model is no longer in the auditorium libraries.
        /// </summary>
        private static OFCAudChair ReadChair(TypedValue[] arrRow, ref int iPos, out short iPlace)
        {
            string sProductID = (string)arrRow[iPos++].Value;
            string sAccessory = (string)arrRow[iPos++].Value;
            iPlace = (short)arrRow[iPos++].Value;
            ConfigPosition eConfigType = (ConfigPosition)(short)arrRow[iPos++].Value;
            bool bIsIndividual = (short)arrRow[iPos++].Value != 0;

            OFCAudModel objModel = BRAVAFENAudService.ListAuditoriumLibrary.SelectMany(objLibrary => objLibrary.ListModels).FirstOrDefault(objItem => objItem.ProductID == sProductID);
            if (objModel == null)
                return null;

            OFCAudChair objChair = new OFCAudChair(objModel);
            objChair.SelectedAccessory = objChair.SourceAccessory.FirstOrDefault(objAccessory => objAccessory.Name == sAccessory);
            objChair.ConfigType = eConfigType;
            objChair.IsIndividual = bIsIndividual;
            return objChair;
        }
        #endregion
    }
}
