namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Factory de exportador de conteúdo OFC
    /// </summary>
    public static class OFCCalcExportFactory
    {
        /// <summary>
        /// Cria um exportador de conteúdo com base em um cálculo e no tipo referente
        /// </summary>
        /// <param name="type">enum que diferencia tipo de cálculo</param>
        /// <returns>retorna o exportador de cálculo baseado em um cálculo e um tipo solicitado</returns>
        public static OFCCalcExporter CreateExporter(OFCCalcResult Result, ReportType type)
        {
            // Any ReportType other than ColdWater or Sewer yields null, and ExportData then does
            // nothing without telling the user.
            OFCCalcExporter objExporter = null;

            if (type == ReportType.ColdWater)
            {
                objExporter = new OFCCalcExporter(new OFCCalcExportColdWaterCSV(Result));
            }
            else if (type == ReportType.Sewer)
            {
                objExporter = new OFCCalcExporter(new OFCCalcExportSewerRTF(Result));
            }
            return objExporter;
        }
    }
}
