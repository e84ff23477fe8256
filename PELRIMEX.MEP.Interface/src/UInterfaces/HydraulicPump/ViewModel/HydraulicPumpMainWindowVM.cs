/*
 * Backs the pump window's bindings over one lazily created OFCHydraulicPumpCalc, which holds every
 * input and result; the view model rounds values for display and forwards edits to it. Setters
 * write into the calculation and then raise change notifications in a cascade: DiameterDataChanged
 * calls LosingDataChanged, which calls PotencyDataChanged, so downstream results are re-read after
 * an upstream edit. Commands open head-loss dialogs on a copy of the stored suction or repression
 * data and keep the result only when the dialog returns true. Export saves the generated report as
 * RTF through a save dialog, and RequestClose lets the window close itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.Data;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump.ViewModel
{
    public class HydraulicPumpMainWindowVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Command fields are filled on first read of their property, so each getter hands bindings
        /// the same instance afterwards.
        /// </summary>
        private ICommand _cmdRequestClose;
        private ICommand _cmdDefineSuction;
        private ICommand _cmdDefineRepression;
        private ICommand _cmdExport;
        /// <summary>
        /// Created on first read of HydraulicPumpCalc. DoDefineSuction and DoDefineRepression read
        /// this field directly, so they need HydraulicPumpCalc to have been read before they run.
        /// </summary>
        private OFCHydraulicPumpCalc _oHydraulicPumpCalc;
        private FlowDocument _mcFlowDoc;
        
        //Listas
        private List<OFCMaterial> lstMaterials = OFCHydraulicPumpParser<OFCMaterialType>.ParseMaterials();
        

        //Evento para fechar a janela.
        public event EventHandler RequestClose;

        #region Interface
        
        #region Botões
        public ICommand Close
        {
            get
            {
                if (_cmdRequestClose == null)
                    _cmdRequestClose = new RelayCommand(() => { Cancel(); });

                return _cmdRequestClose;
            }
        }
        private void Cancel()
        {
            OnRequestClose();
        }
        private void OnRequestClose()
        {
            // With no subscriber the close request has no effect.
            if(RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }

        
        public ICommand DefineSuction
        {
            get
            {
                if (_cmdDefineSuction == null)
                    _cmdDefineSuction =
                        new RelayCommand(() => { DoDefineSuction(); }, () => { return CanDefineSuction(); });

                return _cmdDefineSuction;
            }
        }

        private void DoDefineSuction()
        {
            // The dialog edits a copy, so a cancelled dialog leaves the stored suction data
            // untouched; the copy's result replaces it only when ShowDialog returns true.
            HydraulicPumpHeadLossWindow objHydraulicPumpHeadLossSuctionWindow = 
                new HydraulicPumpHeadLossWindow(HeadLossSuction.Copy(_oHydraulicPumpCalc.HeadLossSuction));
            bool? result = objHydraulicPumpHeadLossSuctionWindow.ShowDialog();
            if (result != null && (bool)result)
                _oHydraulicPumpCalc.HeadLossSuction = objHydraulicPumpHeadLossSuctionWindow.HeadLossResult as HeadLossSuction;

            // Loss and power properties are refreshed whatever the dialog returned.
            LosingDataChanged();
        }

        /// <summary>
        /// Always true, so the command is always enabled.
        /// </summary>
        private bool CanDefineSuction()
        {
            return true;
        }


        public ICommand DefineRepression
        {
            get
            {
                if (_cmdDefineRepression == null)
                    _cmdDefineRepression =
                        new RelayCommand(() => { DoDefineRepression(); }, () => { return CanDefineRepression(); });

                return _cmdDefineRepression;
            }
        }

        public void DoDefineRepression()
        {
            HydraulicPumpHeadLossWindow objHydraulicPumpHeadLossRepressionWindow =
                new HydraulicPumpHeadLossWindow(HeadLossRepression.Copy(_oHydraulicPumpCalc.HeadLossRepression));
            bool? result = objHydraulicPumpHeadLossRepressionWindow.ShowDialog();
            if (result != null && (bool)result)
                _oHydraulicPumpCalc.HeadLossRepression = objHydraulicPumpHeadLossRepressionWindow.HeadLossResult as HeadLossRepression;

            LosingDataChanged();
        }

        private bool CanDefineRepression()
        {
            return true;
        }


        public ICommand Export
        {
            get
            {
                if (_cmdExport == null)
                    _cmdExport = new RelayCommand(() => { export(); }, () => { return canExport(); });

                return _cmdExport;
            }
        }
        private void export()
        {
            // Reading FinalReport regenerates the report, so the export reflects the current
            // inputs.
            FlowDocument mcDoc = FinalReport;

            if ((!canExport() && mcDoc != null))
                return;

            // The range spans the whole document, from start to end.
            TextRange rangeOfText = new TextRange(mcDoc.ContentStart, mcDoc.ContentEnd);

            if (rangeOfText.CanSave(DataFormats.Rtf))
            {
                System.IO.Stream oStream = null;
                Microsoft.Win32.SaveFileDialog sfdlg = new Microsoft.Win32.SaveFileDialog();
                try
                {
                    string filter = "RTF Files|*.rtf";
                    int filterIndex = 1;

                    // The suggested file name comes from the host document name, or from the
                    // resource text if that lookup throws.
                    sfdlg.FileName = GetCurrentDocumentName();
                    sfdlg.Filter = filter;
                    sfdlg.FilterIndex = filterIndex;

                    if (sfdlg.ShowDialog() == true)
                    {
                        var strFileName = sfdlg.FileName;
                        // FileMode.Create overwrites a file of the same name.
                        oStream = new System.IO.FileStream(sfdlg.FileName, System.IO.FileMode.Create);
                        rangeOfText.Save(oStream, DataFormats.Rtf);

                        MessageBox.Show(String.Format(Properties.Resources.msgSaveSucess, strFileName),
                            Properties.Resources.dlgRainwaterTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the dialog, opening the file or saving lands here, and
                    // the message shows the chosen file name.
                    MessageBox.Show(String.Format(Properties.Resources.msgSaveError, sfdlg.FileName), 
                        Properties.Resources.dlgRainwaterTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // The stream is closed whether saving succeeded or not, and only if it was
                    // opened.
                    if (oStream != null)
                        oStream.Close();
                }
            }
        }

        private bool canExport()
        {
            return true;
        }
        #endregion
        #region TabCalculadora

        public OFCHydraulicPumpCalc HydraulicPumpCalc
        {
            get
            {
                if (_oHydraulicPumpCalc == null)
                    _oHydraulicPumpCalc = new OFCHydraulicPumpCalc();

                return _oHydraulicPumpCalc;
            }
        }

        public double DailyConsumption
        {
            // Values are shown rounded to two decimals with banker's rounding, e.g. 0.125 becomes
            // 0.12; the setter stores the unrounded value.
            get { return Math.Round(HydraulicPumpCalc.DailyConsumption, 2, MidpointRounding.ToEven); }
            set
            {
                HydraulicPumpCalc.DailyConsumption = value;
                DiameterDataChanged();
            }
        }

        public bool IsContinuous
        {
            get { return HydraulicPumpCalc.IsContinuous; }
            set
            {
                HydraulicPumpCalc.IsContinuous = value;
                DiameterDataChanged();
            }
        }

        public bool IsDiscontinuous
        {
            // Both flags read and write the same stored bool, so the two choices stay opposite:
            // setting IsDiscontinuous to false sets IsContinuous to true.
            get { return !HydraulicPumpCalc.IsContinuous; }
            set
            {
                HydraulicPumpCalc.IsContinuous = !value;
                DiameterDataChanged();
            }
        }

        public double DiscontinuousOperationRegime
        {
            get { return Math.Round(HydraulicPumpCalc.OperationRegime, 2, MidpointRounding.ToEven); }
            set
            {
                HydraulicPumpCalc.OperationRegime = value;
                DiameterDataChanged();
            }
        }

        public double Suction
        {
            // Read-only results of the calculation; DiameterDataChanged raises them again after
            // each input change.
            get { return Math.Round(HydraulicPumpCalc.SuctionDiameter, 2, MidpointRounding.ToEven); }
        }

        public double Repression
        {
            get { return Math.Round(HydraulicPumpCalc.RepressionDiameter, 2, MidpointRounding.ToEven); }
        }

        public OFCMaterialType SuctionMaterialType
        {
            get
            {
                // Lacking a material, the getter picks the first non-null list entry and stores it
                // in the calculation as a side effect.
                if (HydraulicPumpCalc.SuctionMaterial == null)
                    HydraulicPumpCalc.SuctionMaterial = lstMaterials.Find(x => x != null);
                return HydraulicPumpCalc.SuctionMaterial.Type;
            }
            set
            {
                // Matches the material whose Name equals the enum's name, then resets the class to
                // that material's first class. Assigning through SuctionMaterialClass runs its
                // setter, so DiameterDataChanged is raised twice.
                HydraulicPumpCalc.SuctionMaterial = lstMaterials.Find(x => x.Name == RichEnum<OFCMaterialType>.GetName(value));
                SuctionMaterialClass = HydraulicPumpCalc.SuctionMaterial.Classes[0];
                DiameterDataChanged();
            }
        }

        public OFCMaterialType RepressionMaterialType
        {
            get
            {
                if (HydraulicPumpCalc.RepressionMaterial == null)
                    HydraulicPumpCalc.RepressionMaterial = lstMaterials.Find(x => x != null);
                return HydraulicPumpCalc.RepressionMaterial.Type;
            }
            set
            {
                HydraulicPumpCalc.RepressionMaterial = lstMaterials.Find(x => x.Name == RichEnum<OFCMaterialType>.GetName(value));
                RepressionMaterialClass = HydraulicPumpCalc.RepressionMaterial.Classes[0];
                DiameterDataChanged();
            }
        }
        
        /// <summary>
        /// Notifies every calculator-tab value and the class lists, which follow the chosen
        /// material, then cascades into the loss and power notifications.
        /// </summary>
        private void DiameterDataChanged()
        {
            OnPropertyChanged("Suction");
            OnPropertyChanged("Repression");
            OnPropertyChanged("IsContinuous");
            OnPropertyChanged("IsDiscontinuous");
            OnPropertyChanged("DiscontinuousOperationRegime");
            OnPropertyChanged("SuctionMaterialType");
            OnPropertyChanged("RepressionMaterialType");
            OnPropertyChanged("ShowLosingCalculation");

            OnPropertyChanged("SuctionMaterialClass");
            OnPropertyChanged("RepressionMaterialClass");
            OnPropertyChanged("SuctionMaterialClasses");
            OnPropertyChanged("RepressionMaterialClasses");

            LosingDataChanged();
        }
        #endregion
        #region TabPerdas
        public OFCMaterialClass SuctionMaterialClass
        {
            get
            {
                // Defaults to the material's first class; this relies on SuctionMaterial being
                // set, which the SuctionMaterialType getter does.
                if (HydraulicPumpCalc.SuctionMaterialClass == null)
                    HydraulicPumpCalc.SuctionMaterialClass = HydraulicPumpCalc.SuctionMaterial.Classes[0];
                return HydraulicPumpCalc.SuctionMaterialClass;
            }
            set
            {
                HydraulicPumpCalc.SuctionMaterialClass = value;
                DiameterDataChanged();
            }
        }

        public OFCMaterialClass RepressionMaterialClass
        {
            get
            {
                if (HydraulicPumpCalc.RepressionMaterialClass == null)
                    HydraulicPumpCalc.RepressionMaterialClass = HydraulicPumpCalc.RepressionMaterial.Classes[0];
                return HydraulicPumpCalc.RepressionMaterialClass;
            }
            set
            {
                HydraulicPumpCalc.RepressionMaterialClass = value;
                DiameterDataChanged();
            }
        }

        /// <summary>
        /// These lists follow the current material and are re-read when DiameterDataChanged raises
        /// them after a material change.
        /// </summary>
        public List<OFCMaterialClass> SuctionMaterialClasses { get { return HydraulicPumpCalc.SuctionMaterial.Classes; } }
        public List<OFCMaterialClass> RepressionMaterialClasses { get { return HydraulicPumpCalc.RepressionMaterial.Classes; } }


        /// <summary>
        /// Losses are rounded to four decimals, finer than the two used for diameters and power.
        /// </summary>
        public double RepressionDelta { get { return Math.Round(HydraulicPumpCalc.HeadLossRepression.Delta,4,MidpointRounding.ToEven); } }

        public double SuctionDelta { get { return Math.Round(HydraulicPumpCalc.HeadLossSuction.Delta,4,MidpointRounding.ToEven); } }

        public double TotalSystemLoss { get { return Math.Round(HydraulicPumpCalc.TotalSystemLoss,4,MidpointRounding.ToEven); } }

        /// <summary>
        /// Ends by calling PotencyDataChanged, because power results depend on the losses.
        /// </summary>
        private void LosingDataChanged()
        {
            OnPropertyChanged("RepressionDelta");
            OnPropertyChanged("SuctionDelta");
            OnPropertyChanged("TotalSystemLoss");
            OnPropertyChanged("ShowPotencyCalculation");

            PotencyDataChanged();
        }
        #endregion
        #region TabPotencia
        public bool IsNegativeSuction
        {
            // Unlike the IsContinuous pair, these are two separate flags; the setter changes only
            // one, and the notification makes the view re-read both.
            get { return HydraulicPumpCalc.IsNegativeSuction; }
            set 
            { 
                HydraulicPumpCalc.IsNegativeSuction = value;
                PotencyDataChanged();
            }
        }

        public bool IsPositiveSuction
        {
            get { return HydraulicPumpCalc.IsPositiveSuction; }
            set
            {
                HydraulicPumpCalc.IsPositiveSuction = value;
                PotencyDataChanged();
            }
        }

        /// <summary>
        /// Hr and Hs are editable inputs; Hg, Hm, PhW and PhCv are read-only results refreshed by
        /// PotencyDataChanged.
        /// </summary>
        public double Hr
        {
            get { return Math.Round(HydraulicPumpCalc.Hr,2,MidpointRounding.ToEven); }
            set
            {
                HydraulicPumpCalc.Hr = value;
                PotencyDataChanged();
            }
        }

        public double Hs
        {
            get { return Math.Round(HydraulicPumpCalc.Hs,2,MidpointRounding.ToEven); }
            set
            {
                HydraulicPumpCalc.Hs = value;
                PotencyDataChanged();
            }
        }

        public double Hg { get { return Math.Round(HydraulicPumpCalc.Hg,2,MidpointRounding.ToEven); } }
        public double Hm { get { return Math.Round(HydraulicPumpCalc.Hm,2,MidpointRounding.ToEven); } }
        public double PhW { get { return Math.Round(HydraulicPumpCalc.PhW,2,MidpointRounding.ToEven); } }
	    public double PhCv {get { return Math.Round(HydraulicPumpCalc.PhCv,2,MidpointRounding.ToEven); }}

        private void PotencyDataChanged()
        {
            OnPropertyChanged("IsNegativeSuction");
            OnPropertyChanged("IsPositiveSuction");
            OnPropertyChanged("Hr");
            OnPropertyChanged("Hs");
            OnPropertyChanged("Hg");
            OnPropertyChanged("Hm");
            OnPropertyChanged("PhW");
	        OnPropertyChanged("PhCv");
        }
        #endregion
        #region Template  

        public bool ShowLosingCalculation
        {
            get
            {
                // Uses the rounded diameters, e.g. a suction diameter of 0.004 rounds to 0.00, so
                // the loss section stays hidden.
                return (Repression > 0 && Suction > 0);
            }
        }

        public bool ShowPotencyCalculation
        {
            get
            {
                // Requires the loss section to be shown and the unrounded TotalSystemLoss to be
                // above zero.
                return (ShowLosingCalculation &&  HydraulicPumpCalc.TotalSystemLoss > 0);
            }
        }
        #endregion

        #region Relatório
	    public FlowDocument FinalReport
        {
            get{
                // A new report is generated on every read and replaces the one kept in the field.
                _mcFlowDoc = HydraulicPumpCalc.GenerateFinalReport();
                return _mcFlowDoc;           
            }
        }
        #endregion
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Auxiliares
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Public route for outside callers to raise a notification for any property name.
        /// </summary>
        public void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) 
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Asks the host through the static OnCurrentDocName callback. With no callback set, the
        /// name stays an empty string; if the callback throws, the resource document name is used
        /// instead.
        /// </summary>
        private string GetCurrentDocumentName()
        {
            try
            {
                string documentName = String.Empty;
                if (OFCHydraulicPumpService.OnCurrentDocName != null)
                    OFCHydraulicPumpService.OnCurrentDocName(ref documentName);

                return documentName;
            }
            catch
            {
                return Properties.Resources.txtDocument;
            } 
        
        }
        #endregion
    }
}
