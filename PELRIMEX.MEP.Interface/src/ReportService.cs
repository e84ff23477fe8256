using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.IO;
using Microsoft.Win32;

namespace PELRIMEX.MEP.Interface
{
    using PELRIMEX.MEP.Interface.Service.Exporter;

    /// <summary>
    /// Classe de serviço de Visão de Reports do OFC, guarda dados de exportação da view do report 
    /// e produz mensagens da view ao resultado dos cálculos do OFC
    /// </summary>
    public class ReportService
    {
        // Propriedades a serem utilizadas
        private static ReportView _objReportView;

        private static OFCCalcResult _objResult;

        /// <summary>
        /// Created on first access by UHCEquipment, so callers never see null.
        /// </summary>
        private static Hashtable uhcEquipment;

        /// <summary>
        /// Construtor da clase de serviço de Report
        /// </summary>
        private ReportService()
        {

        }

        /// <summary>
        /// Inicialização de valores da classe
        /// </summary>
        public static void Initialize()
        {
            // Must be called before CurrentReportView, AddReport, ClearReports or a sewer export
            // is used, since those dereference these fields.
            _objReportView = new ReportView();

            _objResult = new OFCCalcResult();
        }

        /// <summary>
        /// Retorna ReportView cadastrado nesta classe
        /// </summary>
        public static ReportView CurrentReportView
        {
            get
            {
                return _objReportView;
            }
        }

        /// <summary>
        /// Resultado de cálculo realizado na solução
        /// </summary>
        public static OFCCalcResult Result
        {
            get
            {
                return _objResult;
            }
            set
            {
                _objResult = value;
            }
        }

        /// <summary>
        /// Lista de equipamentos e UHC correspondente
        /// </summary>
        public static Hashtable UHCEquipment
        {
            get
            {
                if (uhcEquipment == null)
                {
                    uhcEquipment = new Hashtable();
                }

                return uhcEquipment;
            }
        }

        /// <summary>
        /// Função que adiciona uma mensagem de report na View correspondente
        /// </summary>
        /// <param name="objReport"></param>
        public static void AddReport(ReportMessageProxy objReport)
        {
            CurrentReportView.Reports.Add(objReport);
        }



        /// <summary>
        /// Adiciona o equipamento e respectivo UHC à lista de UHCs da classe
        /// </summary>
        /// <param name="name">nome do equipamento</param>
        /// <param name="line">dado de UHC do equipamento</param>
        public static void AddUhcEquipment(string name, string[] line)
        {
            // Hashtable.Add throws ArgumentException on a duplicate name, so each fixture name can
            // be added once between ClearReports calls.
            UHCEquipment.Add(name, line);
        }
        //Guarda os UHC bruto para posterior apresentação da memória de cálculo de range di UHCs para 
        //As fórmulas OFC

        /// <summary>
        /// Limpa lista de mensagens da view do report
        /// </summary>
        public static void ClearReports()
        {
            CurrentReportView.Reports.Clear();
            // Clears the current list in place, so exporters already holding this OFCCalcResult
            // also see it empty.
            Result.Result.Clear();
            UHCEquipment.Clear();
        }




        /// <summary>
        /// Salva localmente o report do OFC
        /// </summary>
        public static void ExportData(ReportType type)
        {
            // Null for report types with no exporter, in which case no dialog is shown.
            OFCCalcExporter objExporter = OFCCalcExportFactory.CreateExporter(Result, type);

            if (objExporter != null)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.FileName = "Report";
                sfd.Filter = objExporter.Filter;
                sfd.FilterIndex = 1;

                if (sfd.ShowDialog() == true)
                {
                    int filterIndex = sfd.FilterIndex;
                    string fileName = sfd.FileName;

                    if (objExporter.CanExport())
                    {
                        // A false result shows no message; errors inside Export are swallowed
                        // there.
                        if (objExporter.Export(fileName))
                        {
                            MessageBox.Show(string.Format("File:\n{0}\nsuccessfully exported!", fileName), "Calculation", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format("The sytem does not have sufficient information to export to this file extension. Please check your results and try again."), "Calculation", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        public delegate void ZoomBoundingBox(IList<string> lstStringCodeId);
        public static ZoomBoundingBox DoZoomBoundingBox;
        
    }
}
