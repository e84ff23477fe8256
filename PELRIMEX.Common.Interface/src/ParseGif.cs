using System;
using System.Collections.Generic;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Reads the frame delays of a GIF data stream, for the animated image controls.
    /// </summary>
    public class ParseGif
    {
        private const byte CONST_B_EXTENSION = 0x21;
        private const byte CONST_B_IMAGE = 0x2C;
        private const byte CONST_B_TRAILER = 0x3B;
        private const byte CONST_B_GRAPHIC_CONTROL = 0xF9;

        /// <summary>
        /// One delay per frame, in hundredths of a second, in frame order: the delay of the graphic
        /// control extension before the frame, or 0 when it has none.
        /// </summary>
        /// <param name="arrData">The GIF file's bytes.</param>
        /// <param name="iOffset">Where the GIF starts in arrData.</param>
        public List<int> ParseGifDataStream(byte[] arrData, int iOffset)
        {
            List<int> lstDelays = new List<int>();

            // Header "GIF87a"/"GIF89a", then the logical screen descriptor.
            int iPos = iOffset + 6;
            byte bPacked = arrData[iPos + 4];
            iPos += 7;
            if ((bPacked & 0x80) != 0)
                iPos += 3 * (1 << ((bPacked & 0x07) + 1));

            int iDelay = 0;
            while (iPos < arrData.Length)
            {
                byte bBlock = arrData[iPos++];
                if (bBlock == CONST_B_TRAILER)
                    break;

                if (bBlock == CONST_B_EXTENSION)
                {
                    byte bLabel = arrData[iPos++];
                    if (bLabel == CONST_B_GRAPHIC_CONTROL)
                        iDelay = arrData[iPos + 2] | (arrData[iPos + 3] << 8);
                    iPos = SkipSubBlocks(arrData, iPos);
                }
                else if (bBlock == CONST_B_IMAGE)
                {
                    byte bImagePacked = arrData[iPos + 8];
                    iPos += 9;
                    if ((bImagePacked & 0x80) != 0)
                        iPos += 3 * (1 << ((bImagePacked & 0x07) + 1));
                    // LZW minimum code size, then the image data.
                    iPos = SkipSubBlocks(arrData, iPos + 1);

                    lstDelays.Add(iDelay);
                    iDelay = 0;
                }
                else
                {
                    // Not a GIF block: the rest of the data cannot be read.
                    break;
                }
            }

            return lstDelays;
        }

        private static int SkipSubBlocks(byte[] arrData, int iPos)
        {
            while (iPos < arrData.Length && arrData[iPos] != 0)
                iPos += arrData[iPos] + 1;
            return iPos + 1;
        }
    }
}
