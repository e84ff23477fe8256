/*
 * Models a flat horizontal catchment surface whose area is the product of the two stored values a
 * and b. It can also write that calculation out as text lines for display.
 */
using System.Collections.Generic;

using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Superfície Plana Horizontal
    /// </summary>
    public class FlatHorizontalSurface : OFCOutputSurface
    {
        public FlatHorizontalSurface() : base(Resources.txtRWFlatHorizontalSurface)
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
            // Example: a = 4 and b = 3 give 12. The inputs are not checked, so a negative value
            // yields a negative area.
            get { return a*b; }
        }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public override void FormattedArea(ref List<string> lstStrings)
        {
            // Appends three lines in a fixed order: the formula, the formula with the values put
            // in, and the result. The numbers follow the current culture's formatting.
            lstStrings.Add("A = a*b");
            lstStrings.Add(string.Format("A = {0}*{1}", a, b));
            lstStrings.Add(string.Format("A = {0} m2", Area));
        }
    }
}
