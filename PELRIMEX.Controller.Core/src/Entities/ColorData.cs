/* Contains the entity behavior and state for the ColorData entity.
 */

using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// Stores an RGB colour as three integer channels, and the property setters keep each channel
    /// within 0..255.
    /// </summary>
    public class ColorData : IEditableColorData
    {
        private Int32 _iRed;
        private Int32 _iGreen;
        private Int32 _iBlue;

        public ColorData()
        {
            _iRed = 0;
            _iGreen = 0;
            _iBlue = 0;
        }

        /// <summary>
        /// Arguments go straight into the fields without the 0..255 clamp the setters apply, so new
        /// ColorData(300, 0, 0).Red returns 300.
        /// </summary>
        public ColorData(Int32 iRed, Int32 iGreen, Int32 iBlue)
        {
            _iRed = iRed;
            _iGreen = iGreen;
            _iBlue = iBlue;
        }

        public Int32 Red
        {
            get
            {
                return _iRed;
            }
            set
            {
                // Max raises negatives to 0, then Min lowers anything above 255, so 300 becomes
                // 255, -7 becomes 0 and 128 stays 128.
                _iRed = Math.Min(Math.Max (value, 0), 255);
            }
        }

        public Int32 Green
        {
            get
            {
                return _iGreen;
            }
            set
            {
                _iGreen = Math.Min(Math.Max(value, 0), 255);
            }
        }

        public Int32 Blue
        {
            get
            {
                return _iBlue;
            }
            set
            {
                _iBlue = Math.Min(Math.Max(value, 0), 255);
            }
        }
    }
}
