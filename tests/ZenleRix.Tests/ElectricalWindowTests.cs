using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using ZenleRix.Interface.MEP.Electrical.EditConduits.ViewModel;
using ZenleRix.Interface.Visib;
using ZenleRix.Interface.Visib.ViewModel;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;
using ZenleRix.Visib.Model;

namespace ZenleRix.Tests
{
    /// <summary>
    /// The logic beneath the electrical and visibility windows (WPF itself can't load under Mono).
    /// </summary>
    public class ElectricalWindowTests
    {
        [Fact]
        public void ConduitGroupsAreClearedForASelectionAndAllComeBack()
        {
            // The default visibility is created before the view model is built, so it can head the
            // list and be preselected.
            CadHost.Run("");
            OFCVisibCADServices.CreateDefaultVisib();
            // Three distinct ids under two diameters; the quantities 2 and 1 asserted below are
            // the sizes of these collections, listed in insertion order.
            Dictionary<string, ObjectIdCollection> dicByDiameter = new Dictionary<string, ObjectIdCollection>
            {
                { "3/4 in", new ObjectIdCollection(new[] { new ObjectId(new IntPtr(11)), new ObjectId(new IntPtr(12)) }) },
                { "1 in", new ObjectIdCollection(new[] { new ObjectId(new IntPtr(13)) }) }
            };

            EditConduitsVM objViewModel = new EditConduitsVM(dicByDiameter, new Dictionary<string, double>());
            Assert.Equal(new[] { "3/4 in:2", "1 in:1" }, objViewModel.EditConduits.LstSelectDiameters.Select(objItem => objItem.NominalDiameter + ":" + objItem.Quantity));
            // The default visibility heads the list and is chosen; the symbology starts on line.
            Assert.Equal("Default", objViewModel.EditConduits.SelectedVisib.Name);
            Assert.Equal("kElecConductOnLine", objViewModel.EditConduits.SelectedNewSymbology);

            // Clearing empties only the shown list. Loading all rebuilds it from the dictionary
            // given to the constructor, which still holds both ids of "3/4 in".
            objViewModel.CleanConduitsByDiameter();
            Assert.Empty(objViewModel.EditConduits.LstSelectDiameters);

            objViewModel.LoadAllConduitsByDiameter();
            Assert.Equal(2, objViewModel.EditConduits.LstSelectDiameters.Count);
            Assert.Equal(2, objViewModel.EditConduits.LoadCurrentIDsByDiameter("3/4 in").Count);
        }

        [Fact]
        public void VisibilitiesAreListedDefaultFirstAndRemovedFromTheDrawingOnlyWhenConfirmed()
        {
            CadHost.Run("");
            bool bExisting = false;
            OFCVisib objPlan = OFCVisibCADServices.CreateVisib("Plan", false, ref bExisting);
            OFCVisibCADServices.SaveVisibDictionary(ref objPlan, true);

            // The default visibility is created when missing and always heads the list; it can't be removed.
            VisibMainViewModel objViewModel = new VisibMainViewModel();
            Assert.Equal(new[] { "Default", "Plan" }, objViewModel.Visibs.Select(objVisib => objVisib.Name));
            objViewModel.SelectedVisib = objViewModel.DefaultVisib;
            Assert.False(objViewModel.RemoveVisib.CanExecute(null));

            // Without the host's consent nothing is removed.
            objViewModel.SelectedVisib = objViewModel.Visibs[1];
            // With no handler on the static event, removal does nothing.
            objViewModel.RemoveVisib.Execute(null);
            Assert.Equal(2, objViewModel.Visibs.Count);

            bool bConsent = false;
            // The lambda reads bConsent each time it runs, so setting it to true later changes the
            // answer without subscribing again.
            VisibMainViewModel.RemoveVisibOverride objConfirm = (out bool bRet) => bRet = bConsent;
            VisibMainViewModel.onRemoveVisibOverride += objConfirm;
            try
            {
                objViewModel.RemoveVisib.Execute(null);
                Assert.Equal(2, objViewModel.Visibs.Count);

                bConsent = true;
                objViewModel.RemoveVisib.Execute(null);
                Assert.Same(objViewModel.DefaultVisib, Assert.Single(objViewModel.Visibs));
                Assert.Equal("Default", Assert.Single(OFCVisibCADServices.LoadVisibs()).Name);
            }
            finally
            {
                // The event is static, so the handler is removed even when an assert fails;
                // otherwise it would keep answering in other tests.
                VisibMainViewModel.onRemoveVisibOverride -= objConfirm;
            }
        }

        /// <summary>
        /// Exposes the protected OnKeyDown so keys can be sent without a keyboard.
        /// </summary>
        private class LogForm : OFCBaseForm
        {
            public void Press(Keys nKeys)
            {
                OnKeyDown(new KeyEventArgs(nKeys));
            }
        }

        [Fact]
        public void CtrlAltLOnAFormOffersToSaveThePluginLog()
        {
            List<string> lstDialogs = new List<string>();
            using (LogForm objForm = new LogForm())
            using (Timer objTimer = new Timer { Interval = 200 })
            {
                // A Windows Forms timer ticks only while messages are pumped, which happens inside
                // a modal dialog's loop. Each tick records and closes every form but this one, so
                // a dialog opened by a key press cannot block the test.
                objTimer.Tick += (objSender, objArgs) =>
                {
                    // Copied with ToList first, because closing a form changes
                    // Application.OpenForms during the loop.
                    foreach (Form objOpen in Application.OpenForms.Cast<Form>().Where(objOpen => objOpen != objForm).ToList())
                    {
                        lstDialogs.Add(objOpen.Text);
                        objOpen.Close();
                    }
                };
                objForm.Show();
                objTimer.Start();
                // Ctrl+L alone must open nothing; the single caption expected below proves it.
                objForm.Press(Keys.Control | Keys.L);
                objForm.Press(Keys.Control | Keys.Alt | Keys.L);
                objTimer.Stop();
            }
            // Only Ctrl+Alt with the configured key opens the dialog that saves the log.
            Assert.Equal(new[] { ZenleRix.Properties.Resources.msgSaveLogFileTitle }, lstDialogs);
        }
    }
}
