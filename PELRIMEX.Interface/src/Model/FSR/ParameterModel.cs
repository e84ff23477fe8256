using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// A parameter of the FSR check: its value, the rule the project value must follow, its unit,
    /// and how the project value is taken from the drawing (the ids of the linked drawing objects).
    /// </summary>
    public class ParameterModel
    {
        #region Delegates
        /// <summary>
        /// Measures the parameter's linked objects in the drawing (letting the user pick them first
        /// when bSelectObjects), in the parameter's unit.
        /// </summary>
        public delegate void GetValueByLinkedObjects(ParameterModel objParameter, bool bSelectObjects, out double dValue);

        /// <summary>
        /// Hooks the CAD side sets: the area of linked polylines, the measurement of linked dimensions,
        /// the area of the polylines chosen through the BIM filter.
        /// </summary>
        public static GetValueByLinkedObjects OnGetAreaByLinkedObjects;
        public static GetValueByLinkedObjects OnGetDimensionByLinkedObjects;
        public static GetValueByLinkedObjects OnGetBimFilterByLinkedObjects;
        #endregion

        #region Constants
        private const double CONST_D_METERS_PER_FOOT = 0.3048;
        #endregion

        #region Members
        private string _sName = string.Empty;
        private string _sValue = string.Empty;
        private string _sProjectValue = string.Empty;
        private FSRUnits _enumUnit = FSRUnits.METER;
        private FSRSelection _enumSelectionType = FSRSelection.MANUAL;
        private FSRRule _enumRule = FSRRule.EQUAL;
        private List<object> _lstUniqueIdLinked = new List<object>();
        #endregion

        #region Properties
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Value
        {
            get { return _sValue; }
            set { _sValue = value; }
        }

        public string ProjectValue
        {
            get { return _sProjectValue; }
            set { _sProjectValue = value; }
        }

        public FSRUnits Unit
        {
            get { return _enumUnit; }
            set { _enumUnit = value; }
        }

        public FSRSelection SelectionType
        {
            get { return _enumSelectionType; }
            set { _enumSelectionType = value; }
        }

        public FSRRule Rule
        {
            get { return _enumRule; }
            set { _enumRule = value; }
        }

        /// <summary>
        /// Ids of the drawing objects the project value is measured from.
        /// </summary>
        public List<object> LstUniqueIdLinked
        {
            get { return _lstUniqueIdLinked; }
        }

        public string ValueWithUnit
        {
            get { return _sValue + " " + UnitSymbol; }
        }

        public string ProjectValueWithUnit
        {
            get { return _sProjectValue + " " + UnitSymbol; }
        }

        /// <summary>
        /// The rule as the table shows it: =, &gt;= (minimum) or &lt;= (maximum).
        /// </summary>
        public string RuleFriendly
        {
            get
            {
                switch (_enumRule)
                {
                    case FSRRule.MINIMUM:
                        return ">=";
                    case FSRRule.MAXIMUM:
                        return "<=";
                    default:
                        return "=";
                }
            }
        }

        private string UnitSymbol
        {
            get
            {
                switch (_enumUnit)
                {
                    case FSRUnits.SQUARE_METER:
                        return "m²";
                    case FSRUnits.FOOT:
                        return "ft";
                    case FSRUnits.SQUARE_FOOT:
                        return "ft²";
                    default:
                        return "m";
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A measure of the drawing (metres, or square metres for the area units) in the parameter's
        /// unit.
        /// </summary>
        public double TransformUnit(double dValue)
        {
            switch (_enumUnit)
            {
                case FSRUnits.FOOT:
                    return dValue / CONST_D_METERS_PER_FOOT;
                case FSRUnits.SQUARE_FOOT:
                    return dValue / (CONST_D_METERS_PER_FOOT * CONST_D_METERS_PER_FOOT);
                default:
                    return dValue;
            }
        }

        /// <summary>
        /// Measures the linked objects again into the project value; a parameter with no linked
        /// objects, or typed in, keeps its value.
        /// </summary>
        public void UpdateValuesIfIsLinked()
        {
            if (_lstUniqueIdLinked.Count == 0)
            {
                return;
            }

            GetValueByLinkedObjects evtMeasure = null;
            switch (_enumSelectionType)
            {
                case FSRSelection.AREA:
                    evtMeasure = OnGetAreaByLinkedObjects;
                    break;
                case FSRSelection.DIMENSION:
                    evtMeasure = OnGetDimensionByLinkedObjects;
                    break;
                case FSRSelection.BIM_FILTER:
                    evtMeasure = OnGetBimFilterByLinkedObjects;
                    break;
            }
            if (evtMeasure == null)
            {
                return;
            }

            double dValue;
            evtMeasure(this, false, out dValue);
            _sProjectValue = dValue.ToString(CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
