using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using PELRIMEX.MEP.Interface.Service.Exporter;
using Xunit;

namespace PELRIMEX.MEP.Interface.Tests
{
    /// <summary>
    /// The MEP report: the messages the report window lists and the cold-water results exported
    /// as CSV through the factory the report window's Export uses; the culture override the MEP
    /// dialogs run under.
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// The segment result keys in column order. Each gets its index as value, so the data row
        /// reads 0 to 15.
        /// </summary>
        private static readonly string[] Keys = { "Segment", "Sum_Weight", "Flow", "Nominal_Diamenter", "Internal_Diamenter", "Speed", "J", "Diff_Height", "Total_Pressure", "Real_Length", "Equivalent_Length", "Head_Loss_Piping", "Head_Loss_Others", "Head_Loss_Total", "Available_Pressure", "Required_Pressure" };

        [Fact]
        public void MessagesAreListedWithTheirIconAndCleared()
        {
            // Resets the report state left over from earlier tests.
            ReportService.Initialize();
            ReportService.AddReport(new ReportMessageProxy { Description = "Pipe without flow", Code = "12,13", Type = 3 });
            // UHC equipment is kept apart from the messages: Reports still holds only the one
            // message.
            ReportService.AddUhcEquipment("WC", new[] { "1" });

            ReportMessageProxy objMessage = Assert.Single(ReportService.CurrentReportView.Reports);
            // Type 3 is shown with the warning icon.
            Assert.EndsWith("/Images/warning.png", objMessage.Image);

            ReportService.ClearReports();
            Assert.Empty(ReportService.CurrentReportView.Reports);
            // ClearReports empties the equipment list as well.
            Assert.Empty(ReportService.UHCEquipment);
        }

        [Fact]
        public void ACollectedCultureOverrideLeavesTheResourceCultureAlone()
        {
            try
            {
                // The override is created in a non-inlined method, so nothing in this frame keeps
                // it alive and GC can collect it. Its finalizer must not reset the culture set
                // afterwards.
                UseCultureOverride();
                Properties.Resources.Culture = new CultureInfo("fr-FR");
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal("fr-FR", Properties.Resources.Culture.Name);
            }
            finally
            {
                Properties.Resources.Culture = null;
            }
        }

        /// <summary>
        /// Keeps the override's references out of the calling test's frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UseCultureOverride()
        {
            Localization.OFCMEPCultureOverride.Use(() => { });
        }

        [Fact]
        public void ColdWaterResultsAreExportedAsCsv()
        {
            var objResult = new OFCCalcResult();
            var objSegment = new OFCCalcSegment();
            for (int i = 0; i < Keys.Length; i++)
            {
                objSegment.SegmentResult[Keys[i]] = i.ToString();
            }
            objResult.InsertResult(objSegment);
            // GetTempFileName creates the file; finally deletes it whatever the outcome.
            string sFile = Path.GetTempFileName();
            try
            {
                OFCCalcExporter objExporter = OFCCalcExportFactory.CreateExporter(objResult, ReportType.ColdWater);
                Assert.Equal("CSV Files|*.csv", objExporter.Filter);
                Assert.True(objExporter.Export(sFile));
                string[] arrLines = File.ReadAllLines(sFile);
                // Fields are separated by semicolons, one column per key, with Portuguese headers.
                Assert.Equal(16, arrLines[0].Split(';').Length);
                Assert.StartsWith("Trecho;", arrLines[0]);
                Assert.Equal("0;1;2;3;4;5;6;7;8;9;10;11;12;13;14;15", arrLines[1]);

                // A segment without all its values cannot be written: the export reports failure.
                objSegment.SegmentResult.Remove("Speed");
                // A missing value makes Export return false instead of throwing.
                Assert.False(objExporter.Export(sFile));
            }
            finally
            {
                File.Delete(sFile);
            }
        }
    }
}
