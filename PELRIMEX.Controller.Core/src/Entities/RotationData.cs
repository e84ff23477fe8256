// RotationData entity.

using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities 
{
    /// <summary>
    /// Holds a rotation as three angle objects for U, V and W, editable through the public setters
    /// and read-only as IAngleValue through IRotationData.
    /// </summary>
    public class RotationData : IEditableRotationData
    {
        public const Double CONST_I_DEFAULT_VALUE = 0.0;

        private IEditableAngleValue _objUAngle;
        private IEditableAngleValue _objVAngle;
        private IEditableAngleValue _objWAngle;

        public RotationData()
        {
            // AngleValue(0) selects Degrees, so the default rotation is 0 degrees on each axis.
            _objUAngle = new AngleValue(0);
            _objVAngle = new AngleValue(0);
            _objWAngle = new AngleValue(0);
        }

        /// <summary>
        /// Copies the value and unit of each argument into a new AngleValue, so later edits to the
        /// passed objects do not affect this rotation; a null argument throws
        /// NullReferenceException when .Value is read.
        /// </summary>
        public RotationData(AngleValue objUAngle, AngleValue objVAngle, AngleValue objWAngle)
        {
            _objUAngle = new AngleValue(objUAngle.Value, objUAngle.Unit);
            _objVAngle = new AngleValue(objVAngle.Value, objVAngle.Unit);
            _objWAngle = new AngleValue(objWAngle.Value, objWAngle.Unit);
        }

        public IEditableAngleValue UAngle
        {
            get
            {
                return _objUAngle;
            }
            set
            {
                // Unlike the three-argument constructor, the setters store the given reference
                // without copying it, so caller and rotation share the angle and edits through
                // either show up in both.
                _objUAngle = value;
            }
        }

        public IEditableAngleValue VAngle
        {
            get
            {
                return _objVAngle;
            }
            set
            {
                _objVAngle = value;
            }
        }

        public IEditableAngleValue WAngle
        {
            get
            {
                return _objWAngle;
            }
            set
            {
                _objWAngle = value;
            }
        }


        #region IRotationData Members

        IAngleValue IRotationData.UAngle
        {
            // Returns the stored instance, not a copy, so changes made through UAngle are visible
            // through this view.
            get { return _objUAngle; }
        }

        IAngleValue IRotationData.VAngle
        {
            get { return _objVAngle; }
        }

        IAngleValue IRotationData.WAngle
        {
            get { return _objWAngle; }
        }

        #endregion
    }
}
