// OffsetData entity.

using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities 
{
    /// <summary>
    /// Holds a translation as three doubles U, V and W, editable through the public setters and
    /// exposed read-only through IOffsetData.
    /// </summary>
    public class OffsetData : IEditableOffsetData
    {
        /// <summary>
        /// The parameterless constructor gives every axis this starting value, so a new instance is
        /// (0, 0, 0).
        /// </summary>
        public const Double CONST_I_DEFAULT_VALUE = 0.0;

        private Double _dU;
        private Double _dV;
        private Double _dW;

        public OffsetData()
        {
            _dU = OffsetData.CONST_I_DEFAULT_VALUE;
            _dV = OffsetData.CONST_I_DEFAULT_VALUE;
            _dW = OffsetData.CONST_I_DEFAULT_VALUE;
        }

        /// <summary>
        /// The setters accept any double, including negatives, NaN or infinity, with no check.
        /// </summary>
        public Double U
        {
            get
            {
                return _dU;
            }
            set
            {
                _dU = value;
            }
        }

        public Double V
        {
            get
            {
                return _dV;
            }
            set
            {
                _dV = value;
            }
        }

        public Double W
        {
            get
            {
                return _dW;
            }
            set
            {
                _dW = value;
            }
        }

        #region IOffsetData Members

        /// <summary>
        /// These explicit IOffsetData getters read the same fields as the public properties, so a
        /// caller holding only IOffsetData sees every later change but has no setter.
        /// </summary>
        Double IOffsetData.U
        {
            get { return _dU; }
        }

        Double IOffsetData.V
        {
            get { return _dV; }
        }

        Double IOffsetData.W
        {
            get { return _dW; }
        }

        #endregion
    }
}
