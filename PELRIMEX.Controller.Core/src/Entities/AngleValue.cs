/*
 * Holds a numeric angle together with the unit it is measured in, as a mutable value behind
 * IEditableAngleValue.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// Entity that denotes the angle value and the scale used to interpret the value. (Degrees/Radians)
    /// </summary>
    public class AngleValue : IEditableAngleValue
    {
        private Double _dValue;
        private AngleUnitType _enUnitType;

        /// <summary>
        /// Leaves _dValue at 0 and the unit at default(AngleUnitType), which is not necessarily
        /// Degrees as the one-argument constructor picks.
        /// </summary>
        public AngleValue()
        {
        }

        /// <summary>
        /// The unit defaults to Degrees here, so new AngleValue(90) means 90 degrees.
        /// </summary>
        public AngleValue(Double dValue)
        {
            _enUnitType = AngleUnitType.Degrees;
            _dValue = dValue;
        }

        public AngleValue(Double dValue, AngleUnitType enUnitType)
        {
            _enUnitType = enUnitType;
            _dValue = dValue;
        }

        /// <summary>
        /// Value and Unit are independent: setting one never converts the other, so switching Unit
        /// from Degrees to Radians leaves 90 as 90.
        /// </summary>
        public Double Value
        {
            get
            {
                return _dValue;
            }
            set
            {
                _dValue = value;
            }
        }

        public AngleUnitType Unit
        {
            get
            {
                return _enUnitType;
            }
            set
            {
                _enUnitType = value;
            }
        }
    }
}
