namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    #region NameSpaces

    using Calculation.SewageDisposal;
    using Calculation.SewageDisposal.Model;
    using Common.Interface.General.Command;
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// NameSpace: PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
    /// FileName: SewageDisposalFinalPageVM.cs
    /// Summary: Class used to set the report page data and commands.
    /// </summary>
    public class SewageDisposalFinalPageVM : SewageDisposalPageBaseVM
    {
        #region Fields

        /// <summary>
        /// Flow document to be displayed.
        /// </summary>
        private FlowDocument _mcFlowDoc;

        /// <summary>
        /// Command to export a file.
        /// </summary>
        private ICommand _cmdExport;
        #endregion
        #region Constructors
        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="objCalc">Object with all the data of the calculation.</param>
        public SewageDisposalFinalPageVM(SewageDisposalCalc objCalc)
            : base(objCalc)
        {

        }
        #endregion

        #region DisplayName
        /// <summary>
        /// Get the title of the Wizard
        /// </summary>
        public override string DisplayName
        {
            get { return "Relatório Final"; }
        }
        #endregion

        #region FinalReport
        /// <summary>
        /// Get the final report section.
        /// </summary>
        public FlowDocument FinalReport
        {
            // Each read rebuilds the report from the calculation, so it reflects the latest
            // inputs. It also replaces the document that export saves.
            get
            {
                // The document that DoExport saves is the one cached here. The export therefore
                // depends on this property having been read at least once, as happens when the
                // page binds it.
                _mcFlowDoc = _objCalc.GenerateFinalReport(false);
                return _mcFlowDoc;
            }
        }
        #endregion
        #region CheckMessages
        /// <summary>
        /// Check if page is valid
        /// </summary>
        /// <returns>True if the page is valid.</returns>
        internal override bool CheckMessage()
        {
            return true;
        }
        #endregion
        #region Commands

        #region Export
        public ICommand Export
        {
            get
            {
                // The command is created once and reused, unlike the per-read commands in the
                // other view models.
                if (_cmdExport == null)
                {
                    _cmdExport = new RelayCommand(
                        () => DoExport(),
                        () => CanExport);
                }

                return _cmdExport;
            }
        }
        /// <summary>
        /// Get the manage if it's possible to export the report.
        /// </summary>
        private bool CanExport
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Export the report.
        /// </summary>
        private void DoExport()
        {
            if (!CanExport)
            {
                return;
            }

            // The range covers the whole report document.
            TextRange mcM = new TextRange(_mcFlowDoc.ContentStart, _mcFlowDoc.ContentEnd);
            if (mcM.CanSave(DataFormats.Rtf))
            {
                Stream fileStream = null;

                SaveFileDialog objSaveFileDialog = new SaveFileDialog();
                try
                {
                    string strFilter = "RTF Files|*.rtf";
                    int nFilterIndex = 1;

                    // The host can supply the suggested file name through a callback. Otherwise
                    // "Document" is used.
                    objSaveFileDialog.FileName = GetCurrentDocumentName();
                    objSaveFileDialog.Filter = strFilter;
                    objSaveFileDialog.FilterIndex = nFilterIndex;
                    bool? bSaveFileDialog = objSaveFileDialog.ShowDialog();

                    // ShowDialog returns null or false when the user cancels, and then nothing is
                    // written.
                    if (bSaveFileDialog == true)
                    {
                        string sFileName = objSaveFileDialog.FileName;
                        // FileMode.Create overwrites any existing file at the chosen path.
                        fileStream = new FileStream(objSaveFileDialog.FileName, FileMode.Create);
                        mcM.Save(fileStream, DataFormats.Rtf);

                        MessageBox.Show(string.Format("Arquivo:\n{0}\ngerado com sucesso!", sFileName), "Tratamento e destinação final de esgoto", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(string.Format("Erro ao salvar:\n{0}", objSaveFileDialog.FileName), "Tratamento e destinação final de esgoto", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // The stream is closed in finally, so the file handle is released even when
                    // saving fails.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Get the name of the current document.
        /// </summary>
        /// <returns>String with the name of the current document.</returns>
        private string GetCurrentDocumentName()
        {
            string defaultName = "Document";
            string sDocName = string.Empty;
            try
            {
                // The callback is optional. It writes the name through its ref argument. If it
                // throws, the default name is used.
                if (OFCSewageDisposalService.OnCurrentDocName != null)
                {
                    OFCSewageDisposalService.OnCurrentDocName(ref sDocName);
                }
                else
                {
                    sDocName = defaultName;
                }
            }
            catch
            {
                sDocName = defaultName;
            }
            return sDocName;
        }
        #endregion

        #endregion
    }
}
