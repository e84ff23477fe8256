/*
 * Holds one pipe segment's calculation results as named string values and turns them into one
 * semicolon-separated row for the cold-water CSV export. Values go into SegmentResult under the
 * key strings defined here. ToStringExportColdWater then reads sixteen of them in a fixed order.
 * The cold-water CSV exporter appends one such row per segment of an OFCCalcResult, below a header
 * whose columns follow the same order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace PELRIMEX.MEP.Interface.Service.Exporter
{
	/// <summary>
	/// Classe que representa um trecho do cálculo OFC.
	/// </summary>
    public class OFCCalcSegment
    {
        #region Atributos

        // Constantes que identificam as keys identificadoras de cada dado do Trecho
        protected const string SEGMENT = "Segment";
        /// <summary>
        /// Together with SEGMENT, these sixteen keys are read by ToStringExportColdWater in this
        /// order, which matches the column order of the cold-water CSV header; being protected,
        /// code outside derived types must fill the dictionary with the same literal strings.
        /// </summary>
        protected const string SUM_WEIGHT = "Sum_Weight";
        protected const string FLOW = "Flow";
        protected const string NOMINAL_DIAMENTER = "Nominal_Diamenter";
        protected const string INTERNAL_DIAMENTER = "Internal_Diamenter";
        protected const string SPEED = "Speed";
        protected const string J = "J";
        protected const string DIFF_HEIGHT = "Diff_Height";
        protected const string TOTAL_PRESSURE = "Total_Pressure";
        protected const string REAL_LENGTH = "Real_Length";
        protected const string EQUIVALENT_LENGTH = "Equivalent_Length";
        protected const string HEAD_LOSS_PIPING = "Head_Loss_Piping";
        protected const string HEAD_LOSS_OTHERS = "Head_Loss_Others";
        protected const string HEAD_LOSS_TOTAL = "Head_Loss_Total";
        protected const string AVAILABLE_PRESSURE = "Available_Pressure";
        protected const string REQUIRED_PRESSURE = "Required_Pressure";

        /// <summary>
        /// Values are kept as already-formatted strings and written out unchanged, with no parsing
        /// or unit conversion.
        /// </summary>
        private Dictionary<string, string> dicSegmentResult;

        #endregion Atributos


		#region Construtores

        /// <summary>
        /// Construtor da para ser utilizado pela classe resultante
        /// </summary>
        public OFCCalcSegment()
        {
            InitializeValues();
        }

        /// <summary>
        /// Inicializa os valores dos elementos internos
        /// </summary>
        private void InitializeValues()
        {
            dicSegmentResult = new Dictionary<string, string>();
        }

        #endregion Construtores

		#region Propriedades


        public Dictionary<string, string> SegmentResult
        {
            get
            {
                return dicSegmentResult;
            }
            set
            {
                // Replaces the whole dictionary rather than merging into it; a null value makes
                // the next ToStringExportColdWater call throw.
                dicSegmentResult = value;
            }
        }

		#endregion Propriedades 
        
        public string ToStringExportColdWater()
        {
            StringBuilder sbText = new StringBuilder();

            // Each lookup uses the indexer, so a segment missing any key throws
            // KeyNotFoundException; OFCCalcExporter.Export catches it and returns false. For
            // example, values "T1", "2.5", … give "T1;2.5;…" with fifteen separators and no
            // trailing semicolon.
            sbText.Append(dicSegmentResult[OFCCalcSegment.SEGMENT] + ";"
                          + dicSegmentResult[OFCCalcSegment.SUM_WEIGHT] + ";" 
                          + dicSegmentResult[OFCCalcSegment.FLOW] + ";"
                          + dicSegmentResult[OFCCalcSegment.NOMINAL_DIAMENTER] + ";" 
                          + dicSegmentResult[OFCCalcSegment.INTERNAL_DIAMENTER] + ";"
                          + dicSegmentResult[OFCCalcSegment.SPEED] + ";" 
                          + dicSegmentResult[OFCCalcSegment.J] + ";"
                          + dicSegmentResult[OFCCalcSegment.DIFF_HEIGHT] + ";" 
                          + dicSegmentResult[OFCCalcSegment.TOTAL_PRESSURE] + ";"
                          + dicSegmentResult[OFCCalcSegment.REAL_LENGTH] + ";" 
                          + dicSegmentResult[OFCCalcSegment.EQUIVALENT_LENGTH] + ";"
                          + dicSegmentResult[OFCCalcSegment.HEAD_LOSS_PIPING] + ";" 
                          + dicSegmentResult[OFCCalcSegment.HEAD_LOSS_OTHERS] + ";"
                          + dicSegmentResult[OFCCalcSegment.HEAD_LOSS_TOTAL] + ";" 
                          + dicSegmentResult[OFCCalcSegment.AVAILABLE_PRESSURE] + ";" 
                          + dicSegmentResult[OFCCalcSegment.REQUIRED_PRESSURE]);

            return sbText.ToString();
        }
    }
}
