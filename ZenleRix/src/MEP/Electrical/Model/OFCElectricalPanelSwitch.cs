/*
 * Models one electrical panel switch: its name, description, protection type, a number I, a
 * nominal text NominalI and whether it is the main switch. The bool constructor stores the main
 * flag, then LoadFirstData takes the first protection value that has a display name and uses it as
 * the default. CreateListOfSwitches builds one such switch per protection value, minus any
 * excluded ones, and overwrites those defaults. The copy constructor duplicates every field, and
 * FullName joins a short protection symbol with NominalI.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenleRix.Interface.General.FriendlyEnumValues;

namespace ZenleRix.MEP.Electrical.Model
{
    public class OFCElectricalPanelSwitch
    {

        #region Attributes

        private string _sName;
        private string _sDescription;
        private BRAVAFENElectricalProtection _eProtectionType;
        private double _dI;
        private string _NominalI;
        private bool _bIsMain;

        #endregion

        /// <summary>
        /// Walks the protection values in the order Enum.GetValues returns them and stops at the
        /// first usable one. If no value gives a non-empty name, Name and Description stay null and
        /// ProtectionType keeps its default.
        /// </summary>
        private void LoadFirstData()
        {
            EnumNameConverter converter = new EnumNameConverter();

            var values = ((BRAVAFENElectricalProtection[]) Enum.GetValues(typeof (BRAVAFENElectricalProtection)))
                .AsEnumerable();

            foreach (var ofcElectricalProtection in values)
            {
                // A main switch may not start with the none protection, so that value is passed
                // over only when _bIsMain is true.
                if (_bIsMain && ofcElectricalProtection == BRAVAFENElectricalProtection.none)
                    continue;

                string typeName = converter.Convert(ofcElectricalProtection,
                    ofcElectricalProtection.GetType(),
                    null, CultureInfo.CurrentCulture) as string;

                // A value whose converter output is null, empty or not a string is not a usable
                // default, so the loop tries the next one.
                if (string.IsNullOrEmpty(typeName))
                    continue;

                Name = typeName;
                Description = typeName;
                ProtectionType = ofcElectricalProtection;
                // The break keeps the first match; later values never replace it.
                break;
            }
        }

        /// <summary>
        /// Copies the fields one by one, so later changes to either object do not reach the other.
        /// A null other throws NullReferenceException.
        /// </summary>
        public OFCElectricalPanelSwitch(OFCElectricalPanelSwitch other)
        {
            _sName = other.Name;
            _sDescription = other.Description;
            _eProtectionType = other.ProtectionType;
            _dI = other._dI;
            _NominalI = other._NominalI;
            _bIsMain = other._bIsMain;
        }

        #region Properties

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        public double I
        {
            get { return _dI; }
            set { _dI = value; }
        }

        public BRAVAFENElectricalProtection ProtectionType
        {
            get { return _eProtectionType; }
            set { _eProtectionType = value; }
        }

        public string NominalI
        {
            get { return _NominalI; }
            set { _NominalI = value; }
        }

        /// <summary>
        /// For example, thermomagnetic with NominalI "16A" gives "DT - 16A". A type with no symbol
        /// gives " - 16A", and a null NominalI gives "DT - ".
        /// </summary>
        public string FullName
        {
            get { return ProtectionTypeSymbol + " - " + NominalI; }
        }

        public string ProtectionTypeSymbol
        {
            get
            {
                // Only two protection types have a symbol; none and any other value fall to the
                // empty string.
                switch (_eProtectionType)
                {
                    case BRAVAFENElectricalProtection.residualDifferential:
                        return "DR";
                    case BRAVAFENElectricalProtection.thermomagnetic:
                        return "DT";
                    default:
                        return "";
                }
            }
        }

        public bool IsMain
        {
            get { return _bIsMain; }
            set { _bIsMain = value; }
        }
        #endregion

        public OFCElectricalPanelSwitch(bool bIsMain)
        {
            // The flag must be set before LoadFirstData, because that method reads it to decide
            // whether to skip none.
            _bIsMain = bIsMain;

            LoadFirstData();
        }

        

        /// <summary> Créée les OFCElectricalSwitch (1 pour chaque OFCElectricalProtection)</summary>
        /// <param name="isMain">Est-ce un disjoncteur principal ? </param>
        /// <param name="protections">Les protections à ne pas inclure</param>
        /// <returns>Une liste des OFCElectricalSwitch</returns>
        public static IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> CreateListOfSwitches(bool isMain, params BRAVAFENElectricalProtection[] protections)
        {
            IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> listOfSwitches = new Dictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch>();
            EnumNameConverter converter = new EnumNameConverter();

            var values = ((BRAVAFENElectricalProtection[]) Enum.GetValues(typeof (BRAVAFENElectricalProtection)))
                .AsEnumerable();

            foreach (var ofcElectricalProtection in values)
            {
                // The params array holds the values to leave out. If it is empty, every enum value
                // gets a switch; if null is passed explicitly, Contains throws
                // ArgumentNullException.
                if (protections.Contains(ofcElectricalProtection))
                    continue;

                // The constructor already runs LoadFirstData, but the three assignments below
                // replace its name, description and protection type.
                var newSwitch = new OFCElectricalPanelSwitch(isMain);

                string typeName = converter.Convert(ofcElectricalProtection,
                    ofcElectricalProtection.GetType(),
                    null, CultureInfo.CurrentCulture) as string;

                // Unlike LoadFirstData, there is no empty-name check here and none is not skipped
                // for main switches, so a switch may get a null name or a none protection unless
                // that value is excluded.
                newSwitch.Name = typeName;
                newSwitch.Description = typeName;

                newSwitch.ProtectionType = ofcElectricalProtection;

                // Keys are the protection values, so callers can look up the switch for a given
                // protection.
                listOfSwitches.Add(new KeyValuePair<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch>(ofcElectricalProtection, newSwitch));
            }
            return listOfSwitches;
        }
    }
}
