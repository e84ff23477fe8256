/*
 * Models an inclined triangular surface whose area is half that of SlantingSurface with the same
 * a, h and b. It provides the matching display lines.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Triangular Inclinada
    /// </summary>
    public class SlantingTriangularSurface : OFCOutputSurface
    {
        public SlantingTriangularSurface() : base(Resources.txtRWSlantingTriangularSurface)
        {
        }

        private double _a;
        private double _b;
        private double _h;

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

        public double h
        {
            get { return _h; }
            set { _h = value; }
        }

        public override double Area
        {
            // Example: a = 3, h = 2 and b = 5 give (3 + 1) * 5 / 2 = 10. Here h/2 is double
            // division, because h is a double.
            get { return (a + h/2)*b/2.0; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // The formula, values and result lines are appended in that order. The values appear
            // in the order a, h, b, matching the formula text.
            lstStrings.Add("A = (a+(h/2))*b/2");
            lstStrings.Add(string.Format("A = ({0}+({1}/2))*{2}/2", a, h, b));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
