/*
 * Models two adjacent perpendicular vertical rectangles, each with its own area: A1 is a*b and A2
 * is c*d. The combined area is half the square root of the sum of their squares, not their plain
 * sum. FormattedArea lists A1, then A2, then the combined result.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Duas Superfícies Retangulares Adjacentes Verticais
    /// </summary>
    public class VerticalAdjacentPerpendicularFlatSurfaces : OFCOutputSurface
    {
        public VerticalAdjacentPerpendicularFlatSurfaces()
            : base(Resources.txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces)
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

        public double A1()
        {
            // Area of the first rectangle. It is used both in Area and in the display lines.
            return a*b;
        }

        public double A2()
        {
            return c*d;
        }

        public override double Area
        {
            // Example: a = 2, b = 3 give A1 = 6, and c = 2, d = 4 give A2 = 8. That leads to
            // sqrt(36 + 64) / 2 = 10 / 2 = 5. Squaring removes any sign, so the result is never
            // negative.
            get { return Math.Sqrt(Math.Pow(A1(), 2.0) + Math.Pow(A2(), 2.0))/2.0; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // Writes nine lines in three groups of formula, values and result. The final formula
            // uses ^ for powers only as display text.
            lstStrings.Add("A1 = a*b");
            lstStrings.Add(string.Format("A1 = {0}*{1}", a, b));
            lstStrings.Add(string.Format("A1 = {0} m2", A1()));
            lstStrings.Add("A2 = c*d");
            lstStrings.Add(string.Format("A2 = {0}*{1}", c, d));
            lstStrings.Add(string.Format("A2 = {0} m2", A2()));
            lstStrings.Add("A = (((A1^2)+(A2^2))^0.5)/2");
            lstStrings.Add(string.Format("A = ((({0}^2)+({1}^2))^0.5)/2", A1(), A2()));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
