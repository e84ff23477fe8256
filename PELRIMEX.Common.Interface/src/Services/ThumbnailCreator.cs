using System;
using System.IO;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// Takes the preview image a graphic file carries inside it: the preview section of a DWG
    /// (PNG, or a bitmap given a file header), or the first whole PNG stored in the file (SKP,
    /// RFA). Files without one give null, and the callers then download the thumbnail.
    /// </summary>
    public static class ThumbnailCreator
    {
        #region Constants

        private const int CONST_I_DWG_IMAGE_SEEKER_OFFSET = 0x0D;
        private const int CONST_I_DWG_SENTINEL_LENGTH = 16;
        private const byte CONST_B_DWG_IMAGE_BMP = 2;
        private const byte CONST_B_DWG_IMAGE_PNG = 6;

        private static readonly byte[] CONST_ARR_PNG_SIGNATURE = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static readonly byte[] CONST_ARR_PNG_END = { 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };

        #endregion

        /// <summary>
        /// The preview image of the graphic file, or null when it has none.
        /// </summary>
        public static byte[] GetThumbnail(string sFilePath)
        {
            byte[] arrData = File.ReadAllBytes(sFilePath);

            byte[] arrImage = null;
            if (arrData.Length >= CONST_I_DWG_IMAGE_SEEKER_OFFSET + 4 && arrData[0] == 'A' && arrData[1] == 'C')
                arrImage = GetDWGPreview(arrData);

            return arrImage ?? FindPNG(arrData);
        }

        #region Private methods

        /// <summary>
        /// DWG (R13 on): at 0x0D the address of the preview section; after its sentinel come the
        /// section size, the entry count and per entry its code, start and size.
        /// </summary>
        private static byte[] GetDWGPreview(byte[] arrData)
        {
            int iSection = BitConverter.ToInt32(arrData, CONST_I_DWG_IMAGE_SEEKER_OFFSET);
            int iPos = iSection + CONST_I_DWG_SENTINEL_LENGTH + 4;
            if (iSection <= 0 || iPos < 0 || iPos >= arrData.Length)
                return null;

            int iCount = arrData[iPos++];
            for (int i = 0; i < iCount && iPos + 9 <= arrData.Length; i++, iPos += 9)
            {
                byte bCode = arrData[iPos];
                int iStart = BitConverter.ToInt32(arrData, iPos + 1);
                int iSize = BitConverter.ToInt32(arrData, iPos + 5);
                if (iStart < 0 || iSize <= 0 || iStart + iSize > arrData.Length)
                    continue;

                if (bCode == CONST_B_DWG_IMAGE_PNG)
                {
                    byte[] arrPNG = new byte[iSize];
                    Array.Copy(arrData, iStart, arrPNG, 0, iSize);
                    return arrPNG;
                }
                if (bCode == CONST_B_DWG_IMAGE_BMP && iSize >= 40)
                {
                    return ToBitmapFile(arrData, iStart, iSize);
                }
            }
            return null;
        }

        /// <summary>
        /// Puts a BITMAPFILEHEADER in front of the DIB (header, palette, pixels) the DWG stores.
        /// </summary>
        private static byte[] ToBitmapFile(byte[] arrData, int iStart, int iSize)
        {
            int iHeaderSize = BitConverter.ToInt32(arrData, iStart);
            int iBitCount = BitConverter.ToInt16(arrData, iStart + 14);
            int iColorsUsed = BitConverter.ToInt32(arrData, iStart + 32);
            int iPaletteSize = 4 * (iColorsUsed > 0 ? iColorsUsed : (iBitCount <= 8 ? 1 << iBitCount : 0));

            byte[] arrFile = new byte[14 + iSize];
            arrFile[0] = (byte)'B';
            arrFile[1] = (byte)'M';
            BitConverter.GetBytes(arrFile.Length).CopyTo(arrFile, 2);
            BitConverter.GetBytes(14 + iHeaderSize + iPaletteSize).CopyTo(arrFile, 10);
            Array.Copy(arrData, iStart, arrFile, 14, iSize);
            return arrFile;
        }

        private static byte[] FindPNG(byte[] arrData)
        {
            int iStart = IndexOf(arrData, CONST_ARR_PNG_SIGNATURE, 0);
            if (iStart < 0)
                return null;

            int iEnd = IndexOf(arrData, CONST_ARR_PNG_END, iStart);
            if (iEnd < 0)
                return null;

            byte[] arrPNG = new byte[iEnd + CONST_ARR_PNG_END.Length - iStart];
            Array.Copy(arrData, iStart, arrPNG, 0, arrPNG.Length);
            return arrPNG;
        }

        private static int IndexOf(byte[] arrData, byte[] arrPattern, int iFrom)
        {
            for (int i = iFrom; i <= arrData.Length - arrPattern.Length; i++)
            {
                int j = 0;
                while (j < arrPattern.Length && arrData[i + j] == arrPattern[j])
                    j++;
                if (j == arrPattern.Length)
                    return i;
            }
            return -1;
        }

        #endregion
    }
}
