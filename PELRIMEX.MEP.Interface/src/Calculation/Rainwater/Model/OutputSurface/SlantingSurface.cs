/*
 * Models an inclined surface whose area adds half of h to a before multiplying by b. The result is
 * written out as display lines in the same shape as the other surface classes.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Inclinada
    /// </summary>
    public class SlantingSurface : OFCOutputSurface
    {
        public SlantingSurface() : base(Resources.txtRWSlantingSurface)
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
            // Example: a = 3, h = 2 and b = 5 give (3 + 1) * 5 = 20. Only h is halved, and b
            // multiplies the whole sum.
            get { return ( a + (h/2.0) ) *b; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // The substituted line takes its values in the order a, h, b, to match the formula
            // text rather than the property order.
            lstStrings.Add("A = (a+(h/2))*b");
            lstStrings.Add(string.Format("A = ({0}+({1}/2))*{2}", a, h, b));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
