/*
 * Final wizard page view model that shows the calculation's report and offers Export and Position
 * commands. Each read of FinalReport regenerates the flow document from the shared calculation
 * object and caches it in a field. Export saves that cached document as RTF through a save dialog,
 * so FinalReport must have been read before Export runs. Position passes the calculation to a
 * static callback on the service when one is registered. The suggested file name also comes from a
 * service callback.
 */
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    public class ColdWaterTankResultsPageVM : ColdWaterTankWizardPageBaseVM
    {
        #region Fields
        RelayCommand _commandExport;
        RelayCommand _commandPosition;
        /// <summary>
        /// Holds the document returned by the latest FinalReport read. DoExport saves from this
        /// field and does not generate a new document.
        /// </summary>
        FlowDocument _mcFlowDoc;
        #endregion Fields

        #region Construtores
        public ColdWaterTankResultsPageVM(OFCColdWaterTankCalc objCalc, ColdWaterTankCalcRunMode eMode)
            : base(objCalc, eMode)
        {
        }
        #endregion Construtores

        #region Propriedades Publicas
        public FlowDocument FinalReport
        {
            get
            {
                // Called with false on every read, so each get builds a new document and replaces
                // the cached one.
                _mcFlowDoc = this.ColdWaterTankCalc.GenerateFinalReport(false);
                return _mcFlowDoc;
            }
        }
        #endregion Propriedades Publicas

        #region Comando Exportar
        public ICommand Export
        {
            get
            {
                // Created lazily on first read and reused, so every binding gets the same command
                // instance.
                if (null == _commandExport)
                {
                    _commandExport =
                        new RelayCommand(() =>
                        {
                            DoExport();
                        }, () =>
                        {
                            return CanExport;
                        });
                }
                return _commandExport;
            }
        }


        /// <summary>
        /// Always true, so the command is always enabled and the early return in DoExport never
        /// triggers.
        /// </summary>
        bool CanExport
        {
            get
            {
                return true;
            }
        }

        void DoExport()
        {
            // Another guarding
            if (!CanExport)
            {
                return;
            }

            // The range spans the document from start to end, so the saved RTF holds the full
            // report.
            TextRange range = new TextRange(_mcFlowDoc.ContentStart, _mcFlowDoc.ContentEnd);

            // If the range cannot be saved as RTF, nothing happens and no message is shown.
            if (range.CanSave(DataFormats.Rtf))
            {

                Stream fileStream = null;
                SaveFileDialog savefile = new SaveFileDialog();

                try
                {
                    string strFileFilter = "RTF Files|*.rtf";
                    int intFilterIndex = 1;

                    // Suggests the host's current document name. See GetCurrentDocumentName for
                    // what happens when no name is available.
                    savefile.FileName = GetCurrentDocumentName();
                    savefile.Filter = strFileFilter;
                    savefile.FilterIndex = intFilterIndex;

                    // ShowDialog returns a nullable bool, so comparing it to true treats both
                    // cancel (false) and null as no save.
                    if (savefile.ShowDialog() == true)
                    {
                        String strFilepath = savefile.FileName;
                        // FileMode.Create overwrites an existing file with the same name.
                        fileStream = new FileStream(savefile.FileName, FileMode.Create);
                        range.Save(fileStream, DataFormats.Rtf);
                        MessageBox.Show(String.Format("Arquivo:\n{0}\ngerado com sucesso!", strFilepath), "Reservatório de àgua fria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                catch (Exception)
                {
                    // Any failure while showing the dialog, opening the file or writing to it
                    // shows this error with the chosen name. The exception itself is discarded.
                    MessageBox.Show(String.Format("Erro ao salvar:\n{0}", savefile.FileName), "Reservatório de àgua fria", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    // Runs on both success and failure. The stream stays null when the dialog was
                    // cancelled or the file could not be opened.
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
        }

        #region Comando para popular posição
        public ICommand Position
        {
            get
            {
                if (null == _commandPosition)
                {
                    _commandPosition =
                        new RelayCommand(() =>
                        {
                            DoPosition();
                        }, () =>
                        {
                            return CanPosition;
                        });
                }
                return _commandPosition;
            }
        }


        bool CanPosition
        {
            get
            {
                return true;
            }
        }

        void DoPosition()
        {
            // Does nothing when no handler is registered on the service's static hook.
            if (OFCColdWaterTankService.OnPositionReport != null)
            {
                Boolean boolHasError = false;
                OFCColdWaterTankService.OnPositionReport(this.ColdWaterTankCalc, out boolHasError);
            }

        }

        #endregion
        #endregion Comando Exportar

        #region Metodos auxiliares
        /// <summary>
        /// Starts from an empty string and lets a registered callback fill it by reference. With no
        /// callback the dialog gets an empty name; if the callback throws, the name "Document" is
        /// used instead.
        /// </summary>
        private String GetCurrentDocumentName()
        {
            try
            {
                String strCurrentDocName = String.Empty;
                if (OFCColdWaterTankService.OnCurrentDocName != null)
                {
                    OFCColdWaterTankService.OnCurrentDocName(ref strCurrentDocName);
                }
                return strCurrentDocName;

            }
            catch
            {
                return "Document";
            }
        }

        #endregion

        #region Display Name

        /// <summary>
        /// Static so the main window view model can recognise this page by name when it skips
        /// pages. DisplayName returns the same text.
        /// </summary>
        public static String DisplayNameTxt
        {
            get
            {
                return "Resultados";
            }
        }


        public override string DisplayName
        {
            get
            {
                return ColdWaterTankResultsPageVM.DisplayNameTxt;
            }
        }
        #endregion

        #region Check Message
        internal override bool CheckMessage()
        {
            return true;
        }
        #endregion
    }
}
