// ScaleData entity.

using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities 
{
    /// <summary>
    /// Holds per-axis scale factors U, V and W as doubles, editable through the setters and
    /// read-only through IScaleData.
    /// </summary>
    public class ScaleData : IEditableScaleData
    {
        /// <summary>
        /// 1.0 is the neutral multiplier, so a new instance scales each axis by one.
        /// </summary>
        public const Double CONST_I_DEFAULT_UNIT_VALUE = 1.0;

        private Double _dU;
        private Double _dV;
        private Double _dW;

        /// <summary>
        /// Creates a new instance of a scale data object.  The values will be initialized to 1.0 for all three values.
        /// </summary>
        public ScaleData()
        {
            _dU = ScaleData.CONST_I_DEFAULT_UNIT_VALUE;
            _dV = ScaleData.CONST_I_DEFAULT_UNIT_VALUE;
            _dW = ScaleData.CONST_I_DEFAULT_UNIT_VALUE;
        }

        public Double U
        {
            get
            {
                return _dU;
            }
            set
            {
                // No check on the value: 0, negatives or NaN are stored as given.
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

        #region IScaleData Members

        /// <summary>
        /// These explicit IScaleData getters read the same fields as U, V and W, so a caller
        /// holding only the interface sees every later change but cannot set values.
        /// </summary>
        Double IScaleData.U
        {
            get { return _dU; }
        }

        Double IScaleData.V
        {
            get { return _dV; }
        }

        Double IScaleData.W
        {
            get { return _dW; }
        }

        #endregion
    }
}
