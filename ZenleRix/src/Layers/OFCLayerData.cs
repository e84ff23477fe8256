/*
 * Describes the fixed drawing-layer settings for one electrical layer, chosen from a key passed to
 * one of two constructors. Each constructor first sets the shared defaults: active, "Continuous"
 * line type, not frozen, locked or hidden, and line weight -3. It then walks an if/else chain that
 * compares the key, ignoring case under the current culture's rules, to pick a layer name from
 * OFCLayers and a color string. The first constructor covers conduit placement, diagram, base
 * electrical, wire and conduit annotation layers. The second builds conduit layer names by
 * appending a category derived from a conduit type. A key that matches nothing leaves the instance
 * inactive with no name or color, and every value is exposed through a getter only, so an instance
 * does not change after construction.
 */
namespace ZenleRix.Layers
{
    /// <summary>
    /// Callers should check IsActive before using Name or ObjColor, because an unmatched key leaves
    /// both null.
    /// </summary>
    public class OFCLayerData
    {
        #region :: Variables ::

        /// <summary>
        /// Layer name taken from an OFCLayers constant, followed in the second constructor by a
        /// conduit category; null when the key was not recognised.
        /// </summary>
        private string _sName;

        /// <summary>
        /// Set to "Continuous" by both constructors and never changed afterwards.
        /// </summary>
        private string _sLineType;

        /// <summary>
        /// Color as three comma-separated integers, for example "255,0,0"; null when the key was
        /// not recognised.
        /// </summary>
        private string _sObjColor;

        /// <summary>
        /// Set false by both constructors and has no setter, so every instance reports the layer as
        /// not frozen.
        /// </summary>
        private bool _bIsFrozen;

        /// <summary>
        /// Likewise false for every instance.
        /// </summary>
        private bool _bIsLocked;

        /// <summary>
        /// Likewise false for every instance.
        /// </summary>
        private bool _bIsHidden;

        /// <summary>
        /// Set to -3 for every instance; nothing in the class changes it.
        /// </summary>
        private int _iLineWeight;

        /// <summary>
        /// True unless the key matched none of the constructor's branches; this is the only flag
        /// that separates a usable instance from an empty one.
        /// </summary>
        private bool _bIsActive;

        #endregion

        #region << Constructor >>

        /// <summary>
        /// Maps a layer type key to its name and color. The five conduit placement keys are matched
        /// as literal strings. Every other branch compares the key to the same OFCLayers constant
        /// it then stores as the name, so passing a known layer name returns that name in the
        /// constant's own casing. sTypeLayer must not be null: Equals is called on it and would
        /// throw NullReferenceException.
        /// </summary>
        public OFCLayerData(string sTypeLayer)
        {
            // Defaults are set before the branch chain, so they still hold when no key matches.
            this._bIsActive = true;
            this._sLineType = "Continuous";
            this._bIsFrozen = false;
            this._bIsLocked = false;
            this._bIsHidden = false;
            this._iLineWeight = -3;

            // Branches are tested top to bottom and the first match wins. Example:
            // "kelectricalconduitplacewall" matches here because case is ignored, giving the wall
            // conduit layer name and color "0,0,255".
            if (sTypeLayer.Equals("kElectricalConduitPlaceWall", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL;
                this._sObjColor = "0,0,255";
            }
            else if (sTypeLayer.Equals("kElectricalConduitPlaceFloor", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals("kElectricalConduitPlaceSlab", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB;
                this._sObjColor = "0,255,0";
            }
            else if (sTypeLayer.Equals("kElectricalConduitPlaceCeiling", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING;
                this._sObjColor = "255,255,0";
            }
            else if (sTypeLayer.Equals("kElectricalConduitPlacePlumbLine", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE;
                // Among the five conduit placements, only the plumb line is colored "255,255,255";
                // the other four each get a distinct color.
                this._sObjColor = "255,255,255";
            }

            /// :: DIAGRAMA ELECTRICO ::

            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS, System.StringComparison.CurrentCultureIgnoreCase))
            {
                // From here on the input is compared with the constant it then stores, so these
                // branches only confirm the name and attach a color. Several layers share a color,
                // such as "255,0,0" for the DR, IDR and their text layers.
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS;
                this._sObjColor = "82,124,165";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1;
                this._sObjColor = "255,191,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2;
                this._sObjColor = "165,124,82";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1;
                this._sObjColor = "76,57,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2;
                this._sObjColor = "165,82,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT;
                this._sObjColor = "127,95,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT;
                this._sObjColor = "255,255,255";
            }

            /// :: ELECTRICO DE BASE ::
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_OUTLET, System.StringComparison.CurrentCultureIgnoreCase))
            {
                // Every base electrical symbol layer and its text layers in this group use
                // "255,255,255".
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_OUTLET;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_LIGHT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_LIGHT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_SWITCH, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_SWITCH;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_PANEL, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_PANEL;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT;
                this._sObjColor = "255,255,255";
            }

            /// :: ELECTRICO WIRE DE BASE ::

            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE, System.StringComparison.CurrentCultureIgnoreCase))
            {
                // Wire layers: phase, neutral and return share "255,0,0", ground uses "0,255,0",
                // and the four wire text layers use "255,255,255".
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND;
                this._sObjColor = "0,255,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN;
                this._sObjColor = "255,0,0";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT;
                this._sObjColor = "255,255,255";
            }

