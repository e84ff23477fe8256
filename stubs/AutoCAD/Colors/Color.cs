// Stand-in for the CAD program's managed API: colours, by layer, by block, by index of the CAD
// colour palette (ACI) or by RGB.
using System;

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// This stub has only four methods. AutoCAD's ColorMethod also has ByPen, Foreground, LayerOff,
    /// LayerFrozen and None.
    /// </summary>
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByColor = 194,
        ByAci = 195
    }

    public sealed class Color
    {
        private ColorMethod _enColorMethod = ColorMethod.ByLayer;
        private short _iColorIndex = 256;
        private byte _bRed;
        private byte _bGreen;
        private byte _bBlue;

        public Color()
        {
        }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            Color objColor = new Color { _enColorMethod = colorMethod, _iColorIndex = colorIndex };
            if (colorMethod == ColorMethod.ByLayer)
            {
                objColor._iColorIndex = 256;
            }
            else if (colorMethod == ColorMethod.ByBlock)
            {
                objColor._iColorIndex = 0;
            }
            return objColor;
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return new Color { _enColorMethod = ColorMethod.ByColor, _iColorIndex = -1, _bRed = red, _bGreen = green, _bBlue = blue };
        }

        public short ColorIndex { get { return _iColorIndex; } }
        public bool IsByAci { get { return _enColorMethod == ColorMethod.ByAci; } }
        public bool IsByLayer { get { return _enColorMethod == ColorMethod.ByLayer; } }
        public bool IsByBlock { get { return _enColorMethod == ColorMethod.ByBlock; } }

        public byte Red { get { return (byte)(Rgb >> 16); } }
        public byte Green { get { return (byte)(Rgb >> 8); } }
        public byte Blue { get { return (byte)Rgb; } }

        private int Rgb
        {
            get
            {
                if (_enColorMethod == ColorMethod.ByColor)
                {
                    return (_bRed << 16) | (_bGreen << 8) | _bBlue;
                }
                return _iColorIndex > 0 && _iColorIndex < 256 ? EntityColor.LookUpRgb((byte)_iColorIndex) : 0xFFFFFF;
            }
        }
    }

    public struct EntityColor
    {
        /// <summary>
        /// The RGB value (0xRRGGBB) of a colour of the CAD palette: 1-9 the named colours, 10-249 24
        /// hues of 10 shades (bright and pale at five levels), 250-255 greys.
        /// </summary>
        public static int LookUpRgb(byte colorIndex)
        {
            int[] arrNamed = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            if (colorIndex < 10)
            {
                return arrNamed[colorIndex];
            }
            if (colorIndex >= 250)
            {
                int[] arrGreys = { 0x33, 0x5B, 0x84, 0xAD, 0xD6, 0xFF };
                int iGrey = arrGreys[colorIndex - 250];
                return (iGrey << 16) | (iGrey << 8) | iGrey;
            }
            int iHue = (colorIndex - 10) / 10;
            int iShade = (colorIndex - 10) % 10;
            int[] arrLevels = { 255, 204, 153, 127, 76 };
            double dMax = arrLevels[iShade / 2];
            double dMin = iShade % 2 == 0 ? 0 : Math.Floor(dMax / 2);
            double[] arrRgb = new double[3];
            double dSector = iHue * 15 / 60.0;
            for (int i = 0; i < 3; i++)
            {
                // Each channel's share of the hue (1 full, 0 none), from the HSV colour wheel.
                double dOffset = ((dSector - i * 2) % 6 + 6) % 6;
                double dShare = dOffset < 1 ? 1 : dOffset < 2 ? 2 - dOffset : dOffset < 4 ? 0 : dOffset < 5 ? dOffset - 4 : 1;
                arrRgb[i] = Math.Floor(dMin + (dMax - dMin) * dShare);
            }
            return ((int)arrRgb[0] << 16) | ((int)arrRgb[1] << 8) | (int)arrRgb[2];
        }
    }
}
