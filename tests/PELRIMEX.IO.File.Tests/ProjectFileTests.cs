/*
 * Reads the Office.pelrimex project copied beside the test binaries and checks parsed values,
 * edits, cloning, saving and the project manager's cache. Round trips write to a uniquely named
 * file under the temp folder, read it back and delete it. Comparing ToByteArray output of the
 * written and reread projects shows that nothing changes through a save.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PELRIMEX.Core.DAO.XmlDAO.Tests;
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Data.Drawing.Operation;
using PELRIMEX.IO.File.Data.Drawing.Shape;
using PELRIMEX.IO.File.Parser;
using Xunit;

namespace PELRIMEX.IO.File.Tests
{
    public class ProjectFileTests
    {
        /// <summary>
        /// Every test rereads this file, so edits made in one test never reach another.
        /// </summary>
        private static readonly string _sOffice = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Office.pelrimex");

        [Fact]
        public void ProjectIsParsedChangedWrittenAndReadBackEqual()
        {
            PELRIMEXProject objProject = PELRIMEXParser.Read(_sOffice);
            PELRIMEXProduct objChair = objProject.FindByHandle("1A");

            Assert.Equal("Office set", objProject.Name);
            Assert.Equal(AngleUnitType.DegreeMinuteSecond, objProject.AngleUnit.Type);
            Assert.Equal("FURN", objChair.Layer.Name);
            Assert.Equal(1500, objChair.Transform[12]);
            Assert.Equal("OPT2", objChair.GetProperty("finish").Value);
            // The chair has exactly one shape and one operation; Single would throw otherwise.
            Assert.Equal(4, ((PELRIMEXPolygon)objChair.Drawing.GetShapes().Single()).PointCount);
            Assert.Equal(450, ((PELRIMEXExtrusion)objChair.Drawing.GetOperations().Single()).Height);

            // After 2B is removed and 3C is added, only 1A and 3C remain at top level. The sub
            // product 3D is nested under 3C, not listed among the products.
            objProject.RemoveProduct("2B");
            PELRIMEXProduct objTable = new PELRIMEXProduct("TB-1", "3C", "L2", "A1");
            objTable.AddSubProduct(new PELRIMEXProduct("CH-100", "3D", "L1", "A1"));
            objProject.AddProduct(objTable);
            objProject.LengthUnit.Type = ScaleUnitType.Millimeters;
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pelrimex");
            PELRIMEXParser.Write(objProject, sFile);
            PELRIMEXProject objRead = PELRIMEXParser.Read(sFile);
            System.IO.File.Delete(sFile);

            Assert.Equal(new[] { "1A", "3C" }, objRead.GetProducts().Select(objProduct => objProduct.Handle).OrderBy(s => s));
            Assert.Equal("3D", objRead.FindByHandle("3C").GetSubProducts().Single().Handle);
            // Serializing the edited project and the reread one must give the same bytes.
            Assert.Equal(PELRIMEXParser.ToByteArray(objProject), PELRIMEXParser.ToByteArray(objRead));
        }

        [Fact]
        public void GraphicsElevationAndAKnotlessSplineSurviveASaveInACommaCulture()
        {
            PELRIMEXProject objProject = PELRIMEXParser.Read(_sOffice);
            objProject.Graphics.AddDWG2D(new PELRIMEXTypicalGraphic { Filename = "chair.dwg", FileSize = 10 }, "Plan");
            PELRIMEXProjectView objView = new PELRIMEXProjectView("Level 1");
            objView.Elevation = 2.5;
            objProject.AddView(objView);
            PELRIMEXProduct objChair = objProject.FindByHandle("1A");
            objChair.Drawing.AddShape(new PELRIMEXSpline());
            // The clone is changed right after to show it is independent. The original keeps its
            // translation value and both of its shapes, the polygon and the new spline.
            PELRIMEXProduct objClone = PELRIMEXProduct.Clone(objChair);
            objClone.Transform[12] = 0;
            objClone.Drawing.ClearShapes();
            Assert.Equal(1500, objChair.Transform[12]);
            Assert.Equal(2, objChair.Drawing.GetShapes().Length);

            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pelrimex");
            CultureInfo objCulture = Thread.CurrentThread.CurrentCulture;
            PELRIMEXProject objRead;
            try
            {
                // pt-BR writes decimals with a comma, so a write and read under it checks that
                // values such as 2.5 survive. The finally block restores the culture and deletes
                // the file even when Write or Read throws.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
                PELRIMEXParser.Write(objProject, sFile);
                objRead = PELRIMEXParser.Read(sFile);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = objCulture;
                System.IO.File.Delete(sFile);
            }

            Assert.Equal("chair.dwg", objRead.Graphics.GetDWG2D("Plan").Filename);
            Assert.Equal(2.5, objRead.GetView("Level 1").Elevation);
            // The spline was added with no knots and must come back with an empty knot list.
            Assert.Empty(objRead.FindByHandle("1A").Drawing.GetShapes().OfType<PELRIMEXSpline>().Single().GetKnots());
        }

        [Fact]
        public void CloneKeepsTheLayerItsProductsName()
        {
            PELRIMEXProject objProject = PELRIMEXParser.Read(_sOffice);
            objProject.GetLayer("FURN").Locked = true;

            // The cloned product's Layer must still report Locked, which was set on the source's
            // FURN layer before cloning.
            PELRIMEXProject objClone = PELRIMEXProject.Clone(objProject);

            Assert.True(objClone.FindByHandle("1A").Layer.Locked);
        }

        [Fact]
        public void ProjectManagerCachesProjectsAndNamesTheirLibraries()
        {
            Assert.NotNull(Library.Location);
            IProjectManager objManager = new PELRIMEXParser();
            IProject objProject = objManager.GetProject(_sOffice);
            PELRIMEXProduct objChair = ((PELRIMEXProject)objProject).FindByHandle("1A");
            string sCopy = Path.Combine(Library.Root, "Copy.pelrimex");
            // Saving registers the project under the new path too, so both paths return the same
            // cached instance below.
            objManager.SaveProject(objProject, sCopy, "TY2", "Copy", "Saved copy");

            Assert.Equal("Acme", objChair.Author.Name);
            Assert.Equal("Chairs", objChair.Library.Name);
            Assert.Same(objProject, objManager.GetProject(_sOffice));
            Assert.Same(objProject, objManager.GetProject(sCopy));
            // Refresh empties the cache, so the next GetProject rereads the file and returns a new
            // instance. The saved description then shows that the copy was really written.
            objManager.Refresh();
            Assert.NotSame(objProject, objManager.GetProject(_sOffice));
            Assert.Equal("Saved copy", objManager.GetProject(sCopy).Description);
            // A path with no file gives null rather than throwing.
            Assert.Null(objManager.GetProject(Path.Combine(Library.Root, "missing.pelrimex")));
        }
    }
}
