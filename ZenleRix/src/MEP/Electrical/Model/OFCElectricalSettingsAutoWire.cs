/*
 * Holds the settings for automatic wiring. The constructor reads each starting value from the
 * static auto-wire service: the ground, FN reversal, conduit-split and manual-wire flags, the
 * conduit diameter list and selected diameter, one symbology mode, and the wire type, class and
 * insulation voltage. After construction every property is a plain field accessor. IsGroundCircuit
 * and IsGroundConduit are two views of one field. The lists of selectable wire types, classes and
 * voltages are fetched again from ElectricalTypePack on each read rather than stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Controller.Interface.Services;
using ZenleRix.Interface.MEP.Electrical.AutoWire;

namespace ZenleRix.MEP.Electrical.Model
{
    public class OFCElectricalSettingsAutoWire
    {
        #region Attributes

        /// <summary>
        /// Backs both IsGroundCircuit and its inverse IsGroundConduit, so the two can never be true
        /// at the same time.
        /// </summary>
        private bool _bGroundCircuit;
        private bool _bGroundLights;
        private bool _bReverseFN;
        private bool _bSplitParallelConduits;
        private bool _bRunOnlyManualWire;

        /// <summary>
        /// SelectedDiameter is meant to hold one of this dictionary's keys; the constructor
        /// enforces that, but the setters do not.
        /// </summary>
        private Dictionary<string,string > _dicDiameters;
        private string _sSelectedDiameter;
        private bool _bSymbologyOnLine;
        private bool _bSymbologyLeader;
        private bool _bSymbologyAnnotation;

        private WireAndCableType _nWireType;
        private WireClass _nWireClass;
        private WireInsulationVoltage _nWireInsulationVoltage;
        private double _dWireExtraLength;

        #endregion

        #region Constructor

        public OFCElectricalSettingsAutoWire()
        {
            GroundLights = BRAVAFENElectricalAutoWireService.GetGroundLights();
            IsGroundCircuit = BRAVAFENElectricalAutoWireService.GetGroundCircuit();
            ReverseFN = BRAVAFENElectricalAutoWireService.GetReverseFN();
            SplitParallelConduits = BRAVAFENElectricalAutoWireService.GetSplitParallelConduits();
            IsRunOnlyManualWire = BRAVAFENElectricalAutoWireService.GetRunOnlyManualWire();

            ConduitDiameters = BRAVAFENElectricalAutoWireService.GetLstDiameters();
            string sMinDiameter = BRAVAFENElectricalAutoWireService.GetMinConduitDiameter();
            // ContainsKey throws NullReferenceException if the service returns no dictionary, and
            // ArgumentNullException if the minimum diameter is null.
            if (ConduitDiameters.ContainsKey(sMinDiameter))
            {
                SelectedDiameter = sMinDiameter;
            }
            else
            {
                // Falls back to the first key in enumeration order when the stored minimum is not
                // in the list. First throws InvalidOperationException if the list is empty.
                SelectedDiameter = ConduitDiameters.First().Key;
            }

            // Annotation wins over leader, and on-line is used only when neither is set, so
            // exactly one of the three flags is true after construction. The setters do not keep
            // that rule afterwards.
            if (BRAVAFENElectricalAutoWireService.GetSymbologyAnnotation())
            {
                IsSymbologyOnLine = false;
                IsSymbologyLeader = false;
                IsSymbologyAnnotation = true;
            }
            else if (BRAVAFENElectricalAutoWireService.GetSymbologyLeader())
            {
                IsSymbologyOnLine = false;
                IsSymbologyLeader = true;
                IsSymbologyAnnotation = false;
            }
            else
            {
                IsSymbologyOnLine = true;
                IsSymbologyLeader = false;
                IsSymbologyAnnotation = false;
            }

            // These explicit enum casts do not check that the stored number is a defined member;
            // an unknown number still gives an enum value.
            WireType = (WireAndCableType)BRAVAFENElectricalAutoWireService.GetWireType();
            WireClass = (WireClass)BRAVAFENElectricalAutoWireService.GetWireClass();
            WireInsulationVoltage = (WireInsulationVoltage)BRAVAFENElectricalAutoWireService.GetWireInsulationVoltage();
            // The extra length is fixed at 0.2 here instead of being read from the service like
            // the other settings.
            WireExtraLength = 0.2;
        }

        #endregion

        #region Properties

        public bool GroundLights
        {
            get { return _bGroundLights; }
            set { _bGroundLights = value; }
        }

        public bool IsGroundCircuit
        {
            get { return _bGroundCircuit; }
            set { _bGroundCircuit = value; }
        }

        /// <summary>
        /// For example, setting IsGroundConduit to true stores false in _bGroundCircuit, so
        /// IsGroundCircuit then reads false.
        /// </summary>
        public bool IsGroundConduit
        {
            get { return !_bGroundCircuit; }
            set { _bGroundCircuit = !value; }
        }

        public bool ReverseFN
        {
            get { return _bReverseFN; }
            set { _bReverseFN = value; }
        }

        public bool SplitParallelConduits
        {
            get { return _bSplitParallelConduits; }
            set { _bSplitParallelConduits = value; }
        }

        public Dictionary<string, string> ConduitDiameters
        {
            get { return _dicDiameters; }
            set { _dicDiameters = value; }
        }

        public string SelectedDiameter
        {
            get { return _sSelectedDiameter; }
            set { _sSelectedDiameter = value; }
        }

        public bool IsSymbologyOnLine
        {
            get { return _bSymbologyOnLine; }
            set { _bSymbologyOnLine = value; }
        }

        public bool IsSymbologyLeader
        {
            get { return _bSymbologyLeader; }
            set { _bSymbologyLeader = value; }
        }
        public bool IsSymbologyAnnotation
        {
            get { return _bSymbologyAnnotation; }
            set { _bSymbologyAnnotation = value; }
        }
        public bool IsRunOnlyManualWire
        {
            get { return _bRunOnlyManualWire; }
            set { _bRunOnlyManualWire = value; }
        }

        #endregion

        #region WireAndCableType
        /// <summary>
        /// Non-generic and recomputed on every get, so each read calls ElectricalTypePack again and
        /// returns its current list.
        /// </summary>
        public IEnumerable WireTypes
        {
            get { return ElectricalTypePack.GetCategoryTypes(CategoryEnum.WIRES_AND_CABLES); }
        }

        public WireAndCableType WireType
        {
            get { return _nWireType; }
            set { _nWireType = value; }
        }
        #endregion

        #region WireClass

        public IEnumerable WireClasses
        {
            get { return ElectricalTypePack.GetWireClasses(); }
        }

        public WireClass WireClass
        {
            get { return _nWireClass; }
            set { _nWireClass = value; }
        }

        #endregion

        #region WireInsulationVoltage

        public IEnumerable WireInsulationVoltages
        {
            get { return ElectricalTypePack.GetWireInsulationVoltages(); }
        }

        public WireInsulationVoltage WireInsulationVoltage
        {
            get { return _nWireInsulationVoltage; }
            set { _nWireInsulationVoltage = value; }
        }

        #endregion

        #region Wire Length

        public double WireExtraLength { get { return _dWireExtraLength; } set { _dWireExtraLength = value; } }

        #endregion

    }
}
