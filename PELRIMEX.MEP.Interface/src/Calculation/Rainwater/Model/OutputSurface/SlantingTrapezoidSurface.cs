/*
 * Models an inclined trapezoidal surface split into two parts that share the factor (a + h/2). A1
 * is half of that factor times b1, and A2 is that factor times b2. The total area is two copies of
 * A1 plus A2. FormattedArea shows each part and then the total.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Trapezoidal Inclinada.
    /// </summary>
    public class SlantingTrapezoidSurface : OFCOutputSurface
    {
        public SlantingTrapezoidSurface() : base(Resources.txtRWSlantingTrapezoidSurface)
        {
        }

        private double _a;
        private double _b1;
        private double _b2;
        private double _h;

        public double a
        {
            get { return _a; }
            set { _a = value; }
        }

        public double b1
        {
            get { return _b1; }
            set { _b1 = value; }
        }

        public double b2
        {
            get { return _b2; }
            set { _b2 = value; }
        }

        public double h
        {
            get { return _h; }
            set { _h = value; }
        }

        public double A1()
        {
            // Example: a = 3, h = 2 and b1 = 2 give (3 + 1) * 2 / 2 = 4.
            return (a + h/2)*(b1)/2.0;
        }

        public double A2()
        {
            // With the same a and h, and b2 = 4, this gives 4 * 4 = 16.
            return (a + h/2)*b2;
        }

        public override double Area
        {
            // Continuing the example: 4*2 + 16 = 24, which equals (a + h/2) * (b1 + b2) = 4 * 6.
            get { return A1()*2.0 + A2(); }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // Nine lines in three groups (A1, A2, total), each group giving formula, values and
            // result. A1 and A2 are recomputed for every line that shows them.
            lstStrings.Add("A1 = ((a+h/2)*b1)/2");
            lstStrings.Add(string.Format("A1 = (({0}+({1}/2)*{2})/2", a, h, b1));
            lstStrings.Add(string.Format("A1 = {0} m2", A1()));
            lstStrings.Add("A2 = (a+h/2)*b2");
            lstStrings.Add(string.Format("A2 = ({0}+({1}/2)*{2}", a, h, b2));
            lstStrings.Add(string.Format("A2 = {0} m2", A2()));
            lstStrings.Add("A = A1*2+A2");
            lstStrings.Add(string.Format("A = {0}*2+{1}", A1(), A2()));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
