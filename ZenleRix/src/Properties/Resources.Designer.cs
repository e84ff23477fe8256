namespace ZenleRix.Properties {
    
    
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por esta classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenleRix.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam esta classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string btnBack {
            get {
                return ResourceManager.GetString("btnBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string btnUpdateOK {
            get {
                return ResourceManager.GetString("btnUpdateOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string colName {
            get {
                return ResourceManager.GetString("colName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)C-{CIRCUIT}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CIRCUIT_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)D{COMMAND}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_COMMAND_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-CEILING.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_CEILING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-FLOOR.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_FLOOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-PLUMB.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_PLUMB_LINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-SLAB.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_SLAB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-ANTENNA.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ANTENNA {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ANTENNA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-AUDIO.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_AUDIO {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_AUDIO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-CABLETV.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_CABLETV {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_CABLETV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-ENERGY.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ENERGY {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_ENERGY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-INTERCOM.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_INTERCOM {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_INTERCOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-LOGIC.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_LOGIC {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_LOGIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-PHONE.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_PHONE {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_PHONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-TYPE-TV.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_TV {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_TYPE_TV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)CONDUIT-WALL.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_CONDUIT_WALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_BUS.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_BUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_DPS.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_DPS_TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DPS_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_DR.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_DR_TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_DR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_GENERIC.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_GENERIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_IDR.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_IDR_TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_IDR_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_PANEL_SWITCH.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_PANEL_SWITCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_TABLE_TEXT1.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1 {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_TABLE_TEXT2.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2 {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE_TXT2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_TABLE1.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1 {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_TABLE2.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2 {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TABLE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_DIAGRAM_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)DGA_GENERIC_TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_GENERIC_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)LUM.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_LIGHT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_LIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)TOM.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_OUTLET {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_OUTLET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)QLE.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_PANEL {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_PANEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)P-{OUTLET POWER}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_POWER_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)INT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_SWITCH {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_SWITCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-C-{CIRCUIT}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CIRCUIT_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-D{COMMAND}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_COMMAND_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-CONDUIT-ANNOTATION-CIRCLE.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_CIRCLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-CONDUIT-ANNOTATION-TXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_ANNOTATION_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-CONDUIT-DIAMETER-TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_DIAMETER_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-CONDUIT-LEADER.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-CONDUIT-LEADER-TXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_CONDUIT_LEADER_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-DIAMETER-TEXT.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_DIAMETER_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-GROUND.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_GROUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-NEUTRAL.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_NEUTRAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-PHASE.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_PHASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-P-{WIRE POWER} ({NUMBER}x) + {WIRE GROUND}.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_POWER_TXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $(HENVAR=CDX,NAME=DVA_TAGPRE)WIRE-RETURN.
        /// </summary>
        public static string CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN {
            get {
                return ResourceManager.GetString("CONST_S_NAME_LAYER_ELECTRICAL_WIRE_RETURN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removal of the library completed successful..
        /// </summary>
        public static string DeleteLibrary_CompletedSuccessfully_Message {
            get {
                return ResourceManager.GetString("DeleteLibrary_CompletedSuccessfully_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once the library has been removed, it will be necessary to log out of CydeNo C&amp;D and access it again so that we can proceed reinstalling the library. Click OK to continue..
        /// </summary>
        public static string DeleteLibrary_ConfirmationScreen_Message {
            get {
                return ResourceManager.GetString("DeleteLibrary_ConfirmationScreen_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A problem appeared while deleting the library. Please execute again..
        /// </summary>
        public static string DeleteLibrary_FailedDeleting_Message {
            get {
                return ResourceManager.GetString("DeleteLibrary_FailedDeleting_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extra length (%):.
        /// </summary>
        public static string dlgAutoWireTxtExtraLength {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtExtraLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add ground for circuit:.
        /// </summary>
        public static string dlgAutoWireTxtGroundForCircuit {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtGroundForCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add ground for conduits:.
        /// </summary>
        public static string dlgAutoWireTxtGroundForConduit {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtGroundForConduit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add ground to conduits:.
        /// </summary>
        public static string dlgAutoWireTxtGroundInConduit {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtGroundInConduit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add ground wire to lights:.
        /// </summary>
        public static string dlgAutoWireTxtGroundLights {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtGroundLights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invert Polarity:.
        /// </summary>
        public static string dlgAutoWireTxtInvertFN {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtInvertFN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to min diameter conduits:.
        /// </summary>
        public static string dlgAutoWireTxtMinDiameterConduits {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtMinDiameterConduits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wiring Options.
        /// </summary>
        public static string dlgAutoWireTxtOtions {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtOtions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run for manually wired conduits only: .
        /// </summary>
        public static string dlgAutoWireTxtRunOnlyManualWire {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtRunOnlyManualWire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wiring Settings.
        /// </summary>
        public static string dlgAutoWireTxtSettings {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split parallel wires in separate conduits:.
        /// </summary>
        public static string dlgAutoWireTxtSplitParallelConduits {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtSplitParallelConduits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire class:.
        /// </summary>
        public static string dlgAutoWireTxtWireClass {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtWireClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire Insulation Voltage.
        /// </summary>
        public static string dlgAutoWireTxtWireInsulationVoltage {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtWireInsulationVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire Specification Table:.
        /// </summary>
        public static string dlgAutoWireTxtWireSpecification {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtWireSpecification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire type :.
        /// </summary>
        public static string dlgAutoWireTxtWireType {
            get {
                return ResourceManager.GetString("dlgAutoWireTxtWireType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Items.
        /// </summary>
        public static string dlgBomAllItems {
            get {
                return ResourceManager.GetString("dlgBomAllItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All items on the drawing.
        /// </summary>
        public static string dlgBomAllItemsDesc {
            get {
                return ResourceManager.GetString("dlgBomAllItemsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update BOM.
        /// </summary>
        public static string dlgBomAutoUpdate {
            get {
                return ResourceManager.GetString("dlgBomAutoUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The BOM will be updated now.
        ///Ok to continue or Cancel.
        /// </summary>
        public static string dlgBomAutoUpdateMsg {
            get {
                return ResourceManager.GetString("dlgBomAutoUpdateMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Fields.
        /// </summary>
        public static string dlgBomAvailableFields {
            get {
                return ResourceManager.GetString("dlgBomAvailableFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Fields.
        /// </summary>
        public static string dlgBomAvaliableFields {
            get {
                return ResourceManager.GetString("dlgBomAvaliableFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bad Selection Set.
        /// </summary>
        public static string dlgBomBadSelectionSet {
            get {
                return ResourceManager.GetString("dlgBomBadSelectionSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &gt;.
        /// </summary>
        public static string dlgBomBtnAdd {
            get {
                return ResourceManager.GetString("dlgBomBtnAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle field.
        /// </summary>
        public static string dlgBomBtnAddTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnAddTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string dlgBomBtnBack {
            get {
                return ResourceManager.GetString("dlgBomBtnBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string dlgBomBtnCancel {
            get {
                return ResourceManager.GetString("dlgBomBtnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string dlgBomBtnClose {
            get {
                return ResourceManager.GetString("dlgBomBtnClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close window.
        /// </summary>
        public static string dlgBomBtnCloseTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnCloseTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Del.
        /// </summary>
        public static string dlgBomBtnDel {
            get {
                return ResourceManager.GetString("dlgBomBtnDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete bill of materials.
        /// </summary>
        public static string dlgBomBtnDeleteTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnDeleteTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dup.
        /// </summary>
        public static string dlgBomBtnDuplicate {
            get {
                return ResourceManager.GetString("dlgBomBtnDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate bill of materials.
        /// </summary>
        public static string dlgBomBtnDuplicateTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnDuplicateTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string dlgBomBtnEdit {
            get {
                return ResourceManager.GetString("dlgBomBtnEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit bill of materials.
        /// </summary>
        public static string dlgBomBtnEditTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnEditTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export bill of materials.
        /// </summary>
        public static string dlgBomBtnExportTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnExportTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        public static string dlgBomBtnFinish {
            get {
                return ResourceManager.GetString("dlgBomBtnFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next.
        /// </summary>
        public static string dlgBomBtnNext {
            get {
                return ResourceManager.GetString("dlgBomBtnNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update position.
        /// </summary>
        public static string dlgBomBtnPositionTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnPositionTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print bill of materials.
        /// </summary>
        public static string dlgBomBtnPrintTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnPrintTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Quote.
        /// </summary>
        public static string dlgBomBtnQuoteTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnQuoteTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Items.
        /// </summary>
        public static string dlgBomBtnSelectItems {
            get {
                return ResourceManager.GetString("dlgBomBtnSelectItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define content of bill of materials.
        /// </summary>
        public static string dlgBomBtnSelItemsTooltip {
            get {
                return ResourceManager.GetString("dlgBomBtnSelItemsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Components.
        /// </summary>
        public static string dlgBomCatAll {
            get {
                return ResourceManager.GetString("dlgBomCatAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Body.
        /// </summary>
        public static string dlgBomCatBody {
            get {
                return ResourceManager.GetString("dlgBomCatBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bolt.
        /// </summary>
        public static string dlgBomCatBolt {
            get {
                return ResourceManager.GetString("dlgBomCatBolt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cap.
        /// </summary>
        public static string dlgBomCatCap {
            get {
                return ResourceManager.GetString("dlgBomCatCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common Components.
        /// </summary>
        public static string dlgBomCatCommonItems {
            get {
                return ResourceManager.GetString("dlgBomCatCommonItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connector.
        /// </summary>
        public static string dlgBomCatConnector {
            get {
                return ResourceManager.GetString("dlgBomCatConnector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string dlgBomCategory {
            get {
                return ResourceManager.GetString("dlgBomCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Component.
        /// </summary>
        public static string dlgBomCatElectricalComponent {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Conductor.
        /// </summary>
        public static string dlgBomCatElectricalConductor {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalConductor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Conduit.
        /// </summary>
        public static string dlgBomCatElectricalConduit {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalConduit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Ground.
        /// </summary>
        public static string dlgBomCatElectricalGround {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalGround", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Kit.
        /// </summary>
        public static string dlgBomCatElectricalKit {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Light.
        /// </summary>
        public static string dlgBomCatElectricalLight {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Neutral.
        /// </summary>
        public static string dlgBomCatElectricalNeutral {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalNeutral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Panel.
        /// </summary>
        public static string dlgBomCatElectricalPanel {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Panel Switch.
        /// </summary>
        public static string dlgBomCatElectricalPanelSwitch {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalPanelSwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Phase.
        /// </summary>
        public static string dlgBomCatElectricalPhase {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalPhase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Power Outlet.
        /// </summary>
        public static string dlgBomCatElectricalPowerOutlet {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalPowerOutlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Switch.
        /// </summary>
        public static string dlgBomCatElectricalSwitch {
            get {
                return ResourceManager.GetString("dlgBomCatElectricalSwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Equipments.
        /// </summary>
        public static string dlgBomCatEquipment {
            get {
                return ResourceManager.GetString("dlgBomCatEquipment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Face.
        /// </summary>
        public static string dlgBomCatFace {
            get {
                return ResourceManager.GetString("dlgBomCatFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Face Item.
        /// </summary>
        public static string dlgBomCatFaceItem {
            get {
                return ResourceManager.GetString("dlgBomCatFaceItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fitting.
        /// </summary>
        public static string dlgBomCatFitting {
            get {
                return ResourceManager.GetString("dlgBomCatFitting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gasket.
        /// </summary>
        public static string dlgBomCatGasket {
            get {
                return ResourceManager.GetString("dlgBomCatGasket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Furnitures.
        /// </summary>
        public static string dlgBomCatGenericComponent {
            get {
                return ResourceManager.GetString("dlgBomCatGenericComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MEP Electrical System.
        /// </summary>
        public static string dlgBomCatMEPElectricalSystem {
            get {
                return ResourceManager.GetString("dlgBomCatMEPElectricalSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MEP Hydraulic System.
        /// </summary>
        public static string dlgBomCatMEPHydraulicSystem {
            get {
                return ResourceManager.GetString("dlgBomCatMEPHydraulicSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Movable Storage.
        /// </summary>
        public static string dlgBomCatMovableStorage {
            get {
                return ResourceManager.GetString("dlgBomCatMovableStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Native Blocks.
        /// </summary>
        public static string dlgBomCatNativeBlocks {
            get {
                return ResourceManager.GetString("dlgBomCatNativeBlocks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel.
        /// </summary>
        public static string dlgBomCatPanel {
            get {
                return ResourceManager.GetString("dlgBomCatPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel System.
        /// </summary>
        public static string dlgBomCatPanelSystem {
            get {
                return ResourceManager.GetString("dlgBomCatPanelSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pedestal Base.
        /// </summary>
        public static string dlgBomCatPedestalBase {
            get {
                return ResourceManager.GetString("dlgBomCatPedestalBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pedestal Head.
        /// </summary>
        public static string dlgBomCatPedestalHead {
            get {
                return ResourceManager.GetString("dlgBomCatPedestalHead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perimeter Adapter.
        /// </summary>
        public static string dlgBomCatPerimeterAdapter {
            get {
                return ResourceManager.GetString("dlgBomCatPerimeterAdapter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pipe.
        /// </summary>
        public static string dlgBomCatPipe {
            get {
                return ResourceManager.GetString("dlgBomCatPipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raised Floor Panel.
        /// </summary>
        public static string dlgBomCatRaisedFloorPanel {
            get {
                return ResourceManager.GetString("dlgBomCatRaisedFloorPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raised Floor Pedestal.
        /// </summary>
        public static string dlgBomCatRaisedFloorPedestal {
            get {
                return ResourceManager.GetString("dlgBomCatRaisedFloorPedestal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raised Floor String.
        /// </summary>
        public static string dlgBomCatRaisedFloorString {
            get {
                return ResourceManager.GetString("dlgBomCatRaisedFloorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raised Floor System.
        /// </summary>
        public static string dlgBomCatRaisedFloorSystem {
            get {
                return ResourceManager.GetString("dlgBomCatRaisedFloorSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stacked Component.
        /// </summary>
        public static string dlgBomCatStackedComponent {
            get {
                return ResourceManager.GetString("dlgBomCatStackedComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Stacked On Connection.
        /// </summary>
        public static string dlgBomCatStackOnConnection {
            get {
                return ResourceManager.GetString("dlgBomCatStackOnConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Stacked On Panel.
        /// </summary>
        public static string dlgBomCatStackOnPanel {
            get {
                return ResourceManager.GetString("dlgBomCatStackOnPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Item.
        /// </summary>
        public static string dlgBomCatStorageItem {
            get {
                return ResourceManager.GetString("dlgBomCatStorageItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Panel.
        /// </summary>
        public static string dlgBomCatStoragePanel {
            get {
                return ResourceManager.GetString("dlgBomCatStoragePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage System.
        /// </summary>
        public static string dlgBomCatStorageSystem {
            get {
                return ResourceManager.GetString("dlgBomCatStorageSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to # Accessories.
        /// </summary>
        public static string dlgBomColumnAccessoriesNumber {
            get {
                return ResourceManager.GetString("dlgBomColumnAccessoriesNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aisle.
        /// </summary>
        public static string dlgBomColumnAisle {
            get {
                return ResourceManager.GetString("dlgBomColumnAisle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Amount.
        /// </summary>
        public static string dlgBomColumnAmount {
            get {
                return ResourceManager.GetString("dlgBomColumnAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Author Library.
        /// </summary>
        public static string dlgBomColumnAuthorLibrary {
            get {
                return ResourceManager.GetString("dlgBomColumnAuthorLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Block Preview.
        /// </summary>
        public static string dlgBomColumnBlockPreview {
            get {
                return ResourceManager.GetString("dlgBomColumnBlockPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to # Bolts.
        /// </summary>
        public static string dlgBomColumnBolts {
            get {
                return ResourceManager.GetString("dlgBomColumnBolts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bottom End Cap.
        /// </summary>
        public static string dlgBomColumnBottomEndCap {
            get {
                return ResourceManager.GetString("dlgBomColumnBottomEndCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Carriage.
        /// </summary>
        public static string dlgBomColumnCarriage {
            get {
                return ResourceManager.GetString("dlgBomColumnCarriage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class.
        /// </summary>
        public static string dlgBomColumnClass {
            get {
                return ResourceManager.GetString("dlgBomColumnClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Combo.
        /// </summary>
        public static string dlgBomColumnCombo {
            get {
                return ResourceManager.GetString("dlgBomColumnCombo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to # Combo Bolts.
        /// </summary>
        public static string dlgBomColumnComboBolts {
            get {
                return ResourceManager.GetString("dlgBomColumnComboBolts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string dlgBomColumnCreated {
            get {
                return ResourceManager.GetString("dlgBomColumnCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Depth.
        /// </summary>
        public static string dlgBomColumnDepth {
            get {
                return ResourceManager.GetString("dlgBomColumnDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string dlgBomColumnDescription {
            get {
                return ResourceManager.GetString("dlgBomColumnDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column Diameter.
        /// </summary>
        public static string dlgBomColumnDiameter {
            get {
                return ResourceManager.GetString("dlgBomColumnDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dimension.
        /// </summary>
        public static string dlgBomColumnDimension {
            get {
                return ResourceManager.GetString("dlgBomColumnDimension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Accessory.
        /// </summary>
        public static string dlgBomColumnElectricalAccessory {
            get {
                return ResourceManager.GetString("dlgBomColumnElectricalAccessory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elevation.
        /// </summary>
        public static string dlgBomColumnElevation {
            get {
                return ResourceManager.GetString("dlgBomColumnElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Height.
        /// </summary>
        public static string dlgBomColumnExternalHeight {
            get {
                return ResourceManager.GetString("dlgBomColumnExternalHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Face Number.
        /// </summary>
        public static string dlgBomColumnFaceNumber {
            get {
                return ResourceManager.GetString("dlgBomColumnFaceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fanlight Kit.
        /// </summary>
        public static string dlgBomColumnFanlightKit {
            get {
                return ResourceManager.GetString("dlgBomColumnFanlightKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finishes.
        /// </summary>
        public static string dlgBomColumnFinishes {
            get {
                return ResourceManager.GetString("dlgBomColumnFinishes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footer Kit.
        /// </summary>
        public static string dlgBomColumnFooterKit {
            get {
                return ResourceManager.GetString("dlgBomColumnFooterKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string dlgBomColumnGroup {
            get {
                return ResourceManager.GetString("dlgBomColumnGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GUID.
        /// </summary>
        public static string dlgBomColumnGUID {
            get {
                return ResourceManager.GetString("dlgBomColumnGUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        public static string dlgBomColumnHeight {
            get {
                return ResourceManager.GetString("dlgBomColumnHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Height.
        /// </summary>
        public static string dlgBomColumnInternalHeight {
            get {
                return ResourceManager.GetString("dlgBomColumnInternalHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keynote.
        /// </summary>
        public static string dlgBomColumnKeynote {
            get {
                return ResourceManager.GetString("dlgBomColumnKeynote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit.
        /// </summary>
        public static string dlgBomColumnKit {
            get {
                return ResourceManager.GetString("dlgBomColumnKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Modified.
        /// </summary>
        public static string dlgBomColumnLastModified {
            get {
                return ResourceManager.GetString("dlgBomColumnLastModified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        public static string dlgBomColumnLine {
            get {
                return ResourceManager.GetString("dlgBomColumnLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Filter.
        /// </summary>
        public static string dlgBomColumnLineFilter {
            get {
                return ResourceManager.GetString("dlgBomColumnLineFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        public static string dlgBomColumnMaterial {
            get {
                return ResourceManager.GetString("dlgBomColumnMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next End Cap.
        /// </summary>
        public static string dlgBomColumnNextEndCap {
            get {
                return ResourceManager.GetString("dlgBomColumnNextEndCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Kit.
        /// </summary>
        public static string dlgBomColumnNextKit {
            get {
                return ResourceManager.GetString("dlgBomColumnNextKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Itens.
        /// </summary>
        public static string dlgBomColumnNoItens {
            get {
                return ResourceManager.GetString("dlgBomColumnNoItens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal bolts.
        /// </summary>
        public static string dlgBomColumnNormalBolts {
            get {
                return ResourceManager.GetString("dlgBomColumnNormalBolts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to number of Bodies.
        /// </summary>
        public static string dlgBomColumnNumberOfBodies {
            get {
                return ResourceManager.GetString("dlgBomColumnNumberOfBodies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to number of Rails.
        /// </summary>
        public static string dlgBomColumnNumberOfRails {
            get {
                return ResourceManager.GetString("dlgBomColumnNumberOfRails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel End Caps.
        /// </summary>
        public static string dlgBomColumnPanelEndCaps {
            get {
                return ResourceManager.GetString("dlgBomColumnPanelEndCaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parent Group.
        /// </summary>
        public static string dlgBomColumnParentGUID {
            get {
                return ResourceManager.GetString("dlgBomColumnParentGUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part Number.
        /// </summary>
        public static string dlgBomColumnPartNumber {
            get {
                return ResourceManager.GetString("dlgBomColumnPartNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Platform.
        /// </summary>
        public static string dlgBomColumnPlatform {
            get {
                return ResourceManager.GetString("dlgBomColumnPlatform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power Type.
        /// </summary>
        public static string dlgBomColumnPowerType {
            get {
                return ResourceManager.GetString("dlgBomColumnPowerType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PrioKit.
        /// </summary>
        public static string dlgBomColumnPrioKit {
            get {
                return ResourceManager.GetString("dlgBomColumnPrioKit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prior End Cap.
        /// </summary>
        public static string dlgBomColumnPriorEndCap {
            get {
                return ResourceManager.GetString("dlgBomColumnPriorEndCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile.
        /// </summary>
        public static string dlgBomColumnProfile {
            get {
                return ResourceManager.GetString("dlgBomColumnProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantity.
        /// </summary>
        public static string dlgBomColumnQt {
            get {
                return ResourceManager.GetString("dlgBomColumnQt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantity Factor.
        /// </summary>
        public static string dlgBomColumnQtFactor {
            get {
                return ResourceManager.GetString("dlgBomColumnQtFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quantity of Components.
        /// </summary>
        public static string dlgBomColumnQuantComponents {
            get {
                return ResourceManager.GetString("dlgBomColumnQuantComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rails.
        /// </summary>
        public static string dlgBomColumnRails {
            get {
                return ResourceManager.GetString("dlgBomColumnRails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rail Type.
        /// </summary>
        public static string dlgBomColumnRailType {
            get {
                return ResourceManager.GetString("dlgBomColumnRailType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ramp Platform.
        /// </summary>
        public static string dlgBomColumnRampPlatform {
            get {
                return ResourceManager.GetString("dlgBomColumnRampPlatform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Side.
        /// </summary>
        public static string dlgBomColumnSide {
            get {
                return ResourceManager.GetString("dlgBomColumnSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spacing.
        /// </summary>
        public static string dlgBomColumnSpacing {
            get {
                return ResourceManager.GetString("dlgBomColumnSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special.
        /// </summary>
        public static string dlgBomColumnSpecial {
            get {
                return ResourceManager.GetString("dlgBomColumnSpecial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stacks.
        /// </summary>
        public static string dlgBomColumnStacks {
            get {
                return ResourceManager.GetString("dlgBomColumnStacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string dlgBomColumnState {
            get {
                return ResourceManager.GetString("dlgBomColumnState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supports.
        /// </summary>
        public static string dlgBomColumnSupports {
            get {
                return ResourceManager.GetString("dlgBomColumnSupports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top Cap.
        /// </summary>
        public static string dlgBomColumnTopCap {
            get {
                return ResourceManager.GetString("dlgBomColumnTopCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top End Cap.
        /// </summary>
        public static string dlgBomColumnTopEndCap {
            get {
                return ResourceManager.GetString("dlgBomColumnTopEndCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string dlgBomColumnType {
            get {
                return ResourceManager.GetString("dlgBomColumnType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Typical Code.
        /// </summary>
        public static string dlgBomColumnTypical {
            get {
                return ResourceManager.GetString("dlgBomColumnTypical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width.
        /// </summary>
        public static string dlgBomColumnWidth {
            get {
                return ResourceManager.GetString("dlgBomColumnWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XData.
        /// </summary>
        public static string dlgBomColumnXData {
            get {
                return ResourceManager.GetString("dlgBomColumnXData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Quote.
        /// </summary>
        public static string dlgBomCreateQuote {
            get {
                return ResourceManager.GetString("dlgBomCreateQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crossing Failed.
        /// </summary>
        public static string dlgBomCrossingFailed {
            get {
                return ResourceManager.GetString("dlgBomCrossingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crossing Selection.
        /// </summary>
        public static string dlgBomCrossingSelection {
            get {
                return ResourceManager.GetString("dlgBomCrossingSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specific selection by the drawing overlap area.
        /// </summary>
        public static string dlgBomCrossingSelectionDesc {
            get {
                return ResourceManager.GetString("dlgBomCrossingSelectionDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Schedule.
        /// </summary>
        public static string dlgBomDefaultScheduleName {
            get {
                return ResourceManager.GetString("dlgBomDefaultScheduleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Selection.
        /// </summary>
        public static string dlgBomDefaultSelect {
            get {
                return ResourceManager.GetString("dlgBomDefaultSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ascending.
        /// </summary>
        public static string dlgBomEnumAscending {
            get {
                return ResourceManager.GetString("dlgBomEnumAscending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demolished.
        /// </summary>
        public static string dlgBomEnumDemolished {
            get {
                return ResourceManager.GetString("dlgBomEnumDemolished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Descending.
        /// </summary>
        public static string dlgBomEnumDescending {
            get {
                return ResourceManager.GetString("dlgBomEnumDescending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        public static string dlgBomEnumDisabled {
            get {
                return ResourceManager.GetString("dlgBomEnumDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing.
        /// </summary>
        public static string dlgBomEnumExisting {
            get {
                return ResourceManager.GetString("dlgBomEnumExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locked.
        /// </summary>
        public static string dlgBomEnumLocked {
            get {
                return ResourceManager.GetString("dlgBomEnumLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New.
        /// </summary>
        public static string dlgBomEnumNew {
            get {
                return ResourceManager.GetString("dlgBomEnumNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string dlgBomEnumNone {
            get {
                return ResourceManager.GetString("dlgBomEnumNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reused.
        /// </summary>
        public static string dlgBomEnumReused {
            get {
                return ResourceManager.GetString("dlgBomEnumReused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special.
        /// </summary>
        public static string dlgBomEnumSpecial {
            get {
                return ResourceManager.GetString("dlgBomEnumSpecial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        public static string dlgBomExport {
            get {
                return ResourceManager.GetString("dlgBomExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Know How BRAVAFEN C&amp;D BOM Export.
        /// </summary>
        public static string dlgBomExportDefaultName {
            get {
                return ResourceManager.GetString("dlgBomExportDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error exporting to file
        ///{0}..
        /// </summary>
        public static string dlgBomExportError {
            get {
                return ResourceManager.GetString("dlgBomExportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML base (*.xml)|*.xml|HTML page (*.html)|*.html|PDF file (*.pdf)|*.pdf|CSV Tabular data (*.csv)|*.csv.
        /// </summary>
        public static string dlgBomExportFullFilter {
            get {
                return ResourceManager.GetString("dlgBomExportFullFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTML page (*.html)|*.html|PDF file (*.pdf)|*.pdf.
        /// </summary>
        public static string dlgBomExportLiteFilter {
            get {
                return ResourceManager.GetString("dlgBomExportLiteFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exported file with success on
        ///{0}..
        /// </summary>
        public static string dlgBomExportSuccess {
            get {
                return ResourceManager.GetString("dlgBomExportSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Name.
        /// </summary>
        public static string dlgBomFieldName {
            get {
                return ResourceManager.GetString("dlgBomFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Format.
        /// </summary>
        public static string dlgBomFormatingText {
            get {
                return ResourceManager.GetString("dlgBomFormatingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Settings.
        /// </summary>
        public static string dlgBomGeneralSettings {
            get {
                return ResourceManager.GetString("dlgBomGeneralSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group by.
        /// </summary>
        public static string dlgBomGroupBy {
            get {
                return ResourceManager.GetString("dlgBomGroupBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inside Group Selection.
        /// </summary>
        public static string dlgBomInGroup {
            get {
                return ResourceManager.GetString("dlgBomInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select only items inside the selected groups.
        /// </summary>
        public static string dlgBomInGroupDesc {
            get {
                return ResourceManager.GetString("dlgBomInGroupDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Selection.
        /// </summary>
        public static string dlgBomInvalidSelectionCaption {
            get {
                return ResourceManager.GetString("dlgBomInvalidSelectionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selection set contains one or more items created from materials in the library that was not located.
        ///It&apos;s possible generate wrong quantities in the schedule. Do you wish to continue using this selection?.
        /// </summary>
        public static string dlgBomInvalidSelectionMessage {
            get {
                return ResourceManager.GetString("dlgBomInvalidSelectionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Itens - Bill of Materials.
        /// </summary>
        public static string dlgBomItemsListView {
            get {
                return ResourceManager.GetString("dlgBomItemsListView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keynotes.
        /// </summary>
        public static string dlgBomKeynotesPageName {
            get {
                return ResourceManager.GetString("dlgBomKeynotesPageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leader.
        /// </summary>
        public static string dlgBomLeader {
            get {
                return ResourceManager.GetString("dlgBomLeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bill of Materials Wizard.
        /// </summary>
        public static string dlgBomMainWindowTitle {
            get {
                return ResourceManager.GetString("dlgBomMainWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Down.
        /// </summary>
        public static string dlgBomMoveDown {
            get {
                return ResourceManager.GetString("dlgBomMoveDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Up.
        /// </summary>
        public static string dlgBomMoveUp {
            get {
                return ResourceManager.GetString("dlgBomMoveUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a category to define your selection set..
        /// </summary>
        public static string dlgBomMsgSelectCategory {
            get {
                return ResourceManager.GetString("dlgBomMsgSelectCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string dlgBomMsgSelectCategoryCaption {
            get {
                return ResourceManager.GetString("dlgBomMsgSelectCategoryCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a filter type to define your selection set..
        /// </summary>
        public static string dlgBomMsgSelectFilter {
            get {
                return ResourceManager.GetString("dlgBomMsgSelectFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        public static string dlgBomMsgSelectFilterCaption {
            get {
                return ResourceManager.GetString("dlgBomMsgSelectFilterCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No BOM selected..
        /// </summary>
        public static string dlgBomNoScheduleSelected {
            get {
                return ResourceManager.GetString("dlgBomNoScheduleSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Selection.
        /// </summary>
        public static string dlgBomNoSelectedFieldCaption {
            get {
                return ResourceManager.GetString("dlgBomNoSelectedFieldCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select at least on scheduling field..
        /// </summary>
        public static string dlgBomNoSelectedFieldMsg {
            get {
                return ResourceManager.GetString("dlgBomNoSelectedFieldMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outside Group Selection.
        /// </summary>
        public static string dlgBomNotInGroup {
            get {
                return ResourceManager.GetString("dlgBomNotInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select only items outside the selected groups.
        /// </summary>
        public static string dlgBomNotInGroupDesc {
            get {
                return ResourceManager.GetString("dlgBomNotInGroupDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a valid schedule name..
        /// </summary>
        public static string dlgBomNotValidScheduleName {
            get {
                return ResourceManager.GetString("dlgBomNotValidScheduleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid Name.
        /// </summary>
        public static string dlgBomNotValidScheduleNameCaption {
            get {
                return ResourceManager.GetString("dlgBomNotValidScheduleNameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Type.
        /// </summary>
        public static string dlgBomOrderType {
            get {
                return ResourceManager.GetString("dlgBomOrderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string dlgBomPosition {
            get {
                return ResourceManager.GetString("dlgBomPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Settings.
        /// </summary>
        public static string dlgBomPreferences {
            get {
                return ResourceManager.GetString("dlgBomPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        public static string dlgBomPrint {
            get {
                return ResourceManager.GetString("dlgBomPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items that have been removed from drawing are included in the bill of materials.
        /// </summary>
        public static string dlgBomRemoveItems {
            get {
                return ResourceManager.GetString("dlgBomRemoveItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Fields for Bill of Materials.
        /// </summary>
        public static string dlgBomScheduleFields {
            get {
                return ResourceManager.GetString("dlgBomScheduleFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule Name.
        /// </summary>
        public static string dlgBomScheduleName {
            get {
                return ResourceManager.GetString("dlgBomScheduleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing Name.
        /// </summary>
        public static string dlgBomScheduleSameName {
            get {
                return ResourceManager.GetString("dlgBomScheduleSameName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bill of Materials and Quantities.
        /// </summary>
        public static string dlgBomSchedulesQuantities {
            get {
                return ResourceManager.GetString("dlgBomSchedulesQuantities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule Style.
        /// </summary>
        public static string dlgBomScheduleStyle {
            get {
                return ResourceManager.GetString("dlgBomScheduleStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection Errors.
        /// </summary>
        public static string dlgBomSelecError {
            get {
                return ResourceManager.GetString("dlgBomSelecError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection Failed.
        /// </summary>
        public static string dlgBomSelecFail {
            get {
                return ResourceManager.GetString("dlgBomSelecFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Items.
        /// </summary>
        public static string dlgBomSelectedItems {
            get {
                return ResourceManager.GetString("dlgBomSelectedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only items that are in the background of the selection.
        /// </summary>
        public static string dlgBomSelectedItemsDesc {
            get {
                return ResourceManager.GetString("dlgBomSelectedItemsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection fields.
        /// </summary>
        public static string dlgBomSelectFields {
            get {
                return ResourceManager.GetString("dlgBomSelectFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Group.
        /// </summary>
        public static string dlgBomSelectGroup {
            get {
                return ResourceManager.GetString("dlgBomSelectGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Operation dosen&apos;t allowed.
        /// </summary>
        public static string dlgBomSelectionBehaviorInvalidOperationException {
            get {
                return ResourceManager.GetString("dlgBomSelectionBehaviorInvalidOperationException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection cancelled…
        /// </summary>
        public static string dlgBomSelectionCancelled {
            get {
                return ResourceManager.GetString("dlgBomSelectionCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection Modes.
        /// </summary>
        public static string dlgBomSelectionTitle {
            get {
                return ResourceManager.GetString("dlgBomSelectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Items.
        /// </summary>
        public static string dlgBomSelectItems {
            get {
                return ResourceManager.GetString("dlgBomSelectItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort by.
        /// </summary>
        public static string dlgBomSortBy {
            get {
                return ResourceManager.GetString("dlgBomSortBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorting Group.
        /// </summary>
        public static string dlgBomSortGroup {
            get {
                return ResourceManager.GetString("dlgBomSortGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State Filter.
        /// </summary>
        public static string dlgBomStateFilter {
            get {
                return ResourceManager.GetString("dlgBomStateFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table Point.
        /// </summary>
        public static string dlgBomTablePoint {
            get {
                return ResourceManager.GetString("dlgBomTablePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag Number.
        /// </summary>
        public static string dlgBomTag {
            get {
                return ResourceManager.GetString("dlgBomTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to circle.
        /// </summary>
        public static string dlgBomTagCircle {
            get {
                return ResourceManager.GetString("dlgBomTagCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to none.
        /// </summary>
        public static string dlgBomTagNone {
            get {
                return ResourceManager.GetString("dlgBomTagNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to rectangle.
        /// </summary>
        public static string dlgBomTagRectangle {
            get {
                return ResourceManager.GetString("dlgBomTagRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string dlgBomText {
            get {
                return ResourceManager.GetString("dlgBomText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Drag and Drop.
        /// </summary>
        public static string dlgBomUseDragAndDrop {
            get {
                return ResourceManager.GetString("dlgBomUseDragAndDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        public static string dlgBomVisible {
            get {
                return ResourceManager.GetString("dlgBomVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Window Selection.
        /// </summary>
        public static string dlgBomWindowsSelection {
            get {
                return ResourceManager.GetString("dlgBomWindowsSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specific selection by the drawing area.
        /// </summary>
        public static string dlgBomWindowsSelectionDesc {
            get {
                return ResourceManager.GetString("dlgBomWindowsSelectionDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Plugin for AutoCAD - Bill of Materials Wizard.
        /// </summary>
        public static string dlgBomWizardTitle {
            get {
                return ResourceManager.GetString("dlgBomWizardTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel Name:.
        /// </summary>
        public static string dlgDistribuitionTxtPanelName {
            get {
                return ResourceManager.GetString("dlgDistribuitionTxtPanelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel Power:.
        /// </summary>
        public static string dlgDistribuitionTxtPanelPower {
            get {
                return ResourceManager.GetString("dlgDistribuitionTxtPanelPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Power:.
        /// </summary>
        public static string dlgDistribuitionTxtTotalPower {
            get {
                return ResourceManager.GetString("dlgDistribuitionTxtTotalPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string dlgDistributionSystemBtnCancel {
            get {
                return ResourceManager.GetString("dlgDistributionSystemBtnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define Distribution System.
        /// </summary>
        public static string dlgDistributionSystemTitle {
            get {
                return ResourceManager.GetString("dlgDistributionSystemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the type of the distribution system:.
        /// </summary>
        public static string dlgDistributionTxtDistribSystem {
            get {
                return ResourceManager.GetString("dlgDistributionTxtDistribSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define panels:.
        /// </summary>
        public static string dlgDistributionTxtPanels {
            get {
                return ResourceManager.GetString("dlgDistributionTxtPanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the type of the supply:.
        /// </summary>
        public static string dlgDistributionTxtSupplyType {
            get {
                return ResourceManager.GetString("dlgDistributionTxtSupplyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voltage (V):.
        /// </summary>
        public static string dlgDistributionTxtVoltage {
            get {
                return ResourceManager.GetString("dlgDistributionTxtVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Conduits.
        /// </summary>
        public static string dlgEditConduitsTitle {
            get {
                return ResourceManager.GetString("dlgEditConduitsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Diameter (mm):.
        /// </summary>
        public static string dlgEditConduitsTxtChangeDiameter {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtChangeDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Wiring.
        /// </summary>
        public static string dlgEditConduitsTxtClearWiring {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtClearWiring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conduit Diameter: .
        /// </summary>
        public static string dlgEditConduitsTxtDiameter {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conduits Diameters.
        /// </summary>
        public static string dlgEditConduitsTxtDiameters {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtDiameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RALMETEC Entities: .
        /// </summary>
        public static string dlgEditConduitsTxtEntities {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtEntities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RALMETEC Entities Quantity: .
        /// </summary>
        public static string dlgEditConduitsTxtEntsQuantity {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtEntsQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conduit / RALMETEC Entities Manual Selection.
        /// </summary>
        public static string dlgEditConduitsTxtManualSelection {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtManualSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties.
        /// </summary>
        public static string dlgEditConduitsTxtProperties {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        public static string dlgEditConduitsTxtSelectAll {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Conduits Visibility.
        /// </summary>
        public static string dlgEditConduitsTxtVisibility {
            get {
                return ResourceManager.GetString("dlgEditConduitsTxtVisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string dlgPanelBtnAddCircuit {
            get {
                return ResourceManager.GetString("dlgPanelBtnAddCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Backup.
        /// </summary>
        public static string dlgPanelBtnBackupCircuit {
            get {
                return ResourceManager.GetString("dlgPanelBtnBackupCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string dlgPanelBtnCancel {
            get {
                return ResourceManager.GetString("dlgPanelBtnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        public static string dlgPanelBtnClear {
            get {
                return ResourceManager.GetString("dlgPanelBtnClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clon.
        /// </summary>
        public static string dlgPanelBtnCloneCircuit {
            get {
                return ResourceManager.GetString("dlgPanelBtnCloneCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Del.
        /// </summary>
        public static string dlgPanelBtnDelCircuit {
            get {
                return ResourceManager.GetString("dlgPanelBtnDelCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string dlgPanelBtnEdit {
            get {
                return ResourceManager.GetString("dlgPanelBtnEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Elect Points.
        /// </summary>
        public static string dlgPanelBtnEditItems {
            get {
                return ResourceManager.GetString("dlgPanelBtnEditItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight.
        /// </summary>
        public static string dlgPanelBtnHighlight {
            get {
                return ResourceManager.GetString("dlgPanelBtnHighlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string dlgPanelBtnOK {
            get {
                return ResourceManager.GetString("dlgPanelBtnOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel Circuit.
        /// </summary>
        public static string dlgPanelBtnPanelCircuit {
            get {
                return ResourceManager.GetString("dlgPanelBtnPanelCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conduits.
        /// </summary>
        public static string dlgPanelBtnSelectConduits {
            get {
                return ResourceManager.GetString("dlgPanelBtnSelectConduits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuits:.
        /// </summary>
        public static string dlgPanelCircuitsGroup {
            get {
                return ResourceManager.GetString("dlgPanelCircuitsGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Panel - Circuits Manager.
        /// </summary>
        public static string dlgPanelCircuitsTitle {
            get {
                return ResourceManager.GetString("dlgPanelCircuitsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 10°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp10 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 15°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp15 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 20°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp20 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 25°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp25 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 30°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp30 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp30", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 35°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp35 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp35", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 40°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp40 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp40", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 45°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp45 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp45", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 50°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp50 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp50", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 55°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp55 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp55", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 60°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp60 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp60", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 65°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp65 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp65", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 70°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp70 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp70", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 75°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp75 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp75", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 80°C.
        /// </summary>
        public static string dlgPanelCmbOpAmbientTemp80 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpAmbientTemp80", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup.
        /// </summary>
        public static string dlgPanelCmbOpDemandTypeBackup {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpDemandTypeBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Panel.
        /// </summary>
        public static string dlgPanelCmbOpDemandTypeElectricalPanel {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpDemandTypeElectricalPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Independent.
        /// </summary>
        public static string dlgPanelCmbOpDemandTypeIndependent {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpDemandTypeIndependent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Light.
        /// </summary>
        public static string dlgPanelCmbOpDemandTypeLight {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpDemandTypeLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power Outlets.
        /// </summary>
        public static string dlgPanelCmbOpDemandTypePowerOutlets {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpDemandTypePowerOutlets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Magnet Therm.
        /// </summary>
        public static string dlgPanelCmbOpMainMagnetic {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpMainMagnetic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string dlgPanelCmbOpNone {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method A1.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodA1 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodA1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method A2.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodA2 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodA2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method B1.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodB1 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodB1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method B2.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodB2 {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodB2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method C.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodC {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method D.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodD {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method E.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodE {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method F.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodF {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method G.
        /// </summary>
        public static string dlgPanelCmbOpRefMethodG {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpRefMethodG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Residual.
        /// </summary>
        public static string dlgPanelCmbOpResidualDifferential {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpResidualDifferential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EPR and XLPE.
        /// </summary>
        public static string dlgPanelCmbOpWireInsulationTypeEPR_XLPE {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpWireInsulationTypeEPR_XLPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PVC.
        /// </summary>
        public static string dlgPanelCmbOpWireInsulationTypePVC {
            get {
                return ResourceManager.GetString("dlgPanelCmbOpWireInsulationTypePVC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panels:.
        /// </summary>
        public static string dlgPanelsGroupTitle {
            get {
                return ResourceManager.GetString("dlgPanelsGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit will be created as &apos;none&apos; module (any Circuit Panel).
        ///Use this tool to select the item you wish to add to feed the new circuit. (Backup Status).
        /// </summary>
        public static string dlgPanelToolTipAddBackupCircuit {
            get {
                return ResourceManager.GetString("dlgPanelToolTipAddBackupCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit will be created as &apos;power&apos; module (any Circuit Panel).
        ///Use this tool to select the item you wish to add to feed the new circuit..
        /// </summary>
        public static string dlgPanelToolTipAddCircuit {
            get {
                return ResourceManager.GetString("dlgPanelToolTipAddCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit will be created as &apos;circuit-panel&apos; module..
        /// </summary>
        public static string dlgPanelToolTipAddPanelCircuit {
            get {
                return ResourceManager.GetString("dlgPanelToolTipAddPanelCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For an electrical panel without circuit-panel or in the absence of the selected area the initial default value is 30 degrees Celsius. In the presence of a &quot;circuit-panel&quot; if it exists inside of the selected area, the maximum ambient temperature in the same area will be the one defined in the properties of each component..
        /// </summary>
        public static string dlgPanelToolTipAmbientTemperature {
            get {
                return ResourceManager.GetString("dlgPanelToolTipAmbientTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear all circuits..
        /// </summary>
        public static string dlgPanelToolTipBtnClear {
            get {
                return ResourceManager.GetString("dlgPanelToolTipBtnClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close dialog..
        /// </summary>
        public static string dlgPanelToolTipBtnClose {
            get {
                return ResourceManager.GetString("dlgPanelToolTipBtnClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save changes and close..
        /// </summary>
        public static string dlgPanelToolTipBtnOK {
            get {
                return ResourceManager.GetString("dlgPanelToolTipBtnOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel transformer bus bar rating..
        /// </summary>
        public static string dlgPanelToolTipBusBar {
            get {
                return ResourceManager.GetString("dlgPanelToolTipBusBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detailed selected circuit description..
        /// </summary>
        public static string dlgPanelToolTipCircuitDescription {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCircuitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuit name for panel identification..
        /// </summary>
        public static string dlgPanelToolTipCircuitName {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCircuitName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines if selected circuit is feeding a 3 phase set..
        /// </summary>
        public static string dlgPanelToolTipCircutiGrouped {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCircutiGrouped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Makes an exact identical copy of the selected circuit with selected electrical points included..
        /// </summary>
        public static string dlgPanelToolTipCloneCircuit {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCloneCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit main protection (magnet termic or fuses. Values in Ampere.
        ///Initial empty state..
        /// </summary>
        public static string dlgPanelToolTipCurrentMainProtection {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCurrentMainProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit emergency protection (relay, termic or fuses, if exists. Values in Ampere.
        ///Initial empty state. (Backup Status).
        /// </summary>
        public static string dlgPanelToolTipCurrentSecondaryProtection {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCurrentSecondaryProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This property is automatically filled when selecting &apos;default&apos; in &apos;Demand Type&apos; property, according to the selected electrical points. Values in Ampere. If the Demand Type is &apos;panel&apos;, this value is automatically fixed to 0. If Demand Type is &apos;Independent&apos;, this value can be defined by the user..
        /// </summary>
        public static string dlgPanelToolTipCurrentStandard {
            get {
                return ResourceManager.GetString("dlgPanelToolTipCurrentStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuit demand type. In the case of the type ‘panel’, is possible to add a circuit panel manually or in the command of selected items in the next step..
        /// </summary>
        public static string dlgPanelToolTipDemandType {
            get {
                return ResourceManager.GetString("dlgPanelToolTipDemandType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit electrical points inside the selected circuit..
        /// </summary>
        public static string dlgPanelToolTipEditElectricalPoints {
            get {
                return ResourceManager.GetString("dlgPanelToolTipEditElectricalPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename the electrical panel..
        /// </summary>
        public static string dlgPanelToolTipEditPanelName {
            get {
                return ResourceManager.GetString("dlgPanelToolTipEditPanelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight selected electrical points..
        /// </summary>
        public static string dlgPanelToolTipHighlight {
            get {
                return ResourceManager.GetString("dlgPanelToolTipHighlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuit number of hot conductors..
        /// </summary>
        public static string dlgPanelToolTipHotConductors {
            get {
                return ResourceManager.GetString("dlgPanelToolTipHotConductors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rated circuit current. Values in Ampere.
        ///This value is automatically filled when selecting &apos;default&apos; in &apos;Demand Type&apos; property, according to the selected electrical points. If the Demand Type is &apos;panel&apos;, this value is automatically fixed to 0. If Demand Type is &apos;Independent&apos;, this value can be defined by the user..
        /// </summary>
        public static string dlgPanelToolTipIb {
            get {
                return ResourceManager.GetString("dlgPanelToolTipIb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Short circuit capacity. Values in Ampere.
        ///Initial 10 KA value..
        /// </summary>
        public static string dlgPanelToolTipIc {
            get {
                return ResourceManager.GetString("dlgPanelToolTipIc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install method based in NBR 5410 section 6.2.5.1.2..
        /// </summary>
        public static string dlgPanelToolTipInstallationMethod {
            get {
                return ResourceManager.GetString("dlgPanelToolTipInstallationMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical panel has a main protection to test the circuit based in NBR 5410 section 5.3.4.2.3..
        /// </summary>
        public static string dlgPanelToolTipMainProtection {
            get {
                return ResourceManager.GetString("dlgPanelToolTipMainProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuit number of phases..
        /// </summary>
        public static string dlgPanelToolTipPhases {
            get {
                return ResourceManager.GetString("dlgPanelToolTipPhases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuit number of poles..
        /// </summary>
        public static string dlgPanelToolTipPoles {
            get {
                return ResourceManager.GetString("dlgPanelToolTipPoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Potency in VoltAmpere..
        /// </summary>
        public static string dlgPanelToolTipPotVA {
            get {
                return ResourceManager.GetString("dlgPanelToolTipPotVA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Potency in Watts..
        /// </summary>
        public static string dlgPanelToolTipPotW {
            get {
                return ResourceManager.GetString("dlgPanelToolTipPotW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removes circuit from panel..
        /// </summary>
        public static string dlgPanelToolTipRemoveCircuit {
            get {
                return ResourceManager.GetString("dlgPanelToolTipRemoveCircuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical panel has a secondary protection (ie.: a relay) to test the circuit based in NBR 5410 section 5.3.4.2.3.
        ///(Backup Status).
        /// </summary>
        public static string dlgPanelToolTipSecondaryProtection {
            get {
                return ResourceManager.GetString("dlgPanelToolTipSecondaryProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allows select conduits to be considered on panel..
        /// </summary>
        public static string dlgPanelToolTipSelectConduits {
            get {
                return ResourceManager.GetString("dlgPanelToolTipSelectConduits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected element voltage at circuit end..
        /// </summary>
        public static string dlgPanelToolTipVoltage {
            get {
                return ResourceManager.GetString("dlgPanelToolTipVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire insulation type based in NBR 5410 table 35 and table 36..
        /// </summary>
        public static string dlgPanelToolTipWireInsulationType {
            get {
                return ResourceManager.GetString("dlgPanelToolTipWireInsulationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wire section in square millimeters. Initial value adopted in NBR 5410 section 6.4.3.1..
        /// </summary>
        public static string dlgPanelToolTipWireSection {
            get {
                return ResourceManager.GetString("dlgPanelToolTipWireSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BUS BAR:.
        /// </summary>
        public static string dlgPanelTxtBusBar {
            get {
                return ResourceManager.GetString("dlgPanelTxtBusBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit on three-phase feeding:.
        /// </summary>
        public static string dlgPanelTxtCircuitGrouped {
            get {
                return ResourceManager.GetString("dlgPanelTxtCircuitGrouped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit overall:.
        /// </summary>
        public static string dlgPanelTxtCircuitGrouped1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtCircuitGrouped1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MP current (A):.
        /// </summary>
        public static string dlgPanelTxtCurrentMainProtection {
            get {
                return ResourceManager.GetString("dlgPanelTxtCurrentMainProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BP current (A):.
        /// </summary>
        public static string dlgPanelTxtCurrentSecondaryProtection {
            get {
                return ResourceManager.GetString("dlgPanelTxtCurrentSecondaryProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ib current (A):.
        /// </summary>
        public static string dlgPanelTxtCurrentStandard {
            get {
                return ResourceManager.GetString("dlgPanelTxtCurrentStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ib current (A):.
        /// </summary>
        public static string dlgPanelTxtCurrentStandard1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtCurrentStandard1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demand Type:.
        /// </summary>
        public static string dlgPanelTxtDemandType {
            get {
                return ResourceManager.GetString("dlgPanelTxtDemandType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Demand Type:.
        /// </summary>
        public static string dlgPanelTxtDemandType1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtDemandType1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description:.
        /// </summary>
        public static string dlgPanelTxtDescription {
            get {
                return ResourceManager.GetString("dlgPanelTxtDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distribution:.
        /// </summary>
        public static string dlgPanelTxtDistribution {
            get {
                return ResourceManager.GetString("dlgPanelTxtDistribution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hot conductors:.
        /// </summary>
        public static string dlgPanelTxtHotConductors {
            get {
                return ResourceManager.GetString("dlgPanelTxtHotConductors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hot conductors:.
        /// </summary>
        public static string dlgPanelTxtHotConductors1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtHotConductors1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ib current (A):.
        /// </summary>
        public static string dlgPanelTxtIb {
            get {
                return ResourceManager.GetString("dlgPanelTxtIb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ic (A):.
        /// </summary>
        public static string dlgPanelTxtIc {
            get {
                return ResourceManager.GetString("dlgPanelTxtIc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ic (A):.
        /// </summary>
        public static string dlgPanelTxtIc1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtIc1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Isolation type:.
        /// </summary>
        public static string dlgPanelTxtInsulation {
            get {
                return ResourceManager.GetString("dlgPanelTxtInsulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main protection:.
        /// </summary>
        public static string dlgPanelTxtMainProtection {
            get {
                return ResourceManager.GetString("dlgPanelTxtMainProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name:.
        /// </summary>
        public static string dlgPanelTxtName {
            get {
                return ResourceManager.GetString("dlgPanelTxtName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phasess:.
        /// </summary>
        public static string dlgPanelTxtPhases {
            get {
                return ResourceManager.GetString("dlgPanelTxtPhases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poles::.
        /// </summary>
        public static string dlgPanelTxtPoles {
            get {
                return ResourceManager.GetString("dlgPanelTxtPoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power (cosφ or W):.
        /// </summary>
        public static string dlgPanelTxtPotCorW {
            get {
                return ResourceManager.GetString("dlgPanelTxtPotCorW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power (VA):.
        /// </summary>
        public static string dlgPanelTxtPotVA {
            get {
                return ResourceManager.GetString("dlgPanelTxtPotVA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power (W):.
        /// </summary>
        public static string dlgPanelTxtPotW {
            get {
                return ResourceManager.GetString("dlgPanelTxtPotW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation method:.
        /// </summary>
        public static string dlgPanelTxtRefMethod {
            get {
                return ResourceManager.GetString("dlgPanelTxtRefMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BP current (A):.
        /// </summary>
        public static string dlgPanelTxtSecondaryProtection {
            get {
                return ResourceManager.GetString("dlgPanelTxtSecondaryProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Section (mm²):.
        /// </summary>
        public static string dlgPanelTxtSection {
            get {
                return ResourceManager.GetString("dlgPanelTxtSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Section (mm²):.
        /// </summary>
        public static string dlgPanelTxtSection1 {
            get {
                return ResourceManager.GetString("dlgPanelTxtSection1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature factor:.
        /// </summary>
        public static string dlgPanelTxtTempFactor {
            get {
                return ResourceManager.GetString("dlgPanelTxtTempFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voltage (V):.
        /// </summary>
        public static string dlgPanelTxtVoltage {
            get {
                return ResourceManager.GetString("dlgPanelTxtVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gutter Rate Area.
        /// </summary>
        public static string dlgRainwaterTitle {
            get {
                return ResourceManager.GetString("dlgRainwaterTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specific group of items.
        /// </summary>
        public static string dlgSelectItemGroupCheckBoxTitle {
            get {
                return ResourceManager.GetString("dlgSelectItemGroupCheckBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Item.
        /// </summary>
        public static string dlgSelectItemTitle {
            get {
                return ResourceManager.GetString("dlgSelectItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Annotation.
        /// </summary>
        public static string dlgSymbologyAnnotation {
            get {
                return ResourceManager.GetString("dlgSymbologyAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leader.
        /// </summary>
        public static string dlgSymbologyLeader {
            get {
                return ResourceManager.GetString("dlgSymbologyLeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Line.
        /// </summary>
        public static string dlgSymbologyOnLine {
            get {
                return ResourceManager.GetString("dlgSymbologyOnLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Symbology/Visibility.
        /// </summary>
        public static string dlgTxtChangeSymbology {
            get {
                return ResourceManager.GetString("dlgTxtChangeSymbology", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Visibility.
        /// </summary>
        public static string dlgVisibAdd {
            get {
                return ResourceManager.GetString("dlgVisibAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new visibility configuration.
        /// </summary>
        public static string dlgVisibAddTooltip {
            get {
                return ResourceManager.GetString("dlgVisibAddTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inflate Visibility.
        /// </summary>
        public static string dlgVisibAll {
            get {
                return ResourceManager.GetString("dlgVisibAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inflate all visibility configurations.
        /// </summary>
        public static string dlgVisibAllTooltip {
            get {
                return ResourceManager.GetString("dlgVisibAllTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string dlgVisibClose {
            get {
                return ResourceManager.GetString("dlgVisibClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close visibility configuration.
        /// </summary>
        public static string dlgVisibCloseTooltip {
            get {
                return ResourceManager.GetString("dlgVisibCloseTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string dlgVisibColEnabled {
            get {
                return ResourceManager.GetString("dlgVisibColEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer.
        /// </summary>
        public static string dlgVisibColLayer {
            get {
                return ResourceManager.GetString("dlgVisibColLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Name.
        /// </summary>
        public static string dlgVisibColName {
            get {
                return ResourceManager.GetString("dlgVisibColName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Style.
        /// </summary>
        public static string dlgVisibColTextStyle {
            get {
                return ResourceManager.GetString("dlgVisibColTextStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current.
        /// </summary>
        public static string dlgVisibCurrent {
            get {
                return ResourceManager.GetString("dlgVisibCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Layer.
        /// </summary>
        public static string dlgVisibCurrentLayer {
            get {
                return ResourceManager.GetString("dlgVisibCurrentLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the current layer to the one selected.
        /// </summary>
        public static string dlgVisibCurrentLayerTooltip {
            get {
                return ResourceManager.GetString("dlgVisibCurrentLayerTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Text Style.
        /// </summary>
        public static string dlgVisibCurrentTextStyle {
            get {
                return ResourceManager.GetString("dlgVisibCurrentTextStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the current text style to the one selected.
        /// </summary>
        public static string dlgVisibCurrentTextStyleTooltip {
            get {
                return ResourceManager.GetString("dlgVisibCurrentTextStyleTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the current view.
        /// </summary>
        public static string dlgVisibCurrentTooltip {
            get {
                return ResourceManager.GetString("dlgVisibCurrentTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove visibility.
        /// </summary>
        public static string dlgVisibDelete {
            get {
                return ResourceManager.GetString("dlgVisibDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete selected visibility configuration.
        /// </summary>
        public static string dlgVisibDeleteTooltip {
            get {
                return ResourceManager.GetString("dlgVisibDeleteTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate.
        /// </summary>
        public static string dlgVisibDuplicate {
            get {
                return ResourceManager.GetString("dlgVisibDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicates selected visibility configuration.
        /// </summary>
        public static string dlgVisibDuplicateTooltip {
            get {
                return ResourceManager.GetString("dlgVisibDuplicateTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Visibility.
        /// </summary>
        public static string dlgVisibEdit {
            get {
                return ResourceManager.GetString("dlgVisibEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit visibility configuration properties.
        /// </summary>
        public static string dlgVisibEditTooltip {
            get {
                return ResourceManager.GetString("dlgVisibEditTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups.
        /// </summary>
        public static string dlgVisibGroup {
            get {
                return ResourceManager.GetString("dlgVisibGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups.
        ///Invert Layer/Text Style Visibility.
        /// </summary>
        public static string dlgVisibInvert {
            get {
                return ResourceManager.GetString("dlgVisibInvert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invert the selection state for the layer and text style for the selected configuration..
        /// </summary>
        public static string dlgVisibInvertTooltip {
            get {
                return ResourceManager.GetString("dlgVisibInvertTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string dlgVisibNone {
            get {
                return ResourceManager.GetString("dlgVisibNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unselect all configurations.
        /// </summary>
        public static string dlgVisibNoneTooltip {
            get {
                return ResourceManager.GetString("dlgVisibNoneTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Override.
        /// </summary>
        public static string dlgVisibOverride {
            get {
                return ResourceManager.GetString("dlgVisibOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If selected, will override the visibility settings of the keynote (as a block) and the leader lines.
        /// </summary>
        public static string dlgVisibOverrideTooltip {
            get {
                return ResourceManager.GetString("dlgVisibOverrideTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer/Text Style Visibility.
        /// </summary>
        public static string dlgVisibTitle {
            get {
                return ResourceManager.GetString("dlgVisibTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ^[+]?(\d+|\d+\.\d*|\d*\.\d+)$.
        /// </summary>
        public static string floatRegex {
            get {
                return ResourceManager.GetString("floatRegex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap icoAtualizaGenerecio60x60 {
            get {
                object obj = ResourceManager.GetObject("icoAtualizaGenerecio60x60", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap icoComplete {
            get {
                object obj = ResourceManager.GetObject("icoComplete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icone).
        /// </summary>
        public static System.Drawing.Icon icoOK {
            get {
                object obj = ResourceManager.GetObject("icoOK", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap icoStart {
            get {
                object obj = ResourceManager.GetObject("icoStart", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap icoStop {
            get {
                object obj = ResourceManager.GetObject("icoStop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string InitTextFortxtSearch {
            get {
                return ResourceManager.GetString("InitTextFortxtSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized address of the development user manual.
        /// </summary>
        public static string lnkHelpDesenv {
            get {
                return ResourceManager.GetString("lnkHelpDesenv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized address of the user manual.
        /// </summary>
        public static string lnkHelpLive {
            get {
                return ResourceManager.GetString("lnkHelpLive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized address of the development subscription page.
        /// </summary>
        public static string lnkSubscribeDesenv {
            get {
                return ResourceManager.GetString("lnkSubscribeDesenv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized address of the subscription page.
        /// </summary>
        public static string lnkSubscribeLive {
            get {
                return ResourceManager.GetString("lnkSubscribeLive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access Denied {0}..
        /// </summary>
        public static string msgAccessDenied {
            get {
                return ResourceManager.GetString("msgAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All the items have been updated already..
        /// </summary>
        public static string msgAllItemsAlreadyUpdated {
            get {
                return ResourceManager.GetString("msgAllItemsAlreadyUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library {0} has already been downloaded..
        /// </summary>
        public static string msgAlreadyDownload {
            get {
                return ResourceManager.GetString("msgAlreadyDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose the base point of the jig. It is recommended using the insertion point, extension or center of the jig component or full jig..
        /// </summary>
        public static string msgBasePointJIG {
            get {
                return ResourceManager.GetString("msgBasePointJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while opening web browser!.
        /// </summary>
        public static string msgBrowserError {
            get {
                return ResourceManager.GetString("msgBrowserError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit {0} already exists. Please, rename it..
        /// </summary>
        public static string msgCircuitNameConsist {
            get {
                return ResourceManager.GetString("msgCircuitNameConsist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter Circuit Name..
        /// </summary>
        public static string msgCircuitNameValidation {
            get {
                return ResourceManager.GetString("msgCircuitNameValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a number greater then zero for the column. You pick the jig location according to column base point..
        /// </summary>
        public static string msgColumnJIG {
            get {
                return ResourceManager.GetString("msgColumnJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you understand the deltas between columns in x axis and y axis?.
        /// </summary>
        public static string msgColumnSpacing {
            get {
                return ResourceManager.GetString("msgColumnSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Failure when attempting connection to server {1}..
        /// </summary>
        public static string msgConectServerError {
            get {
                return ResourceManager.GetString("msgConectServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database [{0}] is empty..
        /// </summary>
        public static string msgDataBaseEmptyError {
            get {
                return ResourceManager.GetString("msgDataBaseEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Source must be configured..
        /// </summary>
        public static string msgDataSourceConfiguration {
            get {
                return ResourceManager.GetString("msgDataSourceConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DataSource [{0}] is empty..
        /// </summary>
        public static string msgDataSourceEmptyError {
            get {
                return ResourceManager.GetString("msgDataSourceEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If checked, the proxy configuration will not be shown..
        /// </summary>
        public static string msgDoNotShowSaveProxyDialog {
            get {
                return ResourceManager.GetString("msgDoNotShowSaveProxyDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to during updating.
        ///If it does not finish after a while, please execute again..
        /// </summary>
        public static string msgDownloading {
            get {
                return ResourceManager.GetString("msgDownloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The RALMETEC supplier list exists but is empty.
        ///Please restore this or re-install the BRAVAFEN RALMETEC deedbox library..
        /// </summary>
        public static string msgErrorRALMETECSupplierList {
            get {
                return ResourceManager.GetString("msgErrorRALMETECSupplierList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error message not found..
        /// </summary>
        public static string msgErrorMessageNotFound {
            get {
                return ResourceManager.GetString("msgErrorMessageNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error updating system. Please try manual update!.
        /// </summary>
        public static string msgErrorOpenSystem {
            get {
                return ResourceManager.GetString("msgErrorOpenSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error found on opening SQL connection.
        ///Please contact the Cydeno Companies system administrator..
        /// </summary>
        public static string msgErrorSqlConnection {
            get {
                return ResourceManager.GetString("msgErrorSqlConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An instability on the Internet connection prevented wellaging the update process. System files are corrupted due to this problem.
        ///So, this website will be opened in 30 seconds, to download the installer and install manually the new version..
        /// </summary>
        public static string msgErrorUpdateFinished {
            get {
                return ResourceManager.GetString("msgErrorUpdateFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you  like to proceed to manual update, using the web site where program was downloaded?.
        /// </summary>
        public static string msgErrorUpdateItemQuestion {
            get {
                return ResourceManager.GetString("msgErrorUpdateItemQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web service is not available..
        /// </summary>
        public static string msgErrorWebServiceNotAvailable {
            get {
                return ResourceManager.GetString("msgErrorWebServiceNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finished {0} of {1} libraries updates..
        /// </summary>
        public static string msgFinalStatusByItem {
            get {
                return ResourceManager.GetString("msgFinalStatusByItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error on the status of updated libraries. Fiscal at {0}..
        /// </summary>
        public static string msgFinalStatusByItemError {
            get {
                return ResourceManager.GetString("msgFinalStatusByItemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error message not found..
        /// </summary>
        public static string msgInvalidConversionDiameterConduit {
            get {
                return ResourceManager.GetString("msgInvalidConversionDiameterConduit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRAVAFEN RALMETEC.
        /// </summary>
        public static string msgInvalidConversionDiameterConduitTitle {
            get {
                return ResourceManager.GetString("msgInvalidConversionDiameterConduitTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  {0} items removed for the following reasons: system error, user disapproval, duplicate item..
        /// </summary>
        public static string msgItemsRemoved {
            get {
                return ResourceManager.GetString("msgItemsRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requested file does not exist..
        /// </summary>
        public static string msgLogFileDoesNotExistsMessage {
            get {
                return ResourceManager.GetString("msgLogFileDoesNotExistsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error..
        /// </summary>
        public static string msgLogFileDoesNotExistsTitle {
            get {
                return ResourceManager.GetString("msgLogFileDoesNotExistsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File with success Log.
        ///Path: {0}.
        /// </summary>
        public static string msgLogFileSucessfullySavedMessage {
            get {
                return ResourceManager.GetString("msgLogFileSucessfullySavedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success..
        /// </summary>
        public static string msgLogFileSucessfullySavedTitle {
            get {
                return ResourceManager.GetString("msgLogFileSucessfullySavedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more circuits are incomplete. Balance of load possible by automatic.
        ///In the reorganization of circuits, circuits will result in closed terminals 2-phase. This does not meet the &quot;NBR 5410&quot;.
        ///Enable the &quot;Manual Phase Control&quot;, specifying to the code phase for each circuit..
        /// </summary>
        public static string msgMEPElecBPhaseError {
            get {
                return ResourceManager.GetString("msgMEPElecBPhaseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no update in place for your installation..
        /// </summary>
        public static string msgNoHasUpdate {
            get {
                return ResourceManager.GetString("msgNoHasUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No reports found..
        /// </summary>
        public static string msgNoReportsFound {
            get {
                return ResourceManager.GetString("msgNoReportsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No items were selected. Select the items and try again..
        /// </summary>
        public static string msgNotItemSelected {
            get {
                return ResourceManager.GetString("msgNotItemSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No items were found. Select the items and try again..
        /// </summary>
        public static string msgNotItemsFound {
            get {
                return ResourceManager.GetString("msgNotItemsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ODBC data source configuration: {0} [instância: {1}].
        /// </summary>
        public static string msgODBCConfiguration {
            get {
                return ResourceManager.GetString("msgODBCConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pick the opposite corner point of jig..
        /// </summary>
        public static string msgOtherCornerJIG {
            get {
                return ResourceManager.GetString("msgOtherCornerJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select new components (or select the ones that should be kept)?.
        /// </summary>
        public static string msgPanelManagerEditCircuitItemsOptionAdd {
            get {
                return ResourceManager.GetString("msgPanelManagerEditCircuitItemsOptionAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erase the electrical kits? [Yes] can be selected in new components..
        /// </summary>
        public static string msgPanelManagerEditCircuitItemsOptionDelete {
            get {
                return ResourceManager.GetString("msgPanelManagerEditCircuitItemsOptionDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace electrical kits? [Yes] Erase the electrical kit..
        /// </summary>
        public static string msgPanelManagerEditCircuitItemsOptionReplace {
            get {
                return ResourceManager.GetString("msgPanelManagerEditCircuitItemsOptionReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changing circuit panel.
        ///
        ///Recomended reorganize panel after conclusion..
        /// </summary>
        public static string msgPanelManagerMoveCircuitPanel {
            get {
                return ResourceManager.GetString("msgPanelManagerMoveCircuitPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Circuit.
        /// </summary>
        public static string msgPanelManagerMoveCircuitPanelTitle {
            get {
                return ResourceManager.GetString("msgPanelManagerMoveCircuitPanelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuits with main protection demand less than 60% of secondary protection current. This may overestimate the circuit..
        /// </summary>
        public static string msgPanelManagerProtectionOverestimate {
            get {
                return ResourceManager.GetString("msgPanelManagerProtectionOverestimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Components selection.
        /// </summary>
        public static string msgPanelManagerProtectionOverestimateCaption {
            get {
                return ResourceManager.GetString("msgPanelManagerProtectionOverestimateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Components selection.
        /// </summary>
        public static string msgPanelManagerRemakeItemsSelectionCaption {
            get {
                return ResourceManager.GetString("msgPanelManagerRemakeItemsSelectionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items selected must be included or replaced to this electrical circuit..
        /// </summary>
        public static string msgPanelManagerRemakeItemsSelectionText {
            get {
                return ResourceManager.GetString("msgPanelManagerRemakeItemsSelectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is not allowed select the same circuit panel as current circuit panel..
        /// </summary>
        public static string msgPanelManagerSelCircuitCurrentPanelEqualSelected {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitCurrentPanelEqualSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the new components of circuit.
        ///
        ///Press ESC cancel and select previous components..
        /// </summary>
        public static string msgPanelManagerSelCircuitItems {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All electrical components.
        /// </summary>
        public static string msgPanelManagerSelCircuitItemsOptionAll {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitItemsOptionAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lights electrical components.
        /// </summary>
        public static string msgPanelManagerSelCircuitItemsOptionLight {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitItemsOptionLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power outlets.
        /// </summary>
        public static string msgPanelManagerSelCircuitItemsOptionPowerOutlet {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitItemsOptionPowerOutlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select components.
        /// </summary>
        public static string msgPanelManagerSelCircuitItemsTypeComponents {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitItemsTypeComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select overwritting electrical components circuit (x) (except panels)?.
        /// </summary>
        public static string msgPanelManagerSelCircuitOverrideItems {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitOverrideItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is requested to select a electrical panel..
        /// </summary>
        public static string msgPanelManagerSelCircuitPanel {
            get {
                return ResourceManager.GetString("msgPanelManagerSelCircuitPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select conduits to include into electrical panel..
        /// </summary>
        public static string msgPanelManagerSelConduitsItems {
            get {
                return ResourceManager.GetString("msgPanelManagerSelConduitsItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit panels does not belong to panels with circuit panel..
        /// </summary>
        public static string msgPanelManagerSelectedPanelHasCircuitPanel {
            get {
                return ResourceManager.GetString("msgPanelManagerSelectedPanelHasCircuitPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical Panel - Circuits Manager.
        /// </summary>
        public static string msgPanelManagerTitle {
            get {
                return ResourceManager.GetString("msgPanelManagerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected circuits overestimate wire section. Turn on hot conductors to assist in the equilibrium of 3-phase circuits in panel..
        /// </summary>
        public static string msgPanelManagerWireSectionOverestimate {
            get {
                return ResourceManager.GetString("msgPanelManagerWireSectionOverestimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circuit Conductors Section.
        /// </summary>
        public static string msgPanelManagerWireSectionOverestimateCaption {
            get {
                return ResourceManager.GetString("msgPanelManagerWireSectionOverestimateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel exists. Please defined another panel..
        /// </summary>
        public static string msgPanelNameConsist {
            get {
                return ResourceManager.GetString("msgPanelNameConsist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electric Panel Schedule successfully inserted. Please check inside the electrical box..
        /// </summary>
        public static string msgPanelTableInsert {
            get {
                return ResourceManager.GetString("msgPanelTableInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please, wait for the operation to finish..
        /// </summary>
        public static string msgPleaseWait {
            get {
                return ResourceManager.GetString("msgPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error reading XCD file. Is the database correct?.
        /// </summary>
        public static string msgReadXCDError {
            get {
                return ResourceManager.GetString("msgReadXCDError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the initial column rotation..
        /// </summary>
        public static string msgRotationJIG {
            get {
                return ResourceManager.GetString("msgRotationJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a number greater then zero for the amount of rows..
        /// </summary>
        public static string msgRowJIG {
            get {
                return ResourceManager.GetString("msgRowJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you you sure you understand the deltas between rows in x axis and y axis?.
        /// </summary>
        public static string msgRowSpacing {
            get {
                return ResourceManager.GetString("msgRowSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error exporting Log file (Code: {0})..
        /// </summary>
        public static string msgSaveError {
            get {
                return ResourceManager.GetString("msgSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TXT files (*.txt)|*.txt.
        /// </summary>
        public static string msgSaveLogFileExtFilterMessage {
            get {
                return ResourceManager.GetString("msgSaveLogFileExtFilterMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose the directory where log file will be stored..
        /// </summary>
        public static string msgSaveLogFileTitle {
            get {
                return ResourceManager.GetString("msgSaveLogFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you have security on proxy, please setup login and password..
        /// </summary>
        public static string msgSaveProxyDialog {
            get {
                return ResourceManager.GetString("msgSaveProxyDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Proxy configuration.
        /// </summary>
        public static string msgSaveProxyTab {
            get {
                return ResourceManager.GetString("msgSaveProxyTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error writing on the registry. Error message: {0}..
        /// </summary>
        public static string msgSaveRegistryError {
            get {
                return ResourceManager.GetString("msgSaveRegistryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to configuration saved successfully..
        /// </summary>
        public static string msgSaveSucess {
            get {
                return ResourceManager.GetString("msgSaveSucess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the scale..
        /// </summary>
        public static string msgScaleJIG {
            get {
                return ResourceManager.GetString("msgScaleJIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the components that should be commanded by elecatrical switch..
        /// </summary>
        public static string msgSelectComponentsForCommand {
            get {
                return ResourceManager.GetString("msgSelectComponentsForCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select components that should be commanded by electrical switch..
        /// </summary>
        public static string msgSelectComponentsForCommandCreate {
            get {
                return ResourceManager.GetString("msgSelectComponentsForCommandCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the group that should be deleted from the command..
        /// </summary>
        public static string msgSelectComponentsForCommandDelete {
            get {
                return ResourceManager.GetString("msgSelectComponentsForCommandDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the group that should be added or deleted from command..
        /// </summary>
        public static string msgSelectComponentsForCommandEdit {
            get {
                return ResourceManager.GetString("msgSelectComponentsForCommandEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select more than one conduit..
        /// </summary>
        public static string msgSelectOneMoreConduits {
            get {
                return ResourceManager.GetString("msgSelectOneMoreConduits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select more than one kit..
        /// </summary>
        public static string msgSelectOneMoreKits {
            get {
                return ResourceManager.GetString("msgSelectOneMoreKits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select more than one panel..
        /// </summary>
        public static string msgSelectOneMorePanels {
            get {
                return ResourceManager.GetString("msgSelectOneMorePanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the report to generate..
        /// </summary>
        public static string msgSelectReport {
            get {
                return ResourceManager.GetString("msgSelectReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success..
        /// </summary>
        public static string msgSuccess {
            get {
                return ResourceManager.GetString("msgSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Library &apos;{0}&apos; updated. Libraries previously downloaded should be updated: {1}..
        /// </summary>
        public static string msgSysTrayText {
            get {
                return ResourceManager.GetString("msgSysTrayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to However, there are updates available to download for the following libraries: {0}..
        /// </summary>
        public static string msgSysTrayTextNoDownload {
            get {
                return ResourceManager.GetString("msgSysTrayTextNoDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library update.
        /// </summary>
        public static string msgSysTrayTextTitle {
            get {
                return ResourceManager.GetString("msgSysTrayTextTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update available.
        /// </summary>
        public static string msgSysTrayTextTitleNoDownload {
            get {
                return ResourceManager.GetString("msgSysTrayTextTitleNoDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string msgTitleAlert {
            get {
                return ResourceManager.GetString("msgTitleAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error..
        /// </summary>
        public static string msgTitleError {
            get {
                return ResourceManager.GetString("msgTitleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information..
        /// </summary>
        public static string msgTitleInfo {
            get {
                return ResourceManager.GetString("msgTitleInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ...
        /// </summary>
        public static string msgTitleQuestion {
            get {
                return ResourceManager.GetString("msgTitleQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Electrical unifilar diagram drawed, please watch inside information box of electrical panel..
        /// </summary>
        public static string msgUnifilarDiagramInsert {
            get {
                return ResourceManager.GetString("msgUnifilarDiagramInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WARNING
        ///Some libraries were left out of the update process.
        ///Please check the following list of older libraries..
        /// </summary>
        public static string msgUpdateFinished {
            get {
                return ResourceManager.GetString("msgUpdateFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not logged on update service, try again..
        /// </summary>
        public static string msgUpdateNotLogged {
            get {
                return ResourceManager.GetString("msgUpdateNotLogged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update completed successfully..
        /// </summary>
        public static string msgUpdateSuccessful {
            get {
                return ResourceManager.GetString("msgUpdateSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty search! Type text to search..
        /// </summary>
        public static string msgValidateSearchError {
            get {
                return ResourceManager.GetString("msgValidateSearchError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Validation.
        /// </summary>
        public static string msgValidationNameTitle {
            get {
                return ResourceManager.GetString("msgValidationNameTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WebService did not answered.
        ///The reason may be the server is out of service or Internet connection problem.
        ///Action: check your Internet connection. If it works, please contact the BRAVAFEN RALMETEC Support Communication Channel.
        ///If there is any local network interruption, please contact your IT properly..
        /// </summary>
        public static string msgWebServiceError {
            get {
                return ResourceManager.GetString("msgWebServiceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRAVAFEN C&amp;D Reports.
        /// </summary>
        public static string nmReports {
            get {
                return ResourceManager.GetString("nmReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PelreNor_RALMETEC {
            get {
                object obj = ResourceManager.GetObject("PelreNor_RALMETEC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area (m²).
        /// </summary>
        public static string outputColArea {
            get {
                return ResourceManager.GetString("outputColArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gutter Flow (m³/s).
        /// </summary>
        public static string outputColGutterThroughput {
            get {
                return ResourceManager.GetString("outputColGutterThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal (mm).
        /// </summary>
        public static string outputColHorizontalDiameter {
            get {
                return ResourceManager.GetString("outputColHorizontalDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run-off Coefficient.
        /// </summary>
        public static string outputColRunoffCoefficient {
            get {
                return ResourceManager.GetString("outputColRunoffCoefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow (m³/s).
        /// </summary>
        public static string outputColThroughput {
            get {
                return ResourceManager.GetString("outputColThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical (mm).
        /// </summary>
        public static string outputColVerticalDiameter {
            get {
                return ResourceManager.GetString("outputColVerticalDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Library.
        /// </summary>
        public static string ParentTreeNodeLocal {
            get {
                return ResourceManager.GetString("ParentTreeNodeLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manufacturer Library.
        /// </summary>
        public static string ParentTreeNodeManufacturer {
            get {
                return ResourceManager.GetString("ParentTreeNodeManufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Third Party Library.
        /// </summary>
        public static string ParentTreeNodeThirdParty {
            get {
                return ResourceManager.GetString("ParentTreeNodeThirdParty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Library.
        /// </summary>
        public static string ParentTreeNodeUnknow {
            get {
                return ResourceManager.GetString("ParentTreeNodeUnknow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once the library has been removed, it will be necessary to log out of CydeNo C&amp;D and access it again so that we can proceed reinstalling the library. Click OK to continue..
        /// </summary>
        public static string ReinstallLibrary_ConfirmationScreen_Message {
            get {
                return ResourceManager.GetString("ReinstallLibrary_ConfirmationScreen_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A problem appeared while deleting the library. Please execute again..
        /// </summary>
        public static string ReinstallLibrary_FailedDeleting_Message {
            get {
                return ResourceManager.GetString("ReinstallLibrary_FailedDeleting_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stopdownload {
            get {
                object obj = ResourceManager.GetObject("stopdownload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to under conclusion.
        ///Process runs even the software is off..
        /// </summary>
        public static string SystrayNoDownloadText {
            get {
                return ResourceManager.GetString("SystrayNoDownloadText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking...
        ///
        ///Step 01/02
        ///
        ///Total of libraries: {0}..
        /// </summary>
        public static string textCountLibraries {
            get {
                return ResourceManager.GetString("textCountLibraries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking...
        ///
        ///Step 02/02.
        /// </summary>
        public static string textStepFinished {
            get {
                return ResourceManager.GetString("textStepFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyzing Content...
        ///
        ///Total of registries: {0}..
        /// </summary>
        public static string textTotalItensUpload {
            get {
                return ResourceManager.GetString("textTotalItensUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading library....
        /// </summary>
        public static string titleDownloadPanel {
            get {
                return ResourceManager.GetString("titleDownloadPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading...
        /// </summary>
        public static string titleDownloadWindow {
            get {
                return ResourceManager.GetString("titleDownloadWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update status.
        /// </summary>
        public static string titleUploadPanel {
            get {
                return ResourceManager.GetString("titleUploadPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update in progress...
        /// </summary>
        public static string titleUploadWindow {
            get {
                return ResourceManager.GetString("titleUploadWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AEC Architecture.
        /// </summary>
        public static string txt_vcAEC_Architecture {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COLOR_BY_FINISH.
        /// </summary>
        public static string txt_vcAEC_Architecture_COLOR_BY_FINISH {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture_COLOR_BY_FINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COMPONENT_PART_GROUP.
        /// </summary>
        public static string txt_vcAEC_Architecture_COMPONENT_PART_GROUP {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture_COMPONENT_PART_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FINISHES.
        /// </summary>
        public static string txt_vcAEC_Architecture_FINISHES {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture_FINISHES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GROUP.
        /// </summary>
        public static string txt_vcAEC_Architecture_GROUP {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OBJECT_PHASE.
        /// </summary>
        public static string txt_vcAEC_Architecture_OBJECT_PHASE {
            get {
                return ResourceManager.GetString("txt_vcAEC_Architecture_OBJECT_PHASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AEC Construction.
        /// </summary>
        public static string txt_vcAEC_Construction {
            get {
                return ResourceManager.GetString("txt_vcAEC_Construction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AEC Engineering.
        /// </summary>
        public static string txt_vcAEC_Engineering {
            get {
                return ResourceManager.GetString("txt_vcAEC_Engineering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD Generic.
        /// </summary>
        public static string txt_vcCAD_Generic {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2D.
        /// </summary>
        public static string txt_vcCAD_Generic_2D {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3D_SOLID.
        /// </summary>
        public static string txt_vcCAD_Generic_3D_SOLID {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_3D_SOLID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUTHOR_LIBRARY.
        /// </summary>
        public static string txt_vcCAD_Generic_AUTHOR_LIBRARY {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_AUTHOR_LIBRARY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUTO_DIMENSION.
        /// </summary>
        public static string txt_vcCAD_Generic_AUTO_DIMENSION {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_AUTO_DIMENSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COMPONENT_TEXT.
        /// </summary>
        public static string txt_vcCAD_Generic_COMPONENT_TEXT {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_COMPONENT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DESCRIPTION.
        /// </summary>
        public static string txt_vcCAD_Generic_DESCRIPTION {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DESCRIPTION_MIRROR.
        /// </summary>
        public static string txt_vcCAD_Generic_DESCRIPTION_MIRROR {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_DESCRIPTION_MIRROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ENTITY_RULERS.
        /// </summary>
        public static string txt_vcCAD_Generic_ENTITY_RULERS {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_ENTITY_RULERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FILL_2DGEOMETRY.
        /// </summary>
        public static string txt_vcCAD_Generic_FILL_2DGEOMETRY {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_FILL_2DGEOMETRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to KEYNOTE.
        /// </summary>
        public static string txt_vcCAD_Generic_KEYNOTE {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_KEYNOTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LOCAL_SYSTEM.
        /// </summary>
        public static string txt_vcCAD_Generic_LOCAL_SYSTEM {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_LOCAL_SYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PART_NUMBER.
        /// </summary>
        public static string txt_vcCAD_Generic_PART_NUMBER {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_PART_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PART_NUMBER_MIRROR.
        /// </summary>
        public static string txt_vcCAD_Generic_PART_NUMBER_MIRROR {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_PART_NUMBER_MIRROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ROTATE_TEXTS.
        /// </summary>
        public static string txt_vcCAD_Generic_ROTATE_TEXTS {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_ROTATE_TEXTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XDATA.
        /// </summary>
        public static string txt_vcCAD_Generic_XDATA {
            get {
                return ResourceManager.GetString("txt_vcCAD_Generic_XDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MEP Electrical.
        /// </summary>
        public static string txt_vcMEP_Electrical {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CONDUIT_ANNOTATION_CIRCLE.
        /// </summary>
        public static string txt_vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CONDUIT_ANNOTATION_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CONDUIT_DIAMETER_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_CONDUIT_DIAMETER_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_CONDUIT_DIAMETER_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LIGHT_CIRCUIT_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_LIGHT_CIRCUIT_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_LIGHT_CIRCUIT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LIGHT_COMMAND_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_LIGHT_COMMAND_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_LIGHT_COMMAND_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LIGHT_ENTITY.
        /// </summary>
        public static string txt_vcMEP_Electrical_LIGHT_ENTITY {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_LIGHT_ENTITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LIGHT_POWER_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_LIGHT_POWER_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_LIGHT_POWER_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUTLET_CIRCUIT_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_OUTLET_CIRCUIT_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_OUTLET_CIRCUIT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUTLET_ENTITY.
        /// </summary>
        public static string txt_vcMEP_Electrical_OUTLET_ENTITY {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_OUTLET_ENTITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUTLET_POWER_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_OUTLET_POWER_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_OUTLET_POWER_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PANEL_ENTITY.
        /// </summary>
        public static string txt_vcMEP_Electrical_PANEL_ENTITY {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_PANEL_ENTITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to POWER_OUTLET.
        /// </summary>
        public static string txt_vcMEP_Electrical_POWER_OUTLET {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_POWER_OUTLET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SWITCH_COMMAND_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_SWITCH_COMMAND_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_SWITCH_COMMAND_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SWITCH_ENTITY.
        /// </summary>
        public static string txt_vcMEP_Electrical_SWITCH_ENTITY {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_SWITCH_ENTITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_CIRCUIT_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_CIRCUIT_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_CIRCUIT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_COMMAND_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_COMMAND_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_COMMAND_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_CONDUIT_LEADER.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_CONDUIT_LEADER {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_CONDUIT_LEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_DIAMETER_TEXT.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_DIAMETER_TEXT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_DIAMETER_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_GROUND.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_GROUND {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_GROUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_NEUTRAL.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_NEUTRAL {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_NEUTRAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_PHASE.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_PHASE {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_PHASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WIRE_RETURN.
        /// </summary>
        public static string txt_vcMEP_Electrical_WIRE_RETURN {
            get {
                return ResourceManager.GetString("txt_vcMEP_Electrical_WIRE_RETURN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MEP Mechanical.
        /// </summary>
        public static string txt_vcMEP_Mechanical {
            get {
                return ResourceManager.GetString("txt_vcMEP_Mechanical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MEP Plumbing.
        /// </summary>
        public static string txt_vcMEP_Plumbing {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DATACALC.
        /// </summary>
        public static string txt_vcMEP_Plumbing_DATACALC {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_DATACALC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ELEVATION.
        /// </summary>
        public static string txt_vcMEP_Plumbing_ELEVATION {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_ELEVATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FITTING_DIAMETER.
        /// </summary>
        public static string txt_vcMEP_Plumbing_FITTING_DIAMETER {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_FITTING_DIAMETER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FLOW.
        /// </summary>
        public static string txt_vcMEP_Plumbing_FLOW {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_FLOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIPE_DIAMETER.
        /// </summary>
        public static string txt_vcMEP_Plumbing_PIPE_DIAMETER {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_PIPE_DIAMETER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SEGMENT.
        /// </summary>
        public static string txt_vcMEP_Plumbing_SEGMENT {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_SEGMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SLOPE.
        /// </summary>
        public static string txt_vcMEP_Plumbing_SLOPE {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_SLOPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WATERCOLUMN.
        /// </summary>
        public static string txt_vcMEP_Plumbing_WATERCOLUMN {
            get {
                return ResourceManager.GetString("txt_vcMEP_Plumbing_WATERCOLUMN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string txtDefaultVisib {
            get {
                return ResourceManager.GetString("txtDefaultVisib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        public static string txtDocument {
            get {
                return ResourceManager.GetString("txtDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bi.
        /// </summary>
        public static string txtElecDistributionTypeBi {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeBi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Biphasic.
        /// </summary>
        public static string txtElecDistributionTypeBiphasic {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeBiphasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mono.
        /// </summary>
        public static string txtElecDistributionTypeMono {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeMono", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monophasic.
        /// </summary>
        public static string txtElecDistributionTypeMonophasic {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeMonophasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tri.
        /// </summary>
        public static string txtElecDistributionTypeTri {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeTri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Three phase.
        /// </summary>
        public static string txtElecDistributionTypeTriphasic {
            get {
                return ResourceManager.GetString("txtElecDistributionTypeTriphasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to curb.
        /// </summary>
        public static string txtRWAliveEdge {
            get {
                return ResourceManager.GetString("txtRWAliveEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to angled corner.
        /// </summary>
        public static string txtRWAngledCorner {
            get {
                return ResourceManager.GetString("txtRWAngledCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area (m²):.
        /// </summary>
        public static string txtRWAreaDisplayName {
            get {
                return ResourceManager.GetString("txtRWAreaDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected area must be greater than zero..
        /// </summary>
        public static string txtRWAreaErrorMsg {
            get {
                return ResourceManager.GetString("txtRWAreaErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AREA THROUGHPUT (m³/s)............................ {0}
        ///.
        /// </summary>
        public static string txtRWAreaThroughput {
            get {
                return ResourceManager.GetString("txtRWAreaThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to asphalt paving.
        /// </summary>
        public static string txtRWAsphaltPaving {
            get {
                return ResourceManager.GetString("txtRWAsphaltPaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string txtRWBack {
            get {
                return ResourceManager.GetString("txtRWBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to between 2 and 4.
        /// </summary>
        public static string txtRWBetween2And4M {
            get {
                return ResourceManager.GetString("txtRWBetween2And4M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation.
        /// </summary>
        public static string txtRWCalculation {
            get {
                return ResourceManager.GetString("txtRWCalculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string txtRWCancel {
            get {
                return ResourceManager.GetString("txtRWCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diameters conductor not will be inferior to {0}..
        /// </summary>
        public static string txtRWCapacityValidation {
            get {
                return ResourceManager.GetString("txtRWCapacityValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City:.
        /// </summary>
        public static string txtRWCity {
            get {
                return ResourceManager.GetString("txtRWCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to clay soils lawn.
        /// </summary>
        public static string txtRWClaySoilsLawn {
            get {
                return ResourceManager.GetString("txtRWClaySoilsLawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string txtRWClose {
            get {
                return ResourceManager.GetString("txtRWClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coefficient:.
        /// </summary>
        public static string txtRWCoefficient {
            get {
                return ResourceManager.GetString("txtRWCoefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to concrete paving.
        /// </summary>
        public static string txtRWConcretePaving {
            get {
                return ResourceManager.GetString("txtRWConcretePaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conductors Area:.
        /// </summary>
        public static string txtRWConductorArea {
            get {
                return ResourceManager.GetString("txtRWConductorArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HORIZONTAL CONDUCTORS (mm/conductor)..... {0}
        ///.
        /// </summary>
        public static string txtRWConductorsHorizontal {
            get {
                return ResourceManager.GetString("txtRWConductorsHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VERTICAL CONDUCTORS (mm/conductor)......... {0}
        ///.
        /// </summary>
        public static string txtRWConductorsVertical {
            get {
                return ResourceManager.GetString("txtRWConductorsVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string txtRWCopy {
            get {
                return ResourceManager.GetString("txtRWCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rain-gutter cross-section:.
        /// </summary>
        public static string txtRWCurveType {
            get {
                return ResourceManager.GetString("txtRWCurveType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum horizontal diameter (mm):.
        /// </summary>
        public static string txtRWDiameterMM {
            get {
                return ResourceManager.GetString("txtRWDiameterMM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dimensions (mm).
        /// </summary>
        public static string txtRWDimensions {
            get {
                return ResourceManager.GetString("txtRWDimensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edge Model:.
        /// </summary>
        public static string txtRWEdgeModel {
            get {
                return ResourceManager.GetString("txtRWEdgeModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string txtRWEdit {
            get {
                return ResourceManager.GetString("txtRWEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous gutter instance choice is not valid. Please select a new instance..
        /// </summary>
        public static string txtRWErrorMsg {
            get {
                return ResourceManager.GetString("txtRWErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        public static string txtRWExport {
            get {
                return ResourceManager.GetString("txtRWExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        public static string txtRWFinish {
            get {
                return ResourceManager.GetString("txtRWFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Five Years.
        /// </summary>
        public static string txtRWFiveYears {
            get {
                return ResourceManager.GetString("txtRWFiveYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City which five-year rain intensity occurs.
        ///Five years is the typical final prediction timeframe for temporary structures or irrelevant buildings..
        /// </summary>
        public static string txtRWFiveYearsTooltip {
            get {
                return ResourceManager.GetString("txtRWFiveYearsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flat horizontal surface.
        /// </summary>
        public static string txtRWFlatHorizontalSurface {
            get {
                return ResourceManager.GetString("txtRWFlatHorizontalSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flat vertical single surface.
        /// </summary>
        public static string txtRWFlatVerticalSingleSurface {
            get {
                return ResourceManager.GetString("txtRWFlatVerticalSingleSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Funnel horizontal conductor output:.
        /// </summary>
        public static string txtRWFunnelOutput {
            get {
                return ResourceManager.GetString("txtRWFunnelOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to area.
        /// </summary>
        public static string txtRWGuterArea {
            get {
                return ResourceManager.GetString("txtRWGuterArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rain-gutter.
        /// </summary>
        public static string txtRWGutter {
            get {
                return ResourceManager.GetString("txtRWGutter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to gutter.
        /// </summary>
        public static string txtRWGutterDefinition {
            get {
                return ResourceManager.GetString("txtRWGutterDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Need draw a gutter to select its cross-section and height..
        /// </summary>
        public static string txtRWGutterMsg {
            get {
                return ResourceManager.GetString("txtRWGutterMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GUTTER THROUGHPUT (m³/s)........... {0}
        ///.
        /// </summary>
        public static string txtRWGutterThroughput {
            get {
                return ResourceManager.GetString("txtRWGutterThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rain-gutter type:.
        /// </summary>
        public static string txtRWGutterType {
            get {
                return ResourceManager.GetString("txtRWGutterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rain-gutter height (m):.
        /// </summary>
        public static string txtRWHeightM {
            get {
                return ResourceManager.GetString("txtRWHeightM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include:.
        /// </summary>
        public static string txtRWInclude {
            get {
                return ResourceManager.GetString("txtRWInclude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to INTENSITY (mm)........................ {0}.
        /// </summary>
        public static string txtRWIntensity {
            get {
                return ResourceManager.GetString("txtRWIntensity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to less than 2%.
        /// </summary>
        public static string txtRWLessThan2M {
            get {
                return ResourceManager.GetString("txtRWLessThan2M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to greater than 4%.
        /// </summary>
        public static string txtRWMoreThan4M {
            get {
                return ResourceManager.GetString("txtRWMoreThan4M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name (*):.
        /// </summary>
        public static string txtRWName {
            get {
                return ResourceManager.GetString("txtRWName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a valid and not empty name..
        /// </summary>
        public static string txtRWNameErrorMsg {
            get {
                return ResourceManager.GetString("txtRWNameErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next.
        /// </summary>
        public static string txtRWNext {
            get {
                return ResourceManager.GetString("txtRWNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string txtRWNone {
            get {
                return ResourceManager.GetString("txtRWNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Year.
        /// </summary>
        public static string txtRWOneYear {
            get {
                return ResourceManager.GetString("txtRWOneYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City which one-year rain intensity occurs.
        ///One year is the typical final prediction timeframe for projects.
        ///The &apos;one year&apos; is used also when the area not have proper rainwater intensities.
        ///.
        /// </summary>
        public static string txtRWOneYearTooltip {
            get {
                return ResourceManager.GetString("txtRWOneYearTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to parallelepiped paving.
        /// </summary>
        public static string txtRWParallelepipedPaving {
            get {
                return ResourceManager.GetString("txtRWParallelepipedPaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rainwater Intensity.
        /// </summary>
        public static string txtRWRainwaterIntensity {
            get {
                return ResourceManager.GetString("txtRWRainwaterIntensity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to rectangular.
        /// </summary>
        public static string txtRWRectangular {
            get {
                return ResourceManager.GetString("txtRWRectangular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string txtRWRemove {
            get {
                return ResourceManager.GetString("txtRWRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return Time (years).
        /// </summary>
        public static string txtRWReturnTime {
            get {
                return ResourceManager.GetString("txtRWReturnTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roof.
        /// </summary>
        public static string txtRWRoof {
            get {
                return ResourceManager.GetString("txtRWRoof", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to classical.
        /// </summary>
        public static string txtRWRoundedCorner {
            get {
                return ResourceManager.GetString("txtRWRoundedCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run-off Coefficient (C).
        /// </summary>
        public static string txtRWRunoff {
            get {
                return ResourceManager.GetString("txtRWRunoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sandy soils lawn.
        /// </summary>
        public static string txtRWSandySoilsLawn {
            get {
                return ResourceManager.GetString("txtRWSandySoilsLawn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string txtRWSelect {
            get {
                return ResourceManager.GetString("txtRWSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the surface type.
        ///.
        /// </summary>
        public static string txtRWSelectSurfaceType {
            get {
                return ResourceManager.GetString("txtRWSelectSurfaceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to semicircular.
        /// </summary>
        public static string txtRWSemicircular {
            get {
                return ResourceManager.GetString("txtRWSemicircular", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slanting surface.
        /// </summary>
        public static string txtRWSlantingSurface {
            get {
                return ResourceManager.GetString("txtRWSlantingSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slanting trapezoidal surface.
        /// </summary>
        public static string txtRWSlantingTrapezoidSurface {
            get {
                return ResourceManager.GetString("txtRWSlantingTrapezoidSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slanting Triangular Surface.
        /// </summary>
        public static string txtRWSlantingTriangularSurface {
            get {
                return ResourceManager.GetString("txtRWSlantingTriangularSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to slope.
        /// </summary>
        public static string txtRWSlope {
            get {
                return ResourceManager.GetString("txtRWSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notice to the special coefficient. According to NBR 10844 section 3.8.3.1.2, special patterns may have more criterious project analyses. Using &apos;special&apos; needs an engineering memorandum..
        /// </summary>
        public static string txtRWSpecialTooltip {
            get {
                return ResourceManager.GetString("txtRWSpecialTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to THROUGHPUT (m³/s)............ {0}
        ///.
        /// </summary>
        public static string txtRWThroughput {
            get {
                return ResourceManager.GetString("txtRWThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow (m³/s):.
        /// </summary>
        public static string txtRWThroughputDisplayName {
            get {
                return ResourceManager.GetString("txtRWThroughputDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Twenty-five Years.
        /// </summary>
        public static string txtRWTwentyFiveYears {
            get {
                return ResourceManager.GetString("txtRWTwentyFiveYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City which twenty-five-year rain intensity occurs.
        ///Twenty-five years is the typical final prediction timeframe for main pluvial system..
        /// </summary>
        public static string txtRWTwentyFiveYearsTooltip {
            get {
                return ResourceManager.GetString("txtRWTwentyFiveYearsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two opposed vertical flat surfaces.
        /// </summary>
        public static string txtRWTwoOpposedVerticalFlatSurfaces {
            get {
                return ResourceManager.GetString("txtRWTwoOpposedVerticalFlatSurfaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two opposed vertical surfaces (duplicate area).
        /// </summary>
        public static string txtRWTwoOpposedVerticalFlatSurfacesDouble {
            get {
                return ResourceManager.GetString("txtRWTwoOpposedVerticalFlatSurfacesDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two adjacent perpendicular vertical surfaces.
        /// </summary>
        public static string txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces {
            get {
                return ResourceManager.GetString("txtRWTwoVerticalAdjacentPerpendicularFlatSurfaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical conductor length (m):.
        /// </summary>
        public static string txtRWVerticalConductorLengthM {
            get {
                return ResourceManager.GetString("txtRWVerticalConductorLengthM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gutter width (m):.
        /// </summary>
        public static string txtRWWidthM {
            get {
                return ResourceManager.GetString("txtRWWidthM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRAVAFEN C&amp;D - Rainwater Calculation Wizard.
        /// </summary>
        public static string txtRWWizardMainWindow {
            get {
                return ResourceManager.GetString("txtRWWizardMainWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angstroms.
        /// </summary>
        public static string txtSCAngstroms {
            get {
                return ResourceManager.GetString("txtSCAngstroms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Astronomical.
        /// </summary>
        public static string txtSCAstronomical {
            get {
                return ResourceManager.GetString("txtSCAstronomical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Centimeters.
        /// </summary>
        public static string txtSCCentimeters {
            get {
                return ResourceManager.GetString("txtSCCentimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimeters.
        /// </summary>
        public static string txtSCDecimeters {
            get {
                return ResourceManager.GetString("txtSCDecimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dekameters.
        /// </summary>
        public static string txtSCDekameters {
            get {
                return ResourceManager.GetString("txtSCDekameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feet.
        /// </summary>
        public static string txtSCFeet {
            get {
                return ResourceManager.GetString("txtSCFeet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gigameters.
        /// </summary>
        public static string txtSCGigameters {
            get {
                return ResourceManager.GetString("txtSCGigameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hectometers.
        /// </summary>
        public static string txtSCHectometers {
            get {
                return ResourceManager.GetString("txtSCHectometers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inches.
        /// </summary>
        public static string txtSCInches {
            get {
                return ResourceManager.GetString("txtSCInches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kilometers.
        /// </summary>
        public static string txtSCKilometers {
            get {
                return ResourceManager.GetString("txtSCKilometers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Light Years.
        /// </summary>
        public static string txtSCLightYears {
            get {
                return ResourceManager.GetString("txtSCLightYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meters.
        /// </summary>
        public static string txtSCMeters {
            get {
                return ResourceManager.GetString("txtSCMeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MicroInches.
        /// </summary>
        public static string txtSCMicroInches {
            get {
                return ResourceManager.GetString("txtSCMicroInches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microns.
        /// </summary>
        public static string txtSCMicrons {
            get {
                return ResourceManager.GetString("txtSCMicrons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Miles.
        /// </summary>
        public static string txtSCMiles {
            get {
                return ResourceManager.GetString("txtSCMiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Millimeters.
        /// </summary>
        public static string txtSCMillimeters {
            get {
                return ResourceManager.GetString("txtSCMillimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mils.
        /// </summary>
        public static string txtSCMils {
            get {
                return ResourceManager.GetString("txtSCMils", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nanometers.
        /// </summary>
        public static string txtSCNanometers {
            get {
                return ResourceManager.GetString("txtSCNanometers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parsecs.
        /// </summary>
        public static string txtSCParsecs {
            get {
                return ResourceManager.GetString("txtSCParsecs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Scales.
        /// </summary>
        public static string txtSCProjectScale {
            get {
                return ResourceManager.GetString("txtSCProjectScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale:.
        /// </summary>
        public static string txtSCTitle {
            get {
                return ResourceManager.GetString("txtSCTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unitless.
        /// </summary>
        public static string txtSCUndefined {
            get {
                return ResourceManager.GetString("txtSCUndefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yards.
        /// </summary>
        public static string txtSCYards {
            get {
                return ResourceManager.GetString("txtSCYards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading Package...
        ///Downloaded {0} files of {1}.
        /// </summary>
        public static string UpdateForm_UpdateStatus_DownloadingPackage {
            get {
                return ResourceManager.GetString("UpdateForm_UpdateStatus_DownloadingPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Working in the Update Package...
        ///
        ///Analyzed directories: {0}
        ///Analyzed files: {1}.
        /// </summary>
        public static string UpdateForm_UpdateStatus_GeneratingPackage {
            get {
                return ResourceManager.GetString("UpdateForm_UpdateStatus_GeneratingPackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized address of the product information page.
        /// </summary>
        public static string urlWhatIs {
            get {
                return ResourceManager.GetString("urlWhatIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap user {
            get {
                object obj = ResourceManager.GetObject("user", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
