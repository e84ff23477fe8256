// Stand-in for the CAD program's managed API: the command line of a document. Messages go to
// stdout; each prompt reads its answer from the next line of the command input:
// - a point as x,y or x,y,z (user coordinates);
// - a number, an integer, a string (up to the first space unless spaces are allowed);
// - a keyword by its name or the start of it; Enter takes the default where there is one;
// - objects as their handles (hexadecimal, separated by spaces or commas) or ALL, one or more
//   lines, ended by an empty line (keywords may be typed between them);
// - the end of the input cancels.
// The view of the document's window is kept as its center, height and width (plan view).
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private readonly Document _objDocument;
        private bool _bForcedPick;
        private ViewTableRecord _objView = new ViewTableRecord();

        internal Editor(Document objDocument)
        {
            _objDocument = objDocument;
            CurrentUserCoordinateSystem = Matrix3d.Identity;
        }

        public Document Document
        {
            get { return _objDocument; }
        }

        public Matrix3d CurrentUserCoordinateSystem { get; set; }

        public ObjectId ActiveViewportId
        {
            get { return _objDocument.Database.CurrentViewportTableRecordId; }
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Out.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
            Console.Out.Flush();
        }

        #region View
        public ViewTableRecord GetCurrentView()
        {
            // Only the center, height and width are kept, so this is always a plan view. AutoCAD's
            // view record also carries the view direction, target and twist, which are dropped
            // here.
            return new ViewTableRecord { CenterPoint = _objView.CenterPoint, Height = _objView.Height, Width = _objView.Width };
        }

        public void SetCurrentView(ViewTableRecord value)
        {
            _objView = new ViewTableRecord { CenterPoint = value.CenterPoint, Height = value.Height, Width = value.Width };
        }
        #endregion

        #region Points
        /// <summary>
        /// Raised for each point given (to prompts and jigs), with the entities at it while forced
        /// picking is on.
        /// </summary>
        public event PointMonitorEventHandler PointMonitor;

        public void TurnForcedPickOn()
        {
            _bForcedPick = true;
        }

        public void TurnForcedPickOff()
        {
            _bForcedPick = false;
        }

        internal void OnPointInput(Point3d ptWorld)
        {
            if (PointMonitor != null)
            {
                List<ObjectId> lstPicked = _bForcedPick ? EntitiesAt(ptWorld) : new List<ObjectId>();
                PointMonitor(this, new PointMonitorEventArgs(new InputPointContext(ptWorld, lstPicked)));
            }
        }

        /// <summary>
        /// The curves of the current space that pass within the pick box (PICKBOX, taken in drawing
        /// units) of the point.
        /// </summary>
        private List<ObjectId> EntitiesAt(Point3d ptWorld)
        {
            // PICKBOX is a size in pixels in AutoCAD; this stub uses it as a distance in drawing
            // units, and only curves are tested against it.
            double dAperture = Convert.ToDouble(ApplicationServices.Core.Application.GetSystemVariable("PICKBOX"), CultureInfo.InvariantCulture);
            List<ObjectId> lstPicked = new List<ObjectId>();
            foreach (ObjectId id in CurrentSpace())
            {
                Curve objCurve = id.Target as Curve;
                if (objCurve != null && objCurve.GetClosestPointTo(ptWorld, false).DistanceTo(ptWorld) <= dAperture)
                {
                    lstPicked.Add(id);
                }
            }
            return lstPicked;
        }

        public PromptPointResult GetPoint(string message)
        {
            return GetPoint(new PromptPointOptions(message));
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string sAnswer = CommandLine.Prompt(options.Display(null));
                if (sAnswer == null)
                {
                    return new PromptPointResult(PromptStatus.Cancel, "", new Point3d());
                }
                Keyword objKeyword = options.Keywords.Match(sAnswer);
                if (objKeyword != null)
                {
                    return new PromptPointResult(PromptStatus.Keyword, objKeyword.GlobalName, new Point3d());
                }
                Point3d ptValue;
                if (TryParsePoint(sAnswer, out ptValue))
                {
                    OnPointInput(ptValue.TransformBy(CurrentUserCoordinateSystem));
                    return new PromptPointResult(PromptStatus.OK, sAnswer, ptValue);
                }
                WriteMessage("\nPoint or option keyword required.\n");
            }
        }
        #endregion

        #region Numbers, keywords, strings
        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            string sDefault = options.UseDefaultValue ? options.DefaultValue.ToString(CultureInfo.InvariantCulture) : null;
            while (true)
            {
                string sAnswer = CommandLine.Prompt(options.Display(options.Keywords.Default ?? sDefault));
                if (sAnswer == null)
                {
                    return new PromptDoubleResult(PromptStatus.Cancel, "", 0);
                }
                if (sAnswer.Length == 0)
                {
                    if (options.Keywords.Default != null)
                    {
                        return new PromptDoubleResult(PromptStatus.Keyword, options.Keywords.Default, 0);
                    }
                    if (options.UseDefaultValue)
                    {
                        return new PromptDoubleResult(PromptStatus.OK, sDefault, options.DefaultValue);
                    }
                    if (options.AllowNone)
                    {
                        return new PromptDoubleResult(PromptStatus.None, "", 0);
                    }
                }
                Keyword objKeyword = options.Keywords.Match(sAnswer);
                if (objKeyword != null)
                {
                    return new PromptDoubleResult(PromptStatus.Keyword, objKeyword.GlobalName, 0);
                }
                double dValue;
                string sProblem = CheckNumber(sAnswer, options, out dValue);
                if (sProblem == null)
                {
                    return new PromptDoubleResult(PromptStatus.OK, sAnswer, dValue);
                }
                if (options.AllowArbitraryInput && sAnswer.Length > 0)
                {
                    return new PromptDoubleResult(PromptStatus.Keyword, sAnswer, 0);
                }
                WriteMessage("\n" + sProblem + "\n");
            }
        }

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            while (true)
            {
                string sAnswer = CommandLine.Prompt(options.Display(options.Keywords.Default));
                if (sAnswer == null)
                {
                    return new PromptIntegerResult(PromptStatus.Cancel, "", 0);
                }
                // UseDefaultValue is ignored here: Enter with no default keyword and no AllowNone
                // asks again. AutoCAD's integer prompt returns its DefaultValue instead.
                if (sAnswer.Length == 0)
                {
                    if (options.Keywords.Default != null)
                    {
                        return new PromptIntegerResult(PromptStatus.Keyword, options.Keywords.Default, 0);
                    }
                    if (options.AllowNone)
                    {
                        return new PromptIntegerResult(PromptStatus.None, "", 0);
                    }
                }
                Keyword objKeyword = options.Keywords.Match(sAnswer);
                if (objKeyword != null)
                {
                    return new PromptIntegerResult(PromptStatus.Keyword, objKeyword.GlobalName, 0);
                }
                int iValue;
                if (!int.TryParse(sAnswer, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
                {
                    WriteMessage("\nRequires an integer value.\n");
                    continue;
                }
                double dValue;
                string sProblem = CheckNumber(sAnswer, options, out dValue);
                if (sProblem == null)
                {
                    return new PromptIntegerResult(PromptStatus.OK, sAnswer, iValue);
                }
                WriteMessage("\n" + sProblem + "\n");
            }
        }

        private static string CheckNumber(string sAnswer, PromptNumericalOptions objOptions, out double dValue)
        {
            if (!TryParseNumber(sAnswer, out dValue))
            {
                return "Requires numeric value.";
            }
            if (dValue == 0 && !objOptions.AllowZero)
            {
                return "Value must be nonzero.";
            }
            if (dValue < 0 && !objOptions.AllowNegative)
            {
                return "Value must be positive.";
            }
            return null;
        }

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string sAnswer = CommandLine.Prompt(options.Display(null));
                if (sAnswer == null)
                {
                    return new PromptResult(PromptStatus.Cancel, "");
                }
                if (sAnswer.Length == 0)
                {
                    if (options.Keywords.Default != null)
                    {
                        return new PromptResult(PromptStatus.OK, options.Keywords.Default);
                    }
                    if (options.AllowNone)
                    {
                        return new PromptResult(PromptStatus.None, "");
                    }
                }
                Keyword objKeyword = options.Keywords.Match(sAnswer);
                if (objKeyword != null)
                {
                    return new PromptResult(PromptStatus.OK, objKeyword.GlobalName);
                }
                WriteMessage("\nInvalid option keyword.\n");
            }
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string sAnswer = CommandLine.Prompt(options.Display(null));
            if (sAnswer == null)
            {
                return new PromptResult(PromptStatus.Cancel, "");
            }
            if (!options.AllowSpaces && sAnswer.IndexOf(' ') >= 0)
            {
                sAnswer = sAnswer.Substring(0, sAnswer.IndexOf(' '));
            }
            return new PromptResult(PromptStatus.OK, sAnswer);
        }
        #endregion

        #region Selection
        /// <summary>
        /// Selects objects by handle or ALL, line by line, until an empty line (or the first pick
        /// when SingleOnly); objects the filter rejects are left out. Nothing selected is an error.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            List<ObjectId> lstSelected = new List<ObjectId>();
            string sMessage = string.IsNullOrEmpty(options.MessageForAdding) ? "Select objects: " : options.MessageForAdding;
            if (options.Keywords.Count > 0 && sMessage.IndexOf('[') < 0)
            {
                sMessage = sMessage.TrimEnd(' ', ':') + options.Keywords.GetDisplayString(false) + ": ";
            }
            while (true)
            {
                string sAnswer = CommandLine.Prompt(sMessage);
                if (sAnswer == null)
                {
                    return new PromptSelectionResult(PromptStatus.Cancel, null);
                }
                if (sAnswer.Length == 0)
                {
                    break;
                }
                Keyword objKeyword = options.Keywords.Match(sAnswer);
                if (objKeyword != null)
                {
                    options.OnKeywordInput(objKeyword.GlobalName);
                    continue;
                }
                List<ObjectId> lstFound = string.Equals(sAnswer, "ALL", StringComparison.OrdinalIgnoreCase) ? Matching(filter, null) : ByHandles(sAnswer, filter);
                if (lstFound == null)
                {
                    WriteMessage("\n*Invalid selection*\nExpects a handle, ALL or a keyword\n");
                    continue;
                }
                int iAdded = 0;
                foreach (ObjectId id in lstFound)
                {
                    if (!lstSelected.Contains(id))
                    {
                        lstSelected.Add(id);
                        iAdded++;
                    }
                }
                WriteMessage(lstFound.Count + " found" + (iAdded < lstFound.Count ? " (" + (lstFound.Count - iAdded) + " duplicate)" : "") + "\n");
                if (options.SingleOnly && lstSelected.Count > 0)
                {
                    break;
                }
            }
            return Result(lstSelected);
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            return Result(Matching(filter, null));
        }

        /// <summary>
        /// The entities whose extents lie inside the window.
        /// </summary>
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter)
        {
            // Every entity of the current space is tested, wherever the view is. AutoCAD's window
            // and crossing selections only find entities visible on screen.
            return Result(Matching(filter, objExtents => Inside(objExtents.MinPoint, pt1, pt2) && Inside(objExtents.MaxPoint, pt1, pt2)));
        }

        /// <summary>
        /// The entities whose extents meet the window.
        /// </summary>
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter)
        {
            return Result(Matching(filter, objExtents =>
                objExtents.MinPoint.X <= Math.Max(pt1.X, pt2.X) && objExtents.MaxPoint.X >= Math.Min(pt1.X, pt2.X)
                && objExtents.MinPoint.Y <= Math.Max(pt1.Y, pt2.Y) && objExtents.MaxPoint.Y >= Math.Min(pt1.Y, pt2.Y)));
        }

        private static bool Inside(Point3d ptTest, Point3d pt1, Point3d pt2)
        {
            return ptTest.X >= Math.Min(pt1.X, pt2.X) && ptTest.X <= Math.Max(pt1.X, pt2.X)
                && ptTest.Y >= Math.Min(pt1.Y, pt2.Y) && ptTest.Y <= Math.Max(pt1.Y, pt2.Y);
        }

        private static PromptSelectionResult Result(List<ObjectId> lstSelected)
        {
            return lstSelected.Count == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(lstSelected));
        }

        private BlockTableRecord CurrentSpace()
        {
            return (BlockTableRecord)_objDocument.Database.CurrentSpaceId.Target;
        }

        private List<ObjectId> Matching(SelectionFilter objFilter, Func<Extents3d, bool> funcWhere)
        {
            List<ObjectId> lstFound = new List<ObjectId>();
            foreach (ObjectId id in CurrentSpace())
            {
                Entity objEntity = (Entity)id.Target;
                if (objFilter != null && !objFilter.Matches(objEntity))
                {
                    continue;
                }
                if (funcWhere != null)
                {
                    Extents3d objExtents;
                    try
                    {
                        objExtents = objEntity.GeometricExtents;
                    }
                    catch (Runtime.Exception)
                    {
                        continue;
                    }
                    if (!funcWhere(objExtents))
                    {
                        continue;
                    }
                }
                lstFound.Add(id);
            }
            return lstFound;
        }

        /// <summary>
        /// The entities of the current space the handles name that pass the filter; null when a
        /// word is no handle.
        /// </summary>
        private List<ObjectId> ByHandles(string sAnswer, SelectionFilter objFilter)
        {
            List<ObjectId> lstFound = new List<ObjectId>();
            List<ObjectId> lstSpace = new List<ObjectId>(CurrentSpace());
            foreach (string sWord in sAnswer.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long lHandle;
                ObjectId id;
                if (!long.TryParse(sWord, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lHandle))
                {
                    return null;
                }
                if (_objDocument.Database.TryGetObjectId(new Handle(lHandle), out id) && lstSpace.Contains(id)
                    && (objFilter == null || objFilter.Matches((Entity)id.Target)))
                {
                    lstFound.Add(id);
                }
            }
            return lstFound;
        }
        #endregion

        #region Jigs
        /// <summary>
        /// Runs the jig once on the next answer, which ends the drag: the result has that answer's
        /// status (a sampler that cancels turns a point into Cancel).
        /// </summary>
        public PromptResult Drag(Jig jig)
        {
            JigPrompts objPrompts = new JigPrompts(this);
            SamplerStatus enSampler = jig.Sampler(objPrompts);
            PromptResult objLast = objPrompts.LastResult ?? new PromptResult(PromptStatus.Error, "");
            if (enSampler == SamplerStatus.Cancel)
            {
                return new PromptResult(objLast.Status == PromptStatus.OK ? PromptStatus.Cancel : objLast.Status, objLast.StringResult);
            }
            jig.Show();
            return new PromptResult(objLast.Status, objLast.StringResult);
        }
        #endregion

        #region Parsing
        internal static bool TryParseNumber(string sText, out double dValue)
        {
            return double.TryParse(sText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        internal static bool TryParsePoint(string sText, out Point3d ptValue)
        {
            ptValue = new Point3d();
            string[] arrParts = sText.Split(',');
            if (arrParts.Length < 2 || arrParts.Length > 3)
            {
                return false;
            }
            double[] arrValues = new double[3];
            for (int i = 0; i < arrParts.Length; i++)
            {
                if (!TryParseNumber(arrParts[i].Trim(), out arrValues[i]))
                {
                    return false;
                }
            }
            ptValue = new Point3d(arrValues);
            return true;
        }
        #endregion
    }

    public class InputPointContext
    {
        private readonly List<ObjectId> _lstPicked;

        internal InputPointContext(Point3d ptComputed, List<ObjectId> lstPicked)
        {
            ComputedPoint = ptComputed;
            _lstPicked = lstPicked;
        }

        public Point3d ComputedPoint { get; private set; }

        public FullSubentityPath[] GetPickedEntities()
        {
            return _lstPicked.ConvertAll(id => new FullSubentityPath(new[] { id })).ToArray();
        }
    }

    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(InputPointContext objContext)
        {
            Context = objContext;
        }

        public InputPointContext Context { get; private set; }
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
}
