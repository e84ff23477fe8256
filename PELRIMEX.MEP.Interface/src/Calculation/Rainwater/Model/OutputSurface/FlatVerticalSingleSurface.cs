/*
 * Models a single flat vertical surface whose area is half the product of a and b. It also
 * supplies the matching display lines for the calculation.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Plana Vertical Simples
    /// </summary>
    public class FlatVerticalSingleSurface : OFCOutputSurface
    {
        public FlatVerticalSingleSurface() : base(Resources.txtRWFlatVerticalSingleSurface)
        {
        }

        private double _a;
        private double _b;

        public double a
        {
            get { return _a; }
            set { _a = value; }
        }

        public double b
        {
            get { return _b; }
            set { _b = value; }
        }

        /// <summary>
        /// Área da superfície
        /// </summary>
        public override double Area
        {
            // Example: a = 4 and b = 3 give (4*3)/2 = 6. This is the same formula as
            // OpposedVerticalFlatSimpleSurface, under a different display name.
            get { return ( a*b )/2.0; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // Lines are added in a fixed order: formula, values, result. Numbers are formatted
            // with the current culture, so 1.5 shows as "1,5" under pt-BR.
            lstStrings.Add("A = (a*b)/2");
            lstStrings.Add(string.Format("A = ({0}*{1})/2", a, b));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
