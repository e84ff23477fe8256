
/*
 * Models a rain gutter as a set of settable inputs (shape, slope, diameter, distance band, corner
 * type, height, width) from which read-only properties derive numbers on every read. Throughput
 * branches on Type. Semicircular gutters take a value from a fixed table keyed by Slope and
 * Diameter. Rectangular gutters compute a flow from Height, Width and SlopeValue. Nothing is
 * cached, so changing any input changes the derived values at once.
 */
namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
	public class OFCGutter
	{
		#region Fields

		private OFCGutterDistance _eDistance;
		private OFCGutterCurveType _eCurveType;
		private OFCGutterType _eType;
		private OFCGutterSlope _eSlope;
		private OFCSemicircularGutterDiameter _eDiameter;
		private double _dHeight;
		private double _dWidth;

		#endregion

		#region Properties

		public OFCGutterType Type
		{
			get { return _eType; }
			set { _eType = value; }
		}

		public OFCGutterDistance Distance
		{
			get { return _eDistance; }
			set { _eDistance = value; }
		}

		public OFCGutterCurveType CurveType
		{
			get { return _eCurveType; }
			set { _eCurveType = value; }
		}

        /// <summary>
        /// Picks a factor from Distance and CurveType: a shorter distance band gives a larger
        /// factor, and an angled corner gives more than a rounded one, e.g. LESS_THAN_2M with
        /// ANGLED_CORNER gives 1.2, BETWEEN_2_AND_4M with ROUNDED_CORNER gives 1.05.
        /// </summary>
        public double MultiplicativeCoefficient
        {
            get
            {
                // Stays 0 when Distance or CurveType matches no branch below, so a caller
                // multiplying by it gets 0 rather than a neutral 1.
                double dltMultCoefficient = 0;

                if (Distance == OFCGutterDistance.LESS_THAN_2M)
                {
                    if (CurveType == OFCGutterCurveType.ANGLED_CORNER)
                        dltMultCoefficient = 1.2;
                    else if (CurveType == OFCGutterCurveType.ROUNDED_CORNER)
                        dltMultCoefficient = 1.1;
                }
                else if (Distance == OFCGutterDistance.BETWEEN_2_AND_4M)
                {
                    if (CurveType == OFCGutterCurveType.ANGLED_CORNER)
                        dltMultCoefficient = 1.1;
                    else if (CurveType == OFCGutterCurveType.ROUNDED_CORNER)
                        dltMultCoefficient = 1.05;
                }
                else if (Distance == OFCGutterDistance.MORE_THAN_4M)
                {
                    // Both corner types give 1 in this band, so corner shape has no effect here.
                    if (CurveType == OFCGutterCurveType.ANGLED_CORNER)
                        dltMultCoefficient = 1;
                    else if (CurveType == OFCGutterCurveType.ROUNDED_CORNER)
                        dltMultCoefficient = 1;
                }
                return dltMultCoefficient;
            }
        }

		public double Height
		{
			get { return _dHeight; }
			set { _dHeight = value; }
		}

		public double Width
		{
			get { return _dWidth; }
			set { _dWidth = value; }
		}

		public OFCSemicircularGutterDiameter Diameter
		{
			get { return _eDiameter; }
			set { _eDiameter = value; }
		}

        /// <summary>
        /// Maps Diameter to its number, e.g. V_125 gives 125; an unlisted value gives 0, which also
        /// makes H 0 for a semicircular gutter.
        /// </summary>
        public double DiameterValue
        {
            get
            {
                double dltRetorno = 0;

                switch (Diameter)
                {
                    case OFCSemicircularGutterDiameter.V_100:
                        dltRetorno = 100;
                        break;
                    case OFCSemicircularGutterDiameter.V_125:
                        dltRetorno = 125;
                        break;
                    case OFCSemicircularGutterDiameter.V_150:
                        dltRetorno = 150;
                        break;
                    case OFCSemicircularGutterDiameter.V_200:
                        dltRetorno = 200;
                        break;
                }
                return dltRetorno;
            }
        }

		public OFCGutterSlope Slope
		{
			get { return _eSlope; }
			set { _eSlope = value; }
		}

        /// <summary>
        /// Maps Slope to a fraction, e.g. V_10 gives 0.01; an unlisted value gives 0, which zeroes
        /// the rectangular flow through its square-root factor.
        /// </summary>
        public double SlopeValue
        {
            get
            {
                double dltRetorno = 0;

                switch (Slope)
                {
                    case OFCGutterSlope.V_05:
                        dltRetorno = 0.005;
                        break;
                    case OFCGutterSlope.V_10:
                        dltRetorno = 0.01;
                        break;
                    case OFCGutterSlope.V_20:
                        dltRetorno = 0.02;
                        break;
                }
                return dltRetorno;
            }
        }

		/// <summary>
		/// Any other Type yields 0; Height and Width matter only for rectangular gutters.
		/// </summary>
		public double Throughput
		{
            get
            {
                double dltRetorno = 0;

                if (Type == OFCGutterType.SEMICIRCULAR)
                    dltRetorno = CalculateSemicircularThroughput();
                else if (Type == OFCGutterType.RECTANGULAR)
                    dltRetorno = CalculateRectangularThroughput();

                return dltRetorno;
            }
		}

        /// <summary>
        /// Rectangular scales Height by 666.66; semicircular uses half the diameter, e.g. V_150
        /// gives 75.
        /// </summary>
        public double H
        {
            get
            {
                double dltRetorno = 0;

                if (this.Type == OFCGutterType.RECTANGULAR)
                    dltRetorno = this.Height*666.66;
                else if (Type == OFCGutterType.SEMICIRCULAR)
                    dltRetorno = (this.DiameterValue/2.0);

                return dltRetorno;
            }
		}

		#endregion

		#region Cálculos
        /// <summary>
        /// Slope picks the row and Diameter the column, e.g. V_10 with V_150 returns 541; an
        /// unmatched combination returns 0.
        /// </summary>
        private double CalculateSemicircularThroughput()
        {
            double dltRetorno = 0;

            if (Slope == OFCGutterSlope.V_05)
            {
                if (Diameter == OFCSemicircularGutterDiameter.V_100)
                    dltRetorno = 130;
                else if (Diameter == OFCSemicircularGutterDiameter.V_125)
                    dltRetorno = 236;
                else if (Diameter == OFCSemicircularGutterDiameter.V_150)
                    dltRetorno = 384;
                else if (Diameter == OFCSemicircularGutterDiameter.V_200)
                    dltRetorno = 829;
            }
            else if (Slope == OFCGutterSlope.V_10)
            {
                if (Diameter == OFCSemicircularGutterDiameter.V_100)
                    dltRetorno = 183;
                else if (Diameter == OFCSemicircularGutterDiameter.V_125)
                    dltRetorno = 333;
                else if (Diameter == OFCSemicircularGutterDiameter.V_150)
                    dltRetorno = 541;
                else if (Diameter == OFCSemicircularGutterDiameter.V_200)
                    dltRetorno = 1167;
            }
            else if (Slope == OFCGutterSlope.V_20)
            {
                if (Diameter == OFCSemicircularGutterDiameter.V_100)
                    dltRetorno = 256;
                else if (Diameter == OFCSemicircularGutterDiameter.V_125)
                    dltRetorno = 466;
                else if (Diameter == OFCSemicircularGutterDiameter.V_150)
                    dltRetorno = 757;
                else if (Diameter == OFCSemicircularGutterDiameter.V_200)
                    dltRetorno = 1634;
            }

            return dltRetorno;
        }

        /// <summary>
        /// Manning-style flow through a section filled to two thirds of Height, scaled by 60,000;
        /// e.g. Height 0.15, Width 0.2, Slope V_10 gives h ≈ 0.1, S ≈ 0.02, P ≈ 0.4, Rh ≈ 0.05,
        /// about 1480.
        /// </summary>
        private double CalculateRectangularThroughput()
        {
            double h = this.Height * 0.66666; //altura útil
            double b = this.Width; //base
            double S = h * b; //Sec Transversal 
            double P = b + 2 * h; //Perímetro molhado 
            double n = 0.011; //coeficiente de rugosidade
            double Rh = S / P; //raio hidraulico
            double I = this.SlopeValue; //Inclinação [0.5%, 1% ou 2%] 
            double x = 0;
            double vVazao = (60 * 1000) * (S / n) * System.Math.Pow(Rh, 2.0 / 3.0) * System.Math.Pow(I, 1.0 / 2.0);
            // Zero Height and Width make Rh NaN, and a negative Rh makes the fractional power NaN;
            // both return 0 instead.
            bool vIsInvalid = double.IsNaN(vVazao) || double.IsNegativeInfinity(vVazao) || double.IsInfinity(vVazao) || double.IsPositiveInfinity(vVazao);
            if (!vIsInvalid)
                x = vVazao;

            return x;
        }

		#endregion

		#region Métodos públicos

		/// <summary>
		/// Returns null for null input; otherwise copies all seven inputs, so every derived value
		/// matches the source.
		/// </summary>
		public static OFCGutter Clone(OFCGutter objOutput)
		{
			OFCGutter objRetorno = null;

			if (objOutput != null)
			{
				objRetorno = new OFCGutter()
				{
					Distance = objOutput.Distance,
					CurveType = objOutput.CurveType,
					Type = objOutput.Type,
					Height = objOutput.Height,
					Width = objOutput.Width,
					Diameter = objOutput.Diameter,
					Slope = objOutput.Slope,
				};
			}

			return objRetorno;
		}
		#endregion
	}
}
