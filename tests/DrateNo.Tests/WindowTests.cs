using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.MEP.Interface;
using Xunit;
using ZenleRix.Interface.Visib;
using ZenleRix.Interface.Visib.ViewModel;

// The tests share the stand-in's command line and drawing.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateNo.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Each opener typed into the host runs up to its window, which WPF-less Mono cannot load:
        /// PELRIMEX.MEP.Interface's through its dialog controller, ZenleRix's where the window is made (styles: the content cache that
        /// gives the authors cannot load either; MEP_VIEWS first asks for a placed product, here none).
        /// </summary>
        [Fact]
        public void OpenersTypedIntoTheHostReachTheirWindows()
        {
            Dictionary<string, string> dicReached = new Dictionary<string, string>
            {
                { "SHOWHYDRAULICPUMPWINDOW", "at PELRIMEX.MEP.Interface.MEPDialogController.RunMEPHydraulicPumpWindow" },
                { "SHOWSEWAGEDISPOSALWINDOW", "at PELRIMEX.MEP.Interface.MEPDialogController.RunMEPSewageDisposalWindow" },
                { "RUNMEPCOLDWATERTANKWINDOW", "at PELRIMEX.MEP.Interface.MEPDialogController.RunMEPColdWaterTankWindow" },
                { "RUNMEPRAINWATERWINDOW", "at PELRIMEX.MEP.Interface.MEPDialogController.RunMEPRainWaterWindow" },
                { "RUNMEPSTYLESWINDOW", "at PELRIMEX.Common.Interface.Services.ServiceCache..cctor" },
                { "AUTOWIREMANAGER", "at Module1.ShowOwnedDialog" },
                { "DISTRIBUTIONSYSTEM", "at Module1.ShowOwnedDialog" },
                { "EDITCONDUITS", "at Module1.ShowOwnedDialog" },
                { "ELECTRICALPANELMANAGER", "at Module1.ShowOwnedDialog" },
                { "VISIBMAINWINDOW", "at Module1.ShowOwnedDialog" },
                { "SAVEPROXY", "at DrateNoCommands.SaveProxy" },
                { "RUNPANELSVALIDATE", "at DrateNoCommands.RunPanelsValidate" },
                { "MEP_VIEWS", "Select a product: " }
            };

            // MEP_VIEWS's selection ends at an empty line.
            string sOutput = StartTests.RunHost(string.Join("\n", dicReached.Keys).Replace("MEP_VIEWS", "MEP_VIEWS\n") + "\n");

            foreach (string sSegment in sOutput.Split(new[] { "Command: " }, StringSplitOptions.None).Skip(1).Where(sFound => sFound.Trim().Length > 0))
            {
                string sCommand = sSegment.Substring(0, sSegment.IndexOf('\n'));
                Assert.Contains(dicReached[sCommand], sSegment);
                Assert.True(sCommand == "MEP_VIEWS" || sSegment.Contains("Could not load file or assembly 'Presentation"), sSegment);
                dicReached.Remove(sCommand);
            }
            Assert.Empty(dicReached);
        }

        /// <summary>
        /// A report message's codes name entities (their ids): the zoom the start hooks to the report fits
        /// the editor's view to their extents.
        /// </summary>
        [Fact]
        public void ReportZoomShowsTheExtentsOfTheEntitiesItsMessageNames()
        {
            StartTests.LoadAddIn().Terminate();
            Document objDocument = Application.DocumentManager.MdiActiveDocument;
            List<ObjectId> lstIds = new List<ObjectId>();
            using (Transaction objTransaction = objDocument.TransactionManager.StartTransaction())
            {
                BlockTableRecord objSpace = (BlockTableRecord)objTransaction.GetObject(objDocument.Database.CurrentSpaceId, OpenMode.ForWrite);
                foreach (Line objLine in new[] { new Line(new Point3d(0, 0, 0), new Point3d(10, 5, 0)), new Line(new Point3d(20, 10, 0), new Point3d(30, 40, 0)) })
                {
                    lstIds.Add(objSpace.AppendEntity(objLine));
                    objTransaction.AddNewlyCreatedDBObject(objLine, true);
                }
                objTransaction.Commit();
            }
            ReportMessageProxy objMessage = new ReportMessageProxy { Description = "Pipe without flow", Code = string.Join(",", lstIds.Select(id => id.OldIdPtr)) };

            ReportService.DoZoomBoundingBox(new List<string>(objMessage.Code.Split(',')));

            ViewTableRecord objView = objDocument.Editor.GetCurrentView();
            Assert.Equal(15, objView.CenterPoint.X, 9);
            Assert.Equal(20, objView.CenterPoint.Y, 9);
            Assert.Equal(30, objView.Width, 9);
            Assert.Equal(40, objView.Height, 9);
        }

        /// <summary>
        /// The visibility window removes a visibility only with the consent the start's hook asks the user
        /// for on the command line.
        /// </summary>
        [Fact]
        public void VisibilityIsRemovedOnlyWhenTheUserConsents()
        {
            StartTests.LoadAddIn().Terminate();
            bool bExisting = false;
            OFCVisibCADServices.CreateVisib("Plan", false, ref bExisting);
            VisibMainViewModel objViewModel = new VisibMainViewModel();
            objViewModel.SelectedVisib = objViewModel.Visibs.Single(objVisib => objVisib.Name == "Plan");
            try
            {
                CommandLine.Input = new StringReader("No\n");
                objViewModel.RemoveVisib.Execute(null);
                Assert.True(OFCVisibCADServices.HasDictionary("Plan"));

                // Each load of the add-in in this process added the hook once more: each asks.
                int iLoads = ((Delegate)typeof(VisibMainViewModel).GetField("RemoveVisibOverrideEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList().Length;
                CommandLine.Input = new StringReader(string.Concat(Enumerable.Repeat("Yes\n", iLoads)));
                objViewModel.RemoveVisib.Execute(null);
                Assert.False(OFCVisibCADServices.HasDictionary("Plan"));
                Assert.Equal(new[] { "Default" }, objViewModel.Visibs.Select(objVisib => objVisib.Name));
            }
            finally
            {
                CommandLine.Input = TextReader.Null;
            }
        }
    }
}
