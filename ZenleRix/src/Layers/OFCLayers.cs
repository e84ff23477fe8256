/*
 * Maps conduit place and type keys to drawing layers, and keeps each layer's id in a nested named
 * dictionary of the drawing. A place key and a type key are each turned into a name fragment, and
 * joining the two fragments gives both the layer name and the dictionary entry key.
 * GetElectricalLayerID ties this together. It checks for an entry and loads the stored id when one
 * exists. Otherwise, when asked, it creates the layer from OFCLayerData settings and records its
 * id, so later calls reuse that layer. Resource-backed layer names are also exposed as static
 * fields, and dictionary and layer work is delegated to BRAVAFENDictionaryUtils and
 * OFCAcadDrawingUtils.
 */
using System.Collections.Generic;

using ZenleRix.AutoCAD;
using ZenleRix.Dictionary;

using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.Layers
{
    /// <summary>
    /// Every member is static and the class holds no instance state, so all callers share the same
    /// constants and the same dictionary path.
    /// </summary>
    public class OFCLayers
    {
        /// <summary>
        /// Layer names for the five conduit places, read from the project resources when the class
        /// is first used; the place keys below map to a separate set of dictionary fragments, not
        /// to these strings.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE;

        /// <summary>
        /// Resource-backed layer names for the eight conduit types; GetConduitTypeLayerName returns
        /// the same resource values for the matching type keys.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ENERGY = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ENERGY;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_PHONE = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_PHONE;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_INTERCOM = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_INTERCOM;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ANTENNA = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ANTENNA;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_LOGIC = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_LOGIC;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_TV = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_TV;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_AUDIO = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_AUDIO;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_CABLETV = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_CABLETV;

        /// <summary>
        /// Resource-backed layer names for diagram elements and their text labels.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1 = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2 = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1 = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2 = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT;

        /// <summary>
        /// Resource-backed layer names for outlets, lights, switches and panels.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_OUTLET = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_OUTLET;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_LIGHT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_LIGHT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_SWITCH = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_SWITCH;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_PANEL = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_PANEL;

        /// <summary>
        /// Resource-backed layer names for general, circuit, command and power text.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT;

        /// <summary>
        /// Resource-backed layer names for wires by role, their labels, and conduit leaders and
        /// annotations.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE;
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT;

        /// <summary>
        /// Path segments of the nested named dictionary; an entry for a place and type sits under
        /// PelreNor, then Layers, then Electrical.
        /// </summary>
        private const string DIC_PELRENOR = "PelreNor";
        private const string DIC_LAYERS = "Layers";
        private const string DIC_ELECTRICAL = "Electrical";
        private const string DIC_CONDUIT = "Conduit";

        #region MEPElectrical
        /// <summary>
        /// Type keys accepted by GetConduitTypeDicName and GetConduitTypeLayerName; matching is
        /// exact and case-sensitive, so any other spelling maps to an empty name.
        /// </summary>
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_ENERGY = "kElectricalConduitTypeEnergy";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_PHONE = "kElectricalConduitTypePhone";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_INTERCOM = "kElectricalConduitTypeIntercom";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_ANTENNA = "kElectricalConduitTypeAntenna";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_LOGIC = "kElectricalConduitTypeLogic";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_TV = "kElectricalConduitTypeTV";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_AUDIO = "kElectricalConduitTypeAudio";
        public const string CONST_S_ELECTRICAL_CONDUIT_TYPE_CABLETV = "kElectricalConduitTypeCableTV";

        /// <summary>
        /// Suffixes placed after a place prefix, each starting with an underscore:
        /// OFC_ELEC_CONDUIT_WALL plus _TYPE_ENERGY gives OFC_ELEC_CONDUIT_WALL_TYPE_ENERGY.
        /// </summary>
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_ENERGY = "_TYPE_ENERGY";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_PHONE = "_TYPE_PHONE";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_INTERCOM = "_TYPE_INTERCOM";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_ANTENNA = "_TYPE_ANTENNA";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_LOGIC = "_TYPE_LOGIC";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_TV = "_TYPE_TV";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_AUDIO = "_TYPE_AUDIO";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_CABLETV = "_TYPE_CABLETV";

        /// <summary>
        /// Place keys accepted by GetConduitPlaceDicName, matched exactly and case-sensitively.
        /// </summary>
        public const string CONST_S_ELECTRICAL_CONDUIT_PLACE_WALL = "kElectricalConduitPlaceWall";
        public const string CONST_S_ELECTRICAL_CONDUIT_PLACE_FLOOR = "kElectricalConduitPlaceFloor";
        public const string CONST_S_ELECTRICAL_CONDUIT_PLACE_SLAB = "kElectricalConduitPlaceSlab";
        public const string CONST_S_ELECTRICAL_CONDUIT_PLACE_CEILING = "kElectricalConduitPlaceCeiling";
        public const string CONST_S_ELECTRICAL_CONDUIT_PLACE_PLUMB_LINE = "kElectricalConduitPlacePlumbLine";

        /// <summary>
        /// Prefixes returned by GetConduitPlaceDicName; the prefix always comes first in the joined
        /// name, which serves as both layer name and dictionary key.
        /// </summary>
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_WALL = "OFC_ELEC_CONDUIT_WALL";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_FLOOR = "OFC_ELEC_CONDUIT_FLOOR";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_SLAB = "OFC_ELEC_CONDUIT_SLAB";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_CEILING = "OFC_ELEC_CONDUIT_CEILING";
        public const string CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_PLUMB_LINE = "OFC_ELEC_CONDUIT_PLUMB_LINE";
        #endregion

        #region MEPElectrical
        /// <summary>
        /// True only when both names map to known dictionary names and the entry
        /// PelreNor/Layers/Electrical/&lt;place+type&gt; exists. Unknown or empty inputs give false,
        /// so GetElectricalLayerID treats them as having no entry.
        /// </summary>
        public static bool HasDictionaryInMEPElectrical(string sPlace, string sType)
        {
            string sNameDicPlace = string.Empty;
            string sNameDicType = string.Empty;

            // Unknown keys come back as empty fragments, and the check below is what rejects them.
            GetNameLayerDictionary(sPlace, sType, out sNameDicPlace, out sNameDicType);

            if (sNameDicPlace != string.Empty && sNameDicType != string.Empty)
            {
                // The list is the full path down to the entry itself, so only the single
                // place-and-type entry is checked, not the Electrical dictionary as a whole.
                return BRAVAFENDictionaryUtils.hasDictionaryByName(new List<string>() { DIC_PELRENOR,
                                                                                   DIC_LAYERS,
                                                                                   DIC_ELECTRICAL,
                                                                                   sNameDicPlace + sNameDicType});
            }
            return false;
        }

        /// <summary>
        /// Stores the layer id under PelreNor/Layers/Electrical, keyed by the place name followed by
        /// the type name. Returns false without writing anything when either name is unknown.
        /// Otherwise it returns the result of OFCDictionaryUtils.WriteDictionary.
        /// </summary>
        public static bool WriteDictionaryInMEPElectrical(string sPlace, string sType, ObjectId objIDLayer)
        {
            string sNameDicPlace = string.Empty;
            string sNameDicType = string.Empty;

            GetNameLayerDictionary(sPlace, sType, out sNameDicPlace, out sNameDicType);

            if (sNameDicPlace != string.Empty && sNameDicType != string.Empty)
            {
                // The path stops at Electrical and the entry key goes in dicInfo, whereas the load
                // path appends the key as a fourth list element.
                List<string> hierarchy = new List<string>();
                hierarchy.Add(DIC_PELRENOR);
                hierarchy.Add(DIC_LAYERS);
                hierarchy.Add(DIC_ELECTRICAL);

                Dictionary<string, TypedValue[]> dicInfo = new Dictionary<string, TypedValue[]>();

                // One entry whose value is a single TypedValue holding the layer id.
                dicInfo.Add(sNameDicPlace + sNameDicType, getTableIdTypeValues(objIDLayer));

                return BRAVAFENDictionaryUtils.WriteDictionary(hierarchy, dicInfo);
            }

            return false;
        }

        /// <summary>
        /// Reads the same PelreNor/Layers/Electrical/&lt;place+type&gt; path that
        /// HasDictionaryInMEPElectrical checks, with the entry key as the last path element.
        /// </summary>
        public static ObjectId LoadDictionaryInMEPElectrical(string sPlace, string sType)
        {
            string sNameDicPlace = string.Empty;
            string sNameDicType = string.Empty;

            GetNameLayerDictionary(sPlace, sType, out sNameDicPlace, out sNameDicType);

            if (sNameDicPlace != string.Empty && sNameDicType != string.Empty)
            {
                List<string> hierarchy = new List<string>();
                hierarchy.Add(DIC_PELRENOR);
                hierarchy.Add(DIC_LAYERS);
                hierarchy.Add(DIC_ELECTRICAL);
                hierarchy.Add(sNameDicPlace + sNameDicType);

                Dictionary<string, TypedValue[]> myDic = new Dictionary<string, TypedValue[]>();

                if (BRAVAFENDictionaryUtils.LoadDictionaryByName(hierarchy, ref myDic))
                {
                    // The loop returns on its first pass, so only the first value is read, extra
                    // values are ignored, and an empty result falls through to ObjectId.Null.
                    foreach (TypedValue[] tv in myDic.Values)
                    {
                        // Expects the first TypedValue to hold an ObjectId, as
                        // getTableIdTypeValues writes it in WriteDictionaryInMEPElectrical.
                        return (ObjectId)tv[0].Value;//Encontrado

                    }
                }
            }

            // Reached for unknown keys, a failed load, or an entry that loads with no values.
            return ObjectId.Null;//Nao encontrado
        }

        /// <summary>
        /// Builds settings for one layer-type key and returns them only when OFCLayerData reports
        /// them active; an inactive configuration gives null.
        /// </summary>
        public static OFCLayerData GetLayer(string sTypeLayer)
        {
            // Configuracao de padroes de layer
            OFCLayerData obj = new OFCLayerData(sTypeLayer);

            if (obj.IsActive)
                return obj;

            return null;
        }

        /// <summary>
        /// Two-part form of the lookup; GetElectricalLayerID passes dictionary fragments such as
        /// OFC_ELEC_CONDUIT_WALL and _TYPE_ENERGY here, not the original place and type keys.
        /// </summary>
        public static OFCLayerData GetLayer(string sPlaceName, string sTypeName)
        {
            // Configuracao de padroes de layer
            OFCLayerData obj = new OFCLayerData(sPlaceName, sTypeName);

            if (obj.IsActive)
                return obj;

            return null;
        }

        /// <summary>
        /// Creates a layer named by sType itself, taking color, linetype, frozen, locked and hidden
        /// state and lineweight from OFCLayerData.
        /// </summary>
        public static ObjectId CreateLayer(string sType)
        {
            // Configuracao de padroes de layer
            OFCLayerData obj = GetLayer(sType);
            // Inactive or missing settings mean no layer is created and the caller gets
            // ObjectId.Null.
            if (obj == null)
                return ObjectId.Null;

           // The color string goes through strToAcCmColor, and the stored lineweight is cast
           // straight to the LineWeight enum without a range check.
           ObjectId objIDLayer =  OFCAcadDrawingUtils.CreateLayer(sType,
                                              OFCAcadDrawingUtils.strToAcCmColor(obj.ObjColor),
                                              obj.LineType, obj.IsFrozen, obj.IsLocked, obj.IsHidden, (LineWeight)obj.LineWeight);

            return objIDLayer;
        }

        /// <summary>
        /// Joins the two fragments into the layer name, which matches the key
        /// WriteDictionaryInMEPElectrical builds for the same place and type.
        /// </summary>
        public static ObjectId CreateLayer(string sPlaceName, string sTypeName)
        {
            // Configuracao de padroes de layer
            OFCLayerData obj = GetLayer(sPlaceName, sTypeName);
            if (obj == null)
                return ObjectId.Null;

            ObjectId objIDLayer = OFCAcadDrawingUtils.CreateLayer(sPlaceName + sTypeName,
                                               OFCAcadDrawingUtils.strToAcCmColor(obj.ObjColor),
                                               obj.LineType, obj.IsFrozen, obj.IsLocked, obj.IsHidden, (LineWeight)obj.LineWeight);

            return objIDLayer;
        }

        /// <summary>
        /// Returns the layer id stored for a place and type, creating and recording the layer on
        /// first use when bCreateLayer is true; with bCreateLayer false and no entry, or with
        /// unknown keys, the result is ObjectId.Null.
        /// </summary>
        public static ObjectId GetElectricalLayerID(string sPlace, string sType, bool bCreateLayer)
        {
            ObjectId objLayer = ObjectId.Null;

            // Example: kElectricalConduitPlaceWall with kElectricalConduitTypeEnergy looks up
            // Electrical/OFC_ELEC_CONDUIT_WALL_TYPE_ENERGY. On a miss, a layer with that same name
            // is created and its id is written under that key.
            if (!HasDictionaryInMEPElectrical(sPlace, sType))
            {
                if (bCreateLayer)
                {
                    string sNameDicPlace = string.Empty;
                    string sNameDicType = string.Empty;

                    // The fragments are computed again because CreateLayer takes the dictionary
                    // fragments rather than the place and type keys.
                    GetNameLayerDictionary(sPlace, sType, out sNameDicPlace, out sNameDicType);

                    if (sNameDicPlace != string.Empty && sNameDicType != string.Empty)
                    {
                        objLayer = CreateLayer(sNameDicPlace, sNameDicType);
                        // Only a valid id is recorded, so a null result from inactive settings
                        // leaves no entry, and the next call with bCreateLayer true tries creation
                        // again.
                        if (objLayer.IsValid)
                        {
                            // The write's boolean result is not checked; the new id is returned
                            // whether or not it was recorded.
                            WriteDictionaryInMEPElectrical(sPlace, sType, objLayer);
                        }
                    }
                }
            }
            else
            {
                // The stored id is returned as loaded, without checking here that it still refers
                // to a layer in the drawing.
                objLayer = LoadDictionaryInMEPElectrical(sPlace, sType);
            }

            return objLayer;
        }

        /// <summary>
        /// Translates both keys in one call; a fragment is empty when its key is not recognized,
        /// and every caller treats either empty fragment as no entry.
        /// </summary>
        private static void GetNameLayerDictionary(string sPlace, string sType, out string sPlaceName, out string sTypeName)
        {
            sPlaceName = GetConduitPlaceDicName(sPlace);
            sTypeName = GetConduitTypeDicName(sType);
        }

        /// <summary>
        /// Maps a place key to its dictionary prefix, for example kElectricalConduitPlaceSlab to
        /// OFC_ELEC_CONDUIT_SLAB.
        /// </summary>
        public static string GetConduitPlaceDicName(string sPlace)
        {
            string sPlaceName;
            // A null sPlace matches no case and goes to default, so the result is an empty string
            // rather than an exception.
            switch (sPlace)
            {
                case CONST_S_ELECTRICAL_CONDUIT_PLACE_WALL:
                    sPlaceName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_WALL;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_PLACE_FLOOR:
                    sPlaceName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_FLOOR;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_PLACE_SLAB:
                    sPlaceName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_SLAB;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_PLACE_CEILING:
                    sPlaceName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_CEILING;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_PLACE_PLUMB_LINE:
                    sPlaceName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_PLUMB_LINE;
                    break;
                default:
                    sPlaceName = string.Empty;
                    break;
            }
            return sPlaceName;
        }

        /// <summary>
        /// Maps a type key to its dictionary suffix, for example kElectricalConduitTypePhone to
        /// _TYPE_PHONE; unknown or null keys give an empty string.
        /// </summary>
        public static string GetConduitTypeDicName(string sType)
        {
            string sTypeName;
            switch (sType)
            {
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_ENERGY:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_ENERGY;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_PHONE:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_PHONE;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_INTERCOM:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_INTERCOM;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_ANTENNA:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_ANTENNA;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_LOGIC:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_LOGIC;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_TV:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_TV;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_AUDIO:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_AUDIO;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_CABLETV:
                    sTypeName = CONST_S_NAME_DIC_ELECTRICAL_CONDUIT_CABLETV;
                    break;
                default:
                    sTypeName = string.Empty;
                    break;
            }
            return sTypeName;
        }

        /// <summary>
        /// Maps a type key to its resource-backed layer name instead of a dictionary suffix, so
        /// these names differ from the joined names GetElectricalLayerID creates layers with.
        /// </summary>
        public static string GetConduitTypeLayerName(string sType)
        {
            string sTypeName;
            switch (sType)
            {
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_ENERGY:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ENERGY;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_PHONE:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_PHONE;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_INTERCOM:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_INTERCOM;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_ANTENNA:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ANTENNA;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_LOGIC:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_LOGIC;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_TV:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_TV;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_AUDIO:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_AUDIO;
                    break;
                case CONST_S_ELECTRICAL_CONDUIT_TYPE_CABLETV:
                    sTypeName = Properties.Resources.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_CABLETV;
                    break;
                default:
                    sTypeName = string.Empty;
                    break;
            }
            return sTypeName;
        }

        /// <summary>
        /// Wraps a layer id as the single value stored in a dictionary entry, which
        /// LoadDictionaryInMEPElectrical later reads back as the first TypedValue.
        /// </summary>
        private static TypedValue[] getTableIdTypeValues(ObjectId tableId)
        {
            // SoftPointerId stores the id as a soft, non-owning reference to the layer.
            return new TypedValue[] { new TypedValue((int)DxfCode.SoftPointerId, tableId) };
        }
        #endregion
    }
}
