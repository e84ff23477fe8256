using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Xunit;
using ZenleRix.Classes;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Interface.ScheduleBOM.ViewModel;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.ScheduleBOM.Model.Exporter;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The BOM's windows over a drawing of three products: the schedule manager's view-model, the report
    /// dialogs it opens (WinForms, shown under Xvfb) and the wizard pages' view-models.
    /// </summary>
    public class ScheduleWindowTests
    {
        /// <summary>
        /// A new drawing with two chairs and a desk, the host's hooks answering as the native side would
        /// (the licence as the test says), and the default schedule over the three.
        /// </summary>
        private static ScheduleMainViewModel NewDrawing(bool bFree)
        {
            CadHost.Run("");
            ScheduleTests.AnswerHooks();
            OFCSchedulePELRIMEXServices.DoCheckIsFreeAndReportMessage = (out bool bRet) => bRet = bFree;
            OFCSchedulePELRIMEXServices.DoIsProductInFreeMode = (out bool bRet) => bRet = bFree;
            BRAVAFENScheduleCADServices.CreateDefaultSchedule(ScheduleTests.InsertProducts("CH-100", "CH-100", "DK-200"));

            // As the window opens: the default schedule selected, its list read (the host's search fills it).
            ScheduleMainViewModel objViewModel = new ScheduleMainViewModel();
            objViewModel.SelectedSchedule = objViewModel.DefaultSchedule;
            Assert.Equal(3, objViewModel.SelectedScheduleNHItems.Count);
            return objViewModel;
        }

        /// <summary>
        /// Runs the call on a WinForms thread, as the CAD program's (its background workers report back to
        /// it), while a timer hands each form the call shows to fnForm (which closes the ones it is done
        /// with); a form still open after a minute is closed and fails the test.
        /// </summary>
        private static void WithForms(Action fnCall, Action<Form> fnForm)
        {
            System.Threading.SynchronizationContext objContext = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            DateTime dtLimit = DateTime.Now.AddSeconds(60);
            bool bTimedOut = false;
            Timer objTimer = new Timer { Interval = 50 };
            objTimer.Tick += delegate
            {
                foreach (Form objForm in Application.OpenForms.Cast<Form>().Where(objForm => objForm.Visible).ToList())
                {
                    if (DateTime.Now > dtLimit)
                    {
                        bTimedOut = true;
                        objForm.Close();
                    }
                    else
                    {
                        fnForm(objForm);
                    }
                }
            };
            objTimer.Start();
            try
            {
                fnCall();
            }
            finally
            {
                objTimer.Stop();
                System.Threading.SynchronizationContext.SetSynchronizationContext(objContext);
            }
            Assert.False(bTimedOut, "A form stayed open");
        }

        /// <summary>
        /// Opens the report dialog as Print does, over an XCD of this text read through a pipe: the text is
        /// written once the wait dialog shows, so the dialog's reading thread runs while it waits.
        /// </summary>
        private static void ShowReportDialog(string sXcdText, string sReportFolder, Action<Form> fnForm)
        {
            string sTemp = Path.GetTempPath() + "PelreNor.xcd";
            File.Delete(sTemp);
            System.Diagnostics.Process.Start("mkfifo", sTemp).WaitForExit();
            bool bWritten = false;
            WithForms(() => new OFCDSelectReport(sTemp, sReportFolder, "en-US").ShowDialog(), delegate (Form objForm)
            {
                if (objForm.Name == "frmLoading" && !bWritten)
                {
                    bWritten = true;
                    System.Threading.Tasks.Task.Run(() => File.WriteAllText(sTemp, sXcdText));
                }
                fnForm(objForm);
            });
            // The dialog deletes the XCD it read.
            Assert.False(File.Exists(sTemp));
        }

        /// <summary>
        /// The grid in which the report viewer of a report form shows its rows.
        /// </summary>
        private static DataGridView Grid(Form objForm)
        {
            return objForm.Controls.OfType<ReportViewer>().Single().Controls.OfType<DataGridView>().Single();
        }

        [Fact]
        public void BomFromTheHostReachesTheScheduleWindow()
        {
            string sOutput = CadHost.Run("BOM\n");

            // The manager is a WPF window, which Mono cannot show.
            Assert.Contains("Unhandled exception in BOM", sOutput);
            Assert.Contains("PresentationFramework", sOutput);
        }

        [Fact]
        public void PrintShowsTheScheduleInTheReportOfTheReportsFolder()
        {
            ScheduleMainViewModel objViewModel = NewDrawing(false);
            List<string> lstChoices = null;
            List<string> lstWaitTitles = new List<string>();
            ReportViewer objViewer = null;
            Dictionary<string, string> dicParameters = null;
            int iRows = 0;

            // What the Print command does (its body names WPF's MessageBox, so Mono cannot run it): the
            // schedule exported to XCD, read by the report dialog over the Reports folder beside the assembly.
            Assert.True(objViewModel.PrintSchedule.CanExecute(null));
            string sXcd = Path.GetTempFileName();
            new BRAVAFENScheduleExporter(new BRAVAFENScheduleExporterXCD(objViewModel.SelectedSchedule)).Export(sXcd);
            string sReportFolder = Path.Combine(Path.GetDirectoryName(typeof(ScheduleMainViewModel).Assembly.Location), "Reports");
            ShowReportDialog(File.ReadAllText(sXcd), sReportFolder, delegate (Form objForm)
            {
                if (objForm.Name == "frmLoading")
                {
                    lstWaitTitles.Add(objForm.Text);
                }
                else if (objForm is OFCDSelectReport)
                {
                    lstChoices = ((ListView)objForm.Controls["lvReports"]).Items.Cast<ListViewItem>().Select(objItem => objItem.Text).ToList();
                }
                else if (objForm is BRAVAFENReportViewer && Grid(objForm).DataSource != null)
                {
                    objViewer = objForm.Controls.OfType<ReportViewer>().Single();
                    dicParameters = objViewer.LocalReport.GetParameters().ToDictionary(objInfo => objInfo.Name, objInfo => objInfo.Values.Single());
                    iRows = Grid(objForm).RowCount;
                    objForm.Close();
                }
            });

            // The one report shipped beside the assembly opens at once, over the schedule read back from the XCD.
            Assert.Equal(Properties.Resources.msgPleaseWait, lstWaitTitles.First());
            Assert.Equal(new[] { "Schedule.rdlc" }, lstChoices);
            ReportDataSource objSource = objViewer.LocalReport.DataSources.Single();
            Assert.Equal("ReportItems", objSource.Name);
            Assert.Equal(new[] { "CH-100", "CH-100", "DK-200" },
                ((BRAVAFENReportItemList)objSource.Value).Cast<BRAVAFEN_REPORT_IMPORT_ITEM>().Select(objItem => objItem.PartNumber).OrderBy(s => s));
            Assert.Equal(3, iRows);
            Assert.Equal("3", dicParameters["TotalOfItems"]);
        }

        [Fact]
        public void ReportDialogWithSeveralReportsPreviewsTheChosenOneAndStaysOpen()
        {
            string sReportFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string sShipped = Path.Combine(Path.GetDirectoryName(typeof(ScheduleMainViewModel).Assembly.Location), "Reports");
            File.Copy(Path.Combine(sShipped, "XCDTemplate.xml"), Path.Combine(sReportFolder, "XCDTemplate.xml"));
            File.Copy(Path.Combine(sShipped, "Schedule.rdlc"), Path.Combine(sReportFolder, "A.rdlc"));
            File.Copy(Path.Combine(sShipped, "Schedule.rdlc"), Path.Combine(sReportFolder, "B.rdlc"));
            List<string> lstSeen = new List<string>();
            bool bPreviewed = false;

            ShowReportDialog("3\nX\n1\n1|PN-1|ID1|||||Desk|1\n", sReportFolder, delegate (Form objForm)
            {
                ListView lvReports = (ListView)objForm.Controls["lvReports"];
                if (objForm is OFCDSelectReport && !bPreviewed)
                {
                    // Nothing opens before the user picks: the first report stands selected.
                    bPreviewed = true;
                    lstSeen.Add(lvReports.Items.Count + " reports, " + lvReports.SelectedItems[0].Text + " selected");
                    // Clicked after this tick: the timer does not tick inside its own handler.
                    objForm.BeginInvoke((Action)delegate
                    {
                        ((Button)objForm.Controls["btnOk"]).PerformClick();
                        lstSeen.Add("still open: " + objForm.Visible);
                        ((Button)objForm.Controls["btnCancel"]).PerformClick();
                    });
                }
                else if (objForm is BRAVAFENReportViewer && Grid(objForm).DataSource != null)
                {
                    lstSeen.Add("preview " + Path.GetFileName(objForm.Controls.OfType<ReportViewer>().Single().LocalReport.ReportPath));
                    objForm.Close();
                }
            });

            Assert.Equal(3, lstSeen.Count);
            Assert.Equal("2 reports, " + lstSeen[1].Substring(8) + " selected", lstSeen[0]);
            Assert.Equal("still open: True", lstSeen[2]);
            Directory.Delete(sReportFolder, true);
        }

        [Fact]
        public void FreeModePlacesNoTableAndOffersNoQuote()
        {
            ScheduleMainViewModel objViewModel = NewDrawing(true);
            Autodesk.AutoCAD.ApplicationServices.CommandLine.Input = new StringReader("100,200\n");

            objViewModel.PositionTable.Execute(null);

            Assert.True(objViewModel.SelectedSchedule.TableId.IsNull);
            Assert.False(objViewModel.CreateQuote.CanExecute(null));
            OFCSchedulePELRIMEXServices.DoIsProductInFreeMode = (out bool bRet) => bRet = false;
            Assert.True(objViewModel.CreateQuote.CanExecute(null));
        }

        [Fact]
        public void HeaderClicksSortTheListAndRemoveTakesOutAllButTheDefault()
        {
            ScheduleMainViewModel objViewModel = NewDrawing(false);
            OFCSchedule objChairs = OFCSchedule.Copy(objViewModel.DefaultSchedule);
            objChairs.Name = "Chairs";
            objChairs.IsDefault = false;
            BRAVAFENScheduleCADServices.SaveBOMDictionary(objChairs);
            objViewModel = new ScheduleMainViewModel();
            objViewModel.SelectedSchedule = objViewModel.Schedules.Single(objSchedule => objSchedule.Name == "Chairs");
            Assert.Equal(3, objViewModel.SelectedScheduleNHItems.Count);

            // A header click sorts by its field, ascending, then descending.
            objViewModel.SetCurrentScheduleNewSortField("Description");
            Assert.Equal("Desk", objViewModel.SelectedScheduleNHItems.First().FieldsAndValues["Description"]);
            objViewModel.SetCurrentScheduleNewSortField("Description");
            Assert.Equal("Office chair", objViewModel.SelectedScheduleNHItems.First().FieldsAndValues["Description"]);

            objViewModel.RemoveSchedule.Execute(null);
            Assert.Equal(new[] { "Default Schedule" }, objViewModel.Schedules.Select(objSchedule => objSchedule.Name));
            Assert.False(BRAVAFENScheduleCADServices.HasDictionary("Chairs"));
            Assert.False(objViewModel.RemoveSchedule.CanExecute(null));
        }

        [Fact]
        public void FieldsPageMovesTheHighlightedFieldsBetweenItsLists()
        {
            // As the wizard opens on a schedule: the wizard's category is the schedule's.
            OFCSchedule objSchedule = NewDrawing(false).DefaultSchedule;
            objSchedule.Fields.Clear();
            ScheduleWizardService.reset();
            ScheduleWizardService.Category = objSchedule.Category;
            ScheduleFieldsPageViewModel objPage = new ScheduleFieldsPageViewModel(objSchedule, ScheduleWizardRunMode.EDIT);
            // Outside MEP every field of the category starts in the schedule.
            Assert.Empty(objPage.AvailableFields);
            Assert.False(objPage.RemField.CanExecute(null));

            foreach (OFCScheduleField objField in objPage.SelectedFields.Where(objField => objField.Name == "GUID" || objField.Name == "XData"))
            {
                objField.IsSelected = true;
            }
            objPage.RemField.Execute(null);
            Assert.Equal(new[] { "GUID", "XData" }, objPage.AvailableFields.Select(objField => objField.Name));
            Assert.DoesNotContain(objSchedule.Fields, objField => objField.Name == "GUID" || objField.Name == "XData");

            objPage.AvailableFields[1].IsSelected = false;
            objPage.AddField.Execute(null);
            Assert.Equal("GUID", objSchedule.Fields.Last().Name);
            Assert.Equal(new[] { "XData" }, objPage.AvailableFields.Select(objField => objField.Name));
            objPage.Dispose();
        }

        [Fact]
        public void SortPageMovesTheChosenSortFieldUpAndDown()
        {
            OFCSchedule objSchedule = new OFCSchedule();
            objSchedule.Fields = new[] { "A", "B", "C" }.Select(sName => new OFCScheduleField { Name = sName, CanSort = true }).ToList();
            ScheduleSortAndGroupPageViewModel objPage = new ScheduleSortAndGroupPageViewModel(objSchedule, ScheduleWizardRunMode.ADD, new List<string>());

            objPage.CurrentSortBy = objSchedule.SortFields[1];
            objPage.MoveUp.Execute(null);
            Assert.Equal("BAC", string.Concat(objSchedule.SortFields.Select(objField => objField.Name)));
            Assert.False(objPage.MoveUp.CanExecute(null));
            objPage.MoveDown.Execute(null);
            objPage.MoveDown.Execute(null);
            Assert.Equal("ACB", string.Concat(objSchedule.SortFields.Select(objField => objField.Name)));
            Assert.False(objPage.MoveDown.CanExecute(null));
        }

        [Fact]
        public void GeneralAndSelectionPagesFollowTheWizardsCategoryAndSelectProducts()
        {
            OFCSchedule objSchedule = NewDrawing(false).DefaultSchedule;
            ScheduleWizardService.reset();
            ScheduleWizardService.Category = objSchedule.Category;
            ScheduleGeneralPageViewModel objGeneral = new ScheduleGeneralPageViewModel(objSchedule, ScheduleWizardRunMode.EDIT);
            ScheduleWizardService.Category = Interface.ScheduleBOM.Data.XMLDataReader.CreateCategoryFromName("Furnitures");
            objGeneral.Dispose();

            // A category picked in the tree drops the products picked for the old one.
            Assert.Equal("Furnitures", objGeneral.CurrentCategory);
            Assert.Null(objSchedule.Entities);

            ScheduleSelectionPageViewModel objSelection = new ScheduleSelectionPageViewModel(objSchedule, ScheduleWizardRunMode.EDIT);
            ScheduleSelection objAll = objSelection.ScheduleSelectionTypes.Single(objType => objType.SelectionType == BRAVAFENScheduleSelectionType.All);
            Assert.Equal(6, objSelection.ScheduleSelectionTypes.Count);
            objAll.IsChecked = true;
            objAll.SelectProducts.Execute(null);
            Assert.True(objSchedule.SelectionType.HasFlag(BRAVAFENScheduleSelectionType.All));
            Assert.Equal(3, objSchedule.Entities.Count);
        }
    }
}
