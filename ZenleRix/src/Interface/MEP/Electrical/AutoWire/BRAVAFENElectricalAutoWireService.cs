/*
 * Reads and writes the auto-wire dialog settings as named values under one current-user registry
 * key, the Electrical subkey of the shared root. The getters and setters come in pairs, one pair
 * per setting, and each pair uses its own value-name constant. There is no in-memory state: every
 * call opens the key again, and the key is created on demand, so the calls need no particular
 * order. The dialog's OK handler calls every setter, and Clear calls only SetRunOnlyManualWire.
 * Getters read back strings for flags and the diameter, and 32-bit integers for the enum-backed
 * settings.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ZenleRix.MEP.Electrical;

namespace ZenleRix.Interface.MEP.Electrical.AutoWire
{
    /// <summary>
    /// Per-user settings stored under HKEY_CURRENT_USER in root\Electrical.
    /// </summary>
    public class BRAVAFENElectricalAutoWireService
    {
        //Constants
        public const string CONST_S_REGISTRY_ROOT = "SOFTWARE\\PelreNor\\Shared";
        /// <summary>
        /// Getters reach this subkey with one joined path, and setters open the root and then this
        /// subkey; both lead to the same key.
        /// </summary>
        public const string CONST_S_REGISTRY_SHARED_ELECTRICAL = "Electrical";
        /// <summary>
        /// Registry value names; renaming one makes getters miss values saved under the old name
        /// and return their defaults.
        /// </summary>
        public const string CONST_S_GROUND_LIGHTS = "GROUND_LIGHTS";
        public const string CONST_S_REVERSE_FN = "REVERSE_FN";
        public const string CONST_S_GROUND_CIRCUIT = "GROUND_CIRCUIT";
        public const string CONST_S_RUN_ONLY_MANUAL_WIRE = "RUN_ONLY_MANUAL_WIRE";
        public const string CONST_S_SPLIT_PARALLEL_CONDUITS = "SPLIT_PARALLEL_CONDUITS";
        public const string CONST_S_MIN_CONDUIT_DIAMETER = "MIN_CONDUIT_DIAMETER";
        public const string CONST_S_WIRE_TYPE = "WIRE_TYPE";
        public const string CONST_S_WIRE_CLASS = "WIRE_CLASS";
        public const string CONST_S_WIRE_INSULATION_VOLTAGE = "WIRE_INSULATION_VOLTAGE";
        public const string CONST_S_SYMBOLOGY_LEADER = "SYMBOLOGY_LEADER";
        public const string CONST_S_SYMBOLOGY_ANNOTATION = "SYMBOLOGY_ANNOTATION";

        /// <summary>
        /// Passes the dictionary from OFCElectricalService through unchanged; no registry access
        /// happens here.
        /// </summary>
        public static Dictionary<string, string> GetLstDiameters()
        {
            return OFCElectricalService.GetDiametersOfConduit();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, so even a read makes the key exist; a missing
        /// value gives the default shown in each getter.
        /// </summary>
        public static bool GetGroundLights()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // SetValue stores a bool as the string "True" or "False", which Convert.ToBoolean
            // parses back.
            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_GROUND_LIGHTS, false));
        }

        /// <summary>
        /// Opening the key level by level creates the root and Electrical keys if they are missing,
        /// so the write does not fail on a first run; each call overwrites the previous value.
        /// </summary>
        public static void SetGroundLights(bool bGroundLights)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_GROUND_LIGHTS, bGroundLights);
        }

        public static bool GetGroundCircuit()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // Unlike the other flags, grounded circuit defaults to true when never saved.
            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_GROUND_CIRCUIT, true));
        }

        public static void SetGroundCircuit(bool bGroundCircuit)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_GROUND_CIRCUIT, bGroundCircuit);
        }

        /// <summary>
        /// A stored string other than "True" or "False" (case ignored) makes Convert.ToBoolean
        /// throw FormatException instead of falling back to the default.
        /// </summary>
        public static bool GetReverseFN()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_REVERSE_FN, false));
        }

        public static void SetReverseFN(bool bReverseFN)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_REVERSE_FN, bReverseFN);
        }

        /// <summary>
        /// This is the only setting that both the OK and the Clear buttons of the dialog save.
        /// </summary>
        public static bool GetRunOnlyManualWire()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_RUN_ONLY_MANUAL_WIRE, false));
        }

        public static void SetRunOnlyManualWire(bool bRunOnlyManualWire)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_RUN_ONLY_MANUAL_WIRE, bRunOnlyManualWire);
        }

        /// <summary>
        /// Defaults to false when unset, like the other flags except grounded circuit.
        /// </summary>
        public static bool GetSplitParallelConduits()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_SPLIT_PARALLEL_CONDUITS, false));
        }

        public static void SetSplitParallelConduits(bool bSplitParallelConduits)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_SPLIT_PARALLEL_CONDUITS, bSplitParallelConduits);
        }

        /// <summary>
        /// Returns the text exactly as stored, so it may use either "," or "." as the decimal mark;
        /// the dialog normalises this only when parsing.
        /// </summary>
        public static string GetMinConduitDiameter()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // Returns an empty string when never saved; GetMinDiameterForConduits cannot parse
            // that.
            return sKeyValue.GetValue(CONST_S_MIN_CONDUIT_DIAMETER, string.Empty).ToString();
        }

        /// <summary>
        /// RegistryKey.SetValue throws ArgumentNullException for a null value, so a null diameter
        /// from the dialog fails here.
        /// </summary>
        public static void SetMinConduitDiameter(string sConduitDiameter)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_MIN_CONDUIT_DIAMETER, sConduitDiameter);
        }

        /// <summary>
        /// Leader and annotation are stored as independent flags, and both may be true at once; the
        /// dialog's GetSymbologyType then picks annotation.
        /// </summary>
        public static bool GetSymbologyLeader()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_SYMBOLOGY_LEADER, false));
        }

        public static void SetSymbologyLeader(bool bSymbologyLeader)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_SYMBOLOGY_LEADER, bSymbologyLeader);
        }

        /// <summary>
        /// Defaults to false, so when neither symbology flag has been saved the dialog resolves to
        /// the on-line style.
        /// </summary>
        public static bool GetSymbologyAnnotation()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            return Convert.ToBoolean(sKeyValue.GetValue(CONST_S_SYMBOLOGY_ANNOTATION, false));
        }

        public static void SetSymbologyAnnotation(bool bSymbologyAnnotation)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_SYMBOLOGY_ANNOTATION, bSymbologyAnnotation);
        }

        /// <summary>
        /// An unset value returns the default 201: Convert.ToInt16(201) gives 201, which widens
        /// back to int.
        /// </summary>
        public static int GetWireType()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // Values are written as 32-bit ints but read back through ToInt16, so a stored value
            // outside -32768 to 32767 throws OverflowException.
            return Convert.ToInt16(sKeyValue.GetValue(CONST_S_WIRE_TYPE, 201));
        }

        /// <summary>
        /// An int passed to SetValue is stored as a 32-bit DWORD, which GetValue returns as a boxed
        /// int for the Int16 conversion.
        /// </summary>
        public static void SetWireType(int iType)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_WIRE_TYPE, iType);
        }

        /// <summary>
        /// A DWORD that some other writer left above 32767 cannot be read back here and throws
        /// instead.
        /// </summary>
        public static int GetWireClass()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // Default 1200 is used when the value has never been saved.
            return Convert.ToInt16(sKeyValue.GetValue(CONST_S_WIRE_CLASS, 1200));
        }

        public static void SetWireClass(int iClass)
        {
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_WIRE_CLASS, iClass);
        }

        /// <summary>
        /// Shares the same Int16 conversion and overflow behaviour as the wire type and wire class
        /// getters.
        /// </summary>
        public static int GetWireInsulationVoltage()
        {
            var root = Registry.CurrentUser;
            var sKeyValue = root.CreateSubKey(CONST_S_REGISTRY_ROOT + "\\" + CONST_S_REGISTRY_SHARED_ELECTRICAL);

            // Default 1301 is used when the value has never been saved.
            return Convert.ToInt16(sKeyValue.GetValue(CONST_S_WIRE_INSULATION_VOLTAGE, 1301));
        }

        /// <summary>
        /// Writes the same key that GetWireInsulationVoltage reads.
        /// </summary>
        public static void SetWireIsolationVoltage(int iType)
        {
            // Uses the same two-step open-or-create path as the other setters.
            var root = Registry.CurrentUser;
            var subKeySoftware = root.CreateSubKey(CONST_S_REGISTRY_ROOT);
            var subKeyShared = subKeySoftware.CreateSubKey(CONST_S_REGISTRY_SHARED_ELECTRICAL);
            subKeyShared.SetValue(CONST_S_WIRE_INSULATION_VOLTAGE, iType);
        }
    }
}
