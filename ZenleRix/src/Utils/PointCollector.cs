using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.Utils
{
    /// <summary>
    /// Asks the user for the points of a selection shape: the two corners of a window.
    /// </summary>
    public class PointCollector : IDisposable
    {
        public enum Shape
        {
            Window
        }

        private Point3dCollection _objCollectedPoints;

        public PointCollector(Shape eShape)
        {
            _objCollectedPoints = new Point3dCollection();
        }

        public Point3dCollection CollectedPoints
        {
            get { return _objCollectedPoints; }
        }

        /// <summary>
        /// Throws when the user cancels before both corners are given.
        /// </summary>
        public void Collect()
        {
            Editor objEditor = Application.DocumentManager.MdiActiveDocument.Editor;
            string[] arrMessages = { "\nFirst corner: ", "\nOpposite corner: " };

            _objCollectedPoints = new Point3dCollection();
            foreach (string sMessage in arrMessages)
            {
                PromptPointResult objResult = objEditor.GetPoint(new PromptPointOptions(sMessage));
                if (objResult.Status != PromptStatus.OK)
                    throw new System.Exception("Point collection cancelled.");
                _objCollectedPoints.Add(objResult.Value);
            }
        }

        public void Dispose()
        {
        }
    }
}