            /// :: ELECTRICO CONDUIT ANNOTATION DE BASE ::

            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                // In this annotation group, the diameter text stays "255,255,255", while the
                // leader, leader text, circle and annotation text each get a color of their own.
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT;
                this._sObjColor = "255,255,255";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER;
                this._sObjColor = "29,78,210";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT;
                this._sObjColor = "165,103,82";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE;
                this._sObjColor = "63,202,193";
            }
            else if (sTypeLayer.Equals(OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT, System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT;
                this._sObjColor = "29,210,96";
            }
            else
            {
                // Unrecognised key: only IsActive changes, so Name and ObjColor stay null while
                // the other defaults remain set.
                this._bIsActive = false;
            }
        }
        /// <summary>
        /// Builds a conduit layer from a placement and a conduit type. The placement picks the base
        /// name and color, as in the first constructor, and the type adds a suffix. Only the same
        /// five placement keys are accepted, and sPlaceName must not be null.
        /// </summary>
        public OFCLayerData(string sPlaceName, string sType)
        {
            this._bIsActive = true;
            this._sLineType = "Continuous";
            this._bIsFrozen = false;
            this._bIsLocked = false;
            this._bIsHidden = false;
            this._iLineWeight = -3;
            // Computed before the placement is checked, so GetConduitTypeLayerName runs even when
            // the placement is unrecognised, and its result is then discarded.
            string _sCategory = OFCLayers.GetConduitTypeLayerName(sType);

            /// :: ELECTRICO CONDUITS WIRE ::
            if (sPlaceName.Equals("kElectricalConduitPlaceWall", System.StringComparison.CurrentCultureIgnoreCase))
            {
                // Example: place "kElectricalConduitPlaceWall" yields the wall conduit layer name
                // directly followed by the category text, with no separator added here, and color
                // "0,0,255".
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL + _sCategory;
                this._sObjColor = "0,0,255";
            }
            else if (sPlaceName.Equals("kElectricalConduitPlaceFloor", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR + _sCategory;
                this._sObjColor = "255,0,0";
            }
            else if (sPlaceName.Equals("kElectricalConduitPlaceSlab", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB + _sCategory;
                this._sObjColor = "0,255,0";
            }
            else if (sPlaceName.Equals("kElectricalConduitPlaceCeiling", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING + _sCategory;
                this._sObjColor = "255,255,0";
            }
            else if (sPlaceName.Equals("kElectricalConduitPlacePlumbLine", System.StringComparison.CurrentCultureIgnoreCase))
            {
                this._sName = OFCLayers.CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE + _sCategory;
                this._sObjColor = "255,255,255";
            }
            else
            {
                // An unknown placement leaves the instance inactive with Name and ObjColor null,
                // as in the first constructor.
                this._bIsActive = false;
            }
        }
        #endregion

        #region << Properties >>

        /// <summary>
        /// Read-only; null for an inactive instance.
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        public string LineType
        {
            get { return _sLineType; }
        }

        public string ObjColor
        {
            get { return _sObjColor; }
        }

        public bool IsFrozen
        {
            get { return _bIsFrozen; }
        }

        public bool IsLocked
        {
            get { return _bIsLocked; }
        }

        public bool IsHidden
        {
            get { return _bIsHidden; }
        }

        public int LineWeight
        {
            get { return _iLineWeight; }
        }

        /// <summary>
        /// Check this first: false means the key matched no branch, and Name and ObjColor are null.
        /// </summary>
        public bool IsActive
        {
            get { return _bIsActive; }
        }

        #endregion
    }
}
