/*
 * Models two opposed vertical flat surfaces using only a and b. The area is half their product,
 * and the class also provides display lines showing the calculation.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Duas Superfícies Planas Verticais Opostas sem Interseção
    /// </summary>
    public class OpposedVerticalFlatSimpleSurface : OFCOutputSurface
    {
        public OpposedVerticalFlatSimpleSurface()
            : base(Resources.txtRWTwoOpposedVerticalFlatSurfaces)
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

        public override double Area
        {
            // Example: a = 6 and b = 2 give (6*2)/2 = 6. Unset values default to 0, giving an area
            // of 0.
            get { return ( a*b )/2.0; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // The lines go formula, substituted values, then result, appended to the caller's list
            // after any existing entries.
            lstStrings.Add("A = (a*b)/2");
            lstStrings.Add(string.Format("A = ({0}*{1})/2", a, b));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
