using System;
using System.Linq;
using System.Text;
using PELRIMEX.Common.Interface.Classes;

namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Exportador de conteúdo OFC para arquivos de texto do tipo CSV (caso de frio ou quente)
    /// </summary>
    public class OFCCalcExportColdWaterCSV : OFCCalcExporterFile, IEXPORTABLE<OFCCalcSegment>
    {
        // Constantes que identificam as keys identificadoras de cada dado do arquivo .csv para as mensagens simples
        protected const string SEGMENT              = "Trecho";
        /// <summary>
        /// These are only the CSV column titles. Each row's values come from
        /// OFCCalcSegment.ToStringExportColdWater, which must list its fields in this same order.
        /// </summary>
        protected const string SUM_WEIGHT           = "Soma do Peso";
        protected const string FLOW                 = "Vazao Estimada (l/s)";
        protected const string NOMINAL_DIAMENTER    = "Diametro Nominal (mm)";
        protected const string INTERNAL_DIAMENTER   = "Diametro Interno (mm)";
        protected const string SPEED                = "Velocidade (m/s)";
        protected const string J                    = "Perda de Carga Unitaria (kPa/m)";
        protected const string DIFF_HEIGHT          = "Diferenca de Cota (m)";
        protected const string TOTAL_PRESSURE       = "Pressao Disponivel (kPa)";
        protected const string REAL_LENGTH          = "Comprimento da Tubulacao real (m)";
        protected const string EQUIVALENT_LENGTH    = "Comprimento da Tubulacao Equivalente (m)";
        protected const string HEAD_LOSS_PIPING     = "Perda de Carga da Tubulacao (kPa)";
        protected const string HEAD_LOSS_OTHERS     = "Perda de Carga em Registros e Outros (kPa)";
        protected const string HEAD_LOSS_TOTAL      = "Perda de Carga Total (kPa)";
        protected const string AVAILABLE_PRESSURE      = "Pressao Disponivel Residual (kPa)";
        protected const string REQUIRED_PRESSURE      = "Pressao requerida no ponto de utilizacao (kPa)";

		/// <summary>
		/// Construtor da classe que recebe o resultado do cálculo quente ou frio
		/// </summary>
		/// <param name="objCalcResult"></param>
        public OFCCalcExportColdWaterCSV(OFCCalcResult objCalcResult)
        {
            Result = objCalcResult;
        }

        /// <summary>
        /// verifica se o arquivo pode ser exportado
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            return true;
        }


		/// <summary>
		/// exporta arquivo para o caminho sFullPath [c:\...]
		/// </summary>
		/// <param name="sFullPath"></param>
		/// <returns></returns>
        public string Export(string sFullPath)
        {
            return Export(new CustomFormatter<OFCCalcResult>(CSVFormat), sFullPath);
        }

        /// <summary>
        /// (N/A) - Auto-save sempre falso para a clase.
        /// </summary>
        public bool AutoSave
        {
            get
            {
                // False makes OFCCalcExporter write the returned CSV text to disk itself.
                return false;
            }
        }


		/// <summary>
		/// exporta o calculo para o padrão de formatação do formatter
		/// </summary>
		/// <param name="exportFormatter"></param>
		/// <param name="sFullPath"></param>
		/// <returns></returns>
        public string Export(CustomFormatter<OFCCalcResult> exportFormatter, string sFullPath)
        {
            if (exportFormatter == null)
                throw new ArgumentNullException("exportFormat");

            StringBuilder sbText = new StringBuilder();

            // Columns are separated by semicolons, and no value is quoted or escaped, so a value
            // holding ';' or a line break shifts the columns.
            string strHeader = SEGMENT + ";"        + SUM_WEIGHT + ";"      + FLOW + ";" 
                               + NOMINAL_DIAMENTER + ";" + INTERNAL_DIAMENTER + ";"+ SPEED + ";" 
                               + J + ";"                + DIFF_HEIGHT + ";"     + TOTAL_PRESSURE + ";" 
                               + REAL_LENGTH + ";"      + EQUIVALENT_LENGTH + ";"
                               + HEAD_LOSS_PIPING + ";" + HEAD_LOSS_OTHERS + ";"+ HEAD_LOSS_TOTAL + ";"
                               + AVAILABLE_PRESSURE + ";" + REQUIRED_PRESSURE;

            sbText.AppendLine(strHeader);

            // The header is always written, so an empty result still gives a one-line file.
            sbText.Append(exportFormatter(Result, sFullPath));

            return sbText.ToString();
        }

        /// <summary>
        /// filtro para o continue da janela de exportação (dialog generator) chamada!
        /// </summary>
        public string Filter
        {
            get
            {
                return "CSV Files|*.csv";
            }
        }

		/// <summary>
		/// Função de Delegate identifica forma de exportação do arquivo
		/// </summary>
		/// <param name="objCalcResult"></param>
		/// <returns></returns>
        private string CSVFormat(OFCCalcResult objCalcResult, string sFullPath)
        {
            StringBuilder sbRow = new StringBuilder();

            // One line per segment in list order. A segment missing any expected key throws
            // KeyNotFoundException, and OFCCalcExporter turns that into a failed export.
            foreach (OFCCalcSegment objLine in objCalcResult.Result)
            {
                sbRow.AppendLine(objLine.ToStringExportColdWater());
            }

            return sbRow.ToString();
        }

        /// <summary>
        /// Only the whole-result formatter is supported; this per-segment overload exists to
        /// satisfy IEXPORTABLE.
        /// </summary>
        public string Export(CustomFormatter<OFCCalcSegment> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }
    }
}
