/*
 * Models two opposed vertical flat surfaces using four stored values. The area is half the
 * difference between the products a*b and c*d, taken as an absolute value. It also writes that
 * calculation out as display lines.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Duas Superfícies Planas Verticais Opostas com Interseção
    /// </summary>
    public class OpposedVerticalFlatDoubleSurface : OFCOutputSurface
    {
        public OpposedVerticalFlatDoubleSurface()
            : base(Resources.txtRWTwoOpposedVerticalFlatSurfacesDouble)
        {
        }

        private double _a;
        private double _b;
        private double _c;
        private double _d;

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

        public double c
        {
            get { return _c; }
            set { _c = value; }
        }

        public double d
        {
            get { return _d; }
            set { _d = value; }
        }

        public override double Area
        {
            // Math.Abs makes the result independent of which product is larger. Example: a = 4, b
            // = 5, c = 2, d = 3 gives |(20 - 6)/2| = 7, and swapping the pairs still gives 7.
            get { return Math.Abs( ( (a*b) - (c*d) )/2.0 ); }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // The written formula omits the absolute value, so when c*d exceeds a*b the result
            // line shows a positive number.
            lstStrings.Add("A = (a*b - c*d)/2");
            lstStrings.Add(string.Format("A = ({0}*{1} - {2}*{3})/2", a, b, c, d));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
