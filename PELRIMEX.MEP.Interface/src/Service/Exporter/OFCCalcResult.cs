using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Service.Exporter
{
    /// <summary>
    /// Classe de resultado de cálculo
    /// </summary>
    public class OFCCalcResult
    {
        /// <summary>
        /// Created once and never replaced, so references returned by Result stay valid;
        /// ReportService.ClearReports empties this same list.
        /// </summary>
        List<OFCCalcSegment> _lstResult;

        /// <summary>
        /// classe de resultado de cálculo - construtor
        /// </summary>
        public OFCCalcResult()
        {
            InitializeValues();
        }

        private void InitializeValues()
        {
            _lstResult = new List<OFCCalcSegment>();
        }

		/// <summary>
		/// Lista de resultado dos cálculos solicitados
		/// </summary>
        public List<OFCCalcSegment>  Result
        {
            get
            {
                return _lstResult;
            }
        }

		/// <summary>
		/// Insere Resultado de cálculo na classe
		/// </summary>
		/// <param name="objResult"></param>
        public void InsertResult(OFCCalcSegment objResult)
        {
            Result.Add(objResult);
        }

    }
}
