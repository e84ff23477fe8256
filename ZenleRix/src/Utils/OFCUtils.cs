using System;
using Autodesk.AutoCAD.Colors;

namespace ZenleRix.Utils
{
    /// <summary>
    /// Conversions between the CAD program's colour indexes (ACI) and screen colours.
    /// </summary>
    public class OFCUtils
    {
        private static readonly string[] CONST_ARR_COLOR_NAMES = { "ByBlock", "Red", "Yellow", "Green", "Cyan", "Blue", "Magenta", "White" };

        protected OFCUtils()
        {
        }

        /// <summary>
        /// The screen colour of an ACI index, e.g. 1 gives red.
        /// </summary>
        public static System.Drawing.Color ACItoColor(short nAci)
        {
            int iRgb = EntityColor.LookUpRgb((byte)nAci);
            return System.Drawing.Color.FromArgb((iRgb >> 16) & 0xFF, (iRgb >> 8) & 0xFF, iRgb & 0xFF);
        }

        /// <summary>
        /// The ACI index (1 to 255) whose colour is nearest to objColor.
        /// </summary>
        public static short ColorToACI(System.Drawing.Color objColor)
        {
            short nBest = 1;
            int iBestDistance = int.MaxValue;
            for (short nAci = 1; nAci < 256; nAci++)
            {
                System.Drawing.Color objAci = ACItoColor(nAci);
                int iR = objAci.R - objColor.R;
                int iG = objAci.G - objColor.G;
                int iB = objAci.B - objColor.B;
                int iDistance = iR * iR + iG * iG + iB * iB;
                if (iDistance < iBestDistance)
                {
                    iBestDistance = iDistance;
                    nBest = nAci;
                }
            }
            return nBest;
        }

        /// <summary>
        /// The name the CAD program shows for the colour's index: "Red" for 1, "Color 30" for 30.
        /// </summary>
        public static string GetColorName(System.Drawing.Color objColor)
        {
            short nAci = ColorToACI(objColor);
            return nAci < CONST_ARR_COLOR_NAMES.Length ? CONST_ARR_COLOR_NAMES[nAci] : "Color " + nAci;
        }
    }
}
