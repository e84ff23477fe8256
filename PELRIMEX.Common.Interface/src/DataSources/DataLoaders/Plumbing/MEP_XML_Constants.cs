/*
 * Holds the string keys that name plumbing XML properties, grouped by prefix into item, style,
 * product and socket keys. They are const, so each value is compiled into every caller, and a
 * changed value reaches other assemblies only after they are rebuilt. Several keys in different
 * groups share one value, so two constants can refer to the same XML name.
 */
using System;

namespace PELRIMEX.Common.Interface.DataSources.DataLoaders.Plumbing
{
    public static class MEP_XML_Constants
    {
        /// <summary>
        /// Item property keys; the values "type", "diameter", "systype" and "compatibility" appear
        /// again in the product or socket groups below.
        /// </summary>
        public const String MEP_XML_PROP_IS_PLUMBLING = "isPlumbling";
        public const String MEP_XML_PROP_TYPE = "type";
        public const String MEP_XML_PROP_CATEGORY = "category";
        public const String MEP_XML_PROP_DIAMETER = "diameter";
        public const String MEP_XML_PROP_ANGLE = "angle";
        public const String MEP_XML_PROP_CODE = "code";
        public const String MEP_XML_PROP_DESCRIPTION = "description";
        public const String MEP_XML_PROP_DIAMETER_REDUCTION = "diameterReduction";
        public const String MEP_XML_PROP_SYSTYPE = "systype";
        public const String MEP_XML_PROP_COMPATIBILITY = "compatibility";

        public const String MEP_XML_STYLE_PROP_HAS_PIPE = "hasPipe";
        public const String MEP_XML_STYLE_PROP_HAS_FITTING = "hasFitting";
        public const String MEP_XML_STYLE_PROP_HAS_EQUIPMENT = "hasEquipment";
        public const String MEP_XML_STYLE_PROP_HAS_FLEXIBLE = "hasFlexible";
        /// <summary>
        /// Product keys start here, right after the style flags; MEP_XML_PRODUCT_PROP_TYPE has the
        /// same value as MEP_XML_PROP_TYPE.
        /// </summary>
        public const String MEP_XML_PRODUCT_PROP_NAME = "name";
        public const String MEP_XML_PRODUCT_PROP_TYPE = "type";
        public const String MEP_XML_PRODUCT_PROP_COMPATIBILITY = "compatibility";

        /// <summary>
        /// Style keys with a _Code suffix, one per fitting kind, headed by the nominal diameter
        /// key.
        /// </summary>
        public const String MEP_XML_STYLE_PROP_NOMINAL_DIAMETER = "nominal_Diameter";
        public const String MEP_XML_STYLE_PROP_PIPE_CODE = "pipe_Code";
        public const String MEP_XML_STYLE_PROP_CAP_CODE = "cap_Code";
        public const String MEP_XML_STYLE_PROP_BEND_CODE = "bend_Code";
        public const String MEP_XML_STYLE_PROP_BRANCH_CODE = "branch_Code";
        public const String MEP_XML_STYLE_PROP_CROSSING_CODE = "crossing_Code";
        public const String MEP_XML_STYLE_PROP_ELBOW_CODE = "elbow_Code";
        public const String MEP_XML_STYLE_PROP_ELBOW45_CODE = "elbow45_Code";
        public const String MEP_XML_STYLE_PROP_SLEEVE_CODE = "sleeve_Code";
        public const String MEP_XML_STYLE_PROP_TEE_CODE = "tee_Code";
        public const String MEP_XML_STYLE_PROP_BUSHING_CODE = "bushing_Code";
        public const String MEP_XML_STYLE_PROP_CONN_CODE = "conn_Code";
        public const String MEP_XML_STYLE_PROP_DISTRIBUTOR_CODE = "distributor_Code";
        public const String MEP_XML_STYLE_PROP_NIPPLE_CODE = "nipple_Code";
        public const String MEP_XML_STYLE_PROP_UNION_CODE = "union_Code";

        /// <summary>
        /// Its value puts valve before adapter, the reverse of the constant name, so search by
        /// value when tracing an XML attribute.
        /// </summary>
        public const String MEP_XML_STYLE_PROP_ADAPTER_VALVE_CODE = "valve_Adapter_Code";

        /// <summary>
        /// Keys with an auto_ prefix come first, then keys shaped like fitting_Auto_Pipe, with the
        /// branch pair set apart.
        /// </summary>
        public const String MEP_XML_STYLE_AUTO_PIPE = "auto_Pipe";
        public const String MEP_XML_STYLE_AUTO_ELBOW = "auto_Elbow";
        public const String MEP_XML_STYLE_AUTO_ELBOW45 = "auto_Elbow45";
        public const String MEP_XML_STYLE_AUTO_SLEEVE = "auto_Sleeve";

        public const String MEP_XML_STYLE_ELBOW_AUTO_PIPE = "elbow_Auto_Pipe";
        public const String MEP_XML_STYLE_ELBOW45_AUTO_PIPE = "elbow45_Auto_Pipe";
        public const String MEP_XML_STYLE_TEE_AUTO_PIPE = "tee_Auto_Pipe";
        public const String MEP_XML_STYLE_SLEEVE_AUTO_PIPE = "sleeve_Auto_Pipe";
        public const String MEP_XML_STYLE_CROSSING_AUTO_PIPE = "crossing_Auto_Pipe";

        public const String MEP_XML_STYLE_BRANCH_AUTO_PIPE = "branch_Auto_Pipe";
        public const String MEP_XML_STYLE_DOUBLE_BRANCH_AUTO_PIPE = "double_Branch_Auto_Pipe";

        public const String MEP_XML_STYLE_IS_THREADABLE = "isThreadable";

        /// <summary>
        /// Socket keys; MEP_XML_SOCKET_PROP_DIAMETERMASK maps to "mask", and SOCKET_EXTREMITY_TYPE
        /// and SOCKET_THICKNESS lack the PROP infix.
        /// </summary>
        public const String MEP_XML_SOCKET_PROP_PT1 = "pt1";
        public const String MEP_XML_SOCKET_PROP_PT2 = "pt2";
        public const String MEP_XML_SOCKET_PROP_DIAMETER = "diameter";
        public const String MEP_XML_SOCKET_PROP_DIAMETERMASK = "mask";
        public const String MEP_XML_SOCKET_EXTREMITY_TYPE = "extremitytype";
        public const String MEP_XML_SOCKET_PROP_FLOW = "flow";
        public const String MEP_XML_SOCKET_PROP_SYSTEM_TYPE = "systype";
        public const String MEP_XML_SOCKET_THICKNESS = "thickness";
        public const String MEP_XML_SOCKET_PROP_TYPE = "type";
    }
}
