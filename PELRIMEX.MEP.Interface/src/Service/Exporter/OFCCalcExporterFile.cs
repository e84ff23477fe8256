using PELRIMEX.Common.Interface.Classes;

namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Classe base para todos os tipos de cálculo OFC
    /// </summary>
    public abstract class OFCCalcExporterFile
    {
        /// <summary>
        /// Subclasses set this in their constructors; it is the calculation the export reads from.
        /// </summary>
        private OFCCalcResult _objResult;

        /// <summary>
        /// Resultado associado ao exportador
        /// </summary>
        protected OFCCalcResult Result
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
    }


}
