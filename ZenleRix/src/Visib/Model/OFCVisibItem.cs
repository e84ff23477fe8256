/*
 * Holds one visibility entry that belongs to an OFCVisib parent: a category, a name key, an
 * enabled flag and a chosen layer and text style, picked from lists the parent supplies. The
 * public setters store the value through the matching Set method, which marks the item modified
 * and raises PropertyChanged, and then raise the static OnVisibItemModified event shared by every
 * instance. The Set methods can be called directly to change the state without that static event.
 * Setting IsModified passes the flag up to the parent. Four electrical names count as especial,
 * which keeps them enabled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.Interface.AutoCAD;
using ZenleRix.Properties;

namespace ZenleRix.Visib.Model
{
    public class OFCVisibItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Handler shape for the static event; it receives the changed item and the name of the
        /// public property whose setter raised it.
        /// </summary>
        public delegate void VisibModified(OFCVisibItem sender, string sPropName);

        /// <summary>
        /// Static, so one subscription hears changes from every item in every set. It is raised
        /// only by the public setters of IsVisbItemEnabled, oAcadLayer and oAcadTextStyle, after
        /// the change has already been stored.
        /// </summary>
        public static event VisibModified OnVisibItemModified;

        #region Fields
        private VisibItemCategory _nCategory;
        private string            _sVisibName;
        private AcadLayer         _oAcadLayer;
        private AcadTextStyle     _oAcadTextStyle;
        private bool              _bIsEnabled;
        /// <summary>
        /// The owning set; IsModified writes its own flag through to this object.
        /// </summary>
        private OFCVisib          _oParent;
        private bool              _bIsModified;
        /// <summary>
        /// Both lists are taken from the parent once at construction and kept; the selected layer
        /// and text style are always looked up in these lists.
        /// </summary>
        private AcadTextStyles    _lstTextStyles;
        private AcadLayers        _lstLayers;
        #endregion




        #region Constructors
        /// <summary>
        /// Resolves the two ObjectIds against the parent's lists. When no entry has a matching id,
        /// the layer or text style field stays null. When several entries match, the first one is
        /// used. The new item starts unmodified and raises no events.
        /// </summary>
        public OFCVisibItem (ref OFCVisib oParent, VisibItemCategory nCategory, string sVisibName, ObjectId objIdLayer, ObjectId objIdTextStyle, bool bIsEnabled)
        {
            _oParent    = oParent;
            _nCategory  = nCategory;
            _sVisibName = sVisibName;
            _bIsEnabled = bIsEnabled;

            _lstLayers                         = oParent.ListAcadLayers;
            // Matches layers by LID against the requested ObjectId.
            IEnumerable<AcadLayer> lstLayer    = _lstLayers.Where(l => l.LID == objIdLayer);

            if (lstLayer != null && lstLayer.Count() > 0)
            {
                _oAcadLayer = lstLayer.First();
            }

            _lstTextStyles                            = oParent.LstTextStyles;
            // Same lookup for text styles, matched by TID.
            IEnumerable<AcadTextStyle> lstTextStyle   = _lstTextStyles.Where(l => l.TID == objIdTextStyle);

            if (lstTextStyle != null && lstTextStyle.Count() > 0)
            {
                _oAcadTextStyle = lstTextStyle.First();
            }

            _bIsModified = false;
        }


        /// <summary>
        /// Used only by Copy, which overwrites every field afterwards. First() throws if the
        /// parent's layer list or text style list is empty, so a copy needs at least one entry in
        /// each list even though these defaults are discarded.
        /// </summary>
        private OFCVisibItem (ref OFCVisib oParent)
        {
            _oParent    = oParent;
            _nCategory  = VisibItemCategory.vcCAD_Generic;
            _sVisibName = string.Empty;
            _bIsEnabled = false;

            _lstLayers  = oParent.ListAcadLayers;
            _oAcadLayer = _lstLayers.First();

            _lstTextStyles  = oParent.LstTextStyles;
            _oAcadTextStyle = _lstTextStyles.First();

            _bIsModified = false;
        }
        #endregion




        #region Public Properties
        /// <summary>
        /// Changing the category does not mark the item modified and raises no event.
        /// </summary>
        public VisibItemCategory Category
        {
            get
            {
                return _nCategory;
            }
            set
            {
                if (_nCategory != value)
                {
                    _nCategory = value;      
                }
            }
        }


        /// <summary>
        /// Maps the category to its localized resource text; any value without a case yields an
        /// empty string.
        /// </summary>
        public string CategoryName
        {
            get
            {
                string sCategoryName = string.Empty;

                switch (Category)
                {
                    case VisibItemCategory.vcCAD_Generic: sCategoryName      = Resources.txt_vcCAD_Generic;         break;
                    case VisibItemCategory.vcMEP_Mechanical: sCategoryName   = Resources.txt_vcMEP_Mechanical;      break;
                    case VisibItemCategory.vcMEP_Electrical: sCategoryName   = Resources.txt_vcMEP_Electrical;      break;
                    case VisibItemCategory.vcMEP_Plumbing: sCategoryName     = Resources.txt_vcMEP_Plumbing;        break;
                    case VisibItemCategory.vcAEC_Architecture: sCategoryName = Resources.txt_vcAEC_Architecture;    break;
                    case VisibItemCategory.vcAEC_Engineering: sCategoryName  = Resources.txt_vcAEC_Engineering;     break;
                    case VisibItemCategory.vcAEC_Construction: sCategoryName = Resources.txt_vcAEC_Construction;    break;
                    default: break;
                }

                return sCategoryName;
            }
        }


        /// <summary>
        /// Setting true or false is passed on to the parent's IsModified, so clearing one item also
        /// clears the parent's flag. PropertyChanged is raised only when a parent exists.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return _bIsModified;
            }
            set
            {
                if (_bIsModified != value)
                {
                    _bIsModified = value;

                    if (_oParent != null)
                    {
                        _oParent.IsModified = value;
                        FirePropertyChanged("IsModified");
                    }
                }
            }
        }


        public bool IsVisbItemEnabled
        {
            get
            {
                return _bIsEnabled;
            }

            // The check compares against the requested value, before the especial rule is applied.
            // For an enabled especial item, setting false passes the check, SetIsVisbItemEnabled
            // leaves the flag at true, and the static event is still raised.
            set
            {
                if (_bIsEnabled != value)
                {
                    SetIsVisbItemEnabled(value);

                    if (OFCVisibItem.OnVisibItemModified != null)
                    {
                        OFCVisibItem.OnVisibItemModified(this, "IsVisbItemEnabled");
                    }
                }
            }
        }


        /// <summary>
        /// Changes the flag, marks the item and its parent modified, and raises PropertyChanged,
        /// but does not raise the static event. Example: a PANEL_ENTITY item built with bIsEnabled
        /// false, called with false, is switched to true and marked modified.
        /// </summary>
        public void SetIsVisbItemEnabled (bool bEnabled)
        {
            //Force Enabled the electrical especial items.
            if (IsEspecial) bEnabled = true;

            if (_bIsEnabled != bEnabled)
            {
                _bIsEnabled = bEnabled;
                IsModified  = true;

                FirePropertyChanged("IsVisbItemEnabled");
            }
        }


        public AcadLayer oAcadLayer
        {
            get
            {
                return _oAcadLayer;
            }

            // Runs SetoAcadLayer first, so static subscribers already see the new layer,
            // IsModified true and PropertyChanged raised.
            set
            {
                if (_oAcadLayer != value)
                {
                    SetoAcadLayer(value);

                    if (OFCVisibItem.OnVisibItemModified != null)
                    {
                        OFCVisibItem.OnVisibItemModified(this, "oAcadLayer");
                    }
                }
            }
        }


        /// <summary>
        /// Accepts any layer, including null or one that is not in ListAcadLayers; the !=
        /// comparison decides whether anything happens.
        /// </summary>
        public void SetoAcadLayer (AcadLayer oLayer)
        {
            if (_oAcadLayer != oLayer)
            {
                _oAcadLayer = oLayer;
                IsModified  = true;

                FirePropertyChanged("oAcadLayer");
            }
        }


        public AcadTextStyle oAcadTextStyle
        {
            get
            {
                return _oAcadTextStyle;
            }

            // Same order as the layer setter: the value is stored and PropertyChanged is raised
            // before the static event.
            set
            {
                if (_oAcadTextStyle != value)
                {
                    SetoAcadTextStyle(value);

                    if (OFCVisibItem.OnVisibItemModified != null)
                    {
                        OFCVisibItem.OnVisibItemModified(this, "oAcadTextStyle");
                    }
                }
            }
        }


        /// <summary>
        /// Like SetoAcadLayer, this stores the style, marks the item modified and raises
        /// PropertyChanged, with no static event.
        /// </summary>
        public void SetoAcadTextStyle (AcadTextStyle oTextStyle)
        {
            if (_oAcadTextStyle != oTextStyle)
            {
                _oAcadTextStyle = oTextStyle;
                IsModified      = true;

                FirePropertyChanged("oAcadTextStyle");
            }
        }


        public string VisibName
        {
            // Turns a null name into an empty string, so readers such as VisibNameLocal and
            // IsEspecial never receive null.
            get
            {
                if (_sVisibName == null) _sVisibName = string.Empty;
                return _sVisibName;
            }
            // Renaming raises no event and leaves IsModified unchanged, even though the name
            // decides IsEspecial and the localized text.
            set
            {
                if (_sVisibName != value)
                {
                    _sVisibName = value;
                }
            }
        }


        /// <summary>
        /// Looks up the display text by the exact, case-sensitive name key. The regions only group
        /// the keys; the item's Category is not checked. An unknown key yields an empty string.
        /// </summary>
        public string VisibNameLocal
        {
            get
            {
                string sVisibNameLocal = string.Empty;

                switch (VisibName)
                {
                    #region vcCAD_Generic
                    case "LOCAL_SYSTEM": sVisibNameLocal               = Resources.txt_vcCAD_Generic_LOCAL_SYSTEM;                break;
                    case "PART_NUMBER": sVisibNameLocal                = Resources.txt_vcCAD_Generic_PART_NUMBER;                 break;
                    case "PART_NUMBER_MIRROR": sVisibNameLocal         = Resources.txt_vcCAD_Generic_PART_NUMBER_MIRROR;          break;
                    case "DESCRIPTION": sVisibNameLocal                = Resources.txt_vcCAD_Generic_DESCRIPTION;                 break;
                    case "DESCRIPTION_MIRROR": sVisibNameLocal         = Resources.txt_vcCAD_Generic_DESCRIPTION_MIRROR;          break;
                    case "XDATA": sVisibNameLocal                      = Resources.txt_vcCAD_Generic_XDATA;                       break;
                    case "FILL_2DGEOMETRY": sVisibNameLocal            = Resources.txt_vcCAD_Generic_FILL_2DGEOMETRY;             break;
                    case "3D_SOLID": sVisibNameLocal                   = Resources.txt_vcCAD_Generic_3D_SOLID;                    break;
                    case "ENTITY_RULERS": sVisibNameLocal              = Resources.txt_vcCAD_Generic_ENTITY_RULERS;               break;
                    case "COMPONENT_TEXT": sVisibNameLocal             = Resources.txt_vcCAD_Generic_COMPONENT_TEXT;              break;
                    case "AUTO_DIMENSION": sVisibNameLocal             = Resources.txt_vcCAD_Generic_AUTO_DIMENSION;              break;
                    case "ROTATE_TEXTS": sVisibNameLocal               = Resources.txt_vcCAD_Generic_ROTATE_TEXTS;                break;
                    case "2D": sVisibNameLocal                         = Resources.txt_vcCAD_Generic_2D;                          break;
                    case "AUTHOR_LIBRARY": sVisibNameLocal             = Resources.txt_vcCAD_Generic_AUTHOR_LIBRARY;              break;
                    case "KEYNOTE": sVisibNameLocal                    = Resources.txt_vcCAD_Generic_KEYNOTE;                     break;
                    #endregion

                    #region vcMEP_Plumbing
                    case "FLOW": sVisibNameLocal                       = Resources.txt_vcMEP_Plumbing_FLOW;                       break;
                    case "PIPE_DIAMETER": sVisibNameLocal              = Resources.txt_vcMEP_Plumbing_PIPE_DIAMETER;              break;
                    case "SLOPE": sVisibNameLocal                      = Resources.txt_vcMEP_Plumbing_SLOPE;                      break;
                    case "WATERCOLUMN": sVisibNameLocal                = Resources.txt_vcMEP_Plumbing_WATERCOLUMN;                break;
                    case "SEGMENT": sVisibNameLocal                    = Resources.txt_vcMEP_Plumbing_SEGMENT;                    break;
                    case "DATACALC": sVisibNameLocal                   = Resources.txt_vcMEP_Plumbing_DATACALC;                   break;
                    case "ELEVATION": sVisibNameLocal                  = Resources.txt_vcMEP_Plumbing_ELEVATION;                  break;
                    #endregion

                    #region vcAEC_Architecture
                    case "GROUP": sVisibNameLocal                      = Resources.txt_vcAEC_Architecture_GROUP;                  break;
                    case "FINISHES": sVisibNameLocal                   = Resources.txt_vcAEC_Architecture_FINISHES;               break;
                    case "COLOR_BY_FINISH": sVisibNameLocal            = Resources.txt_vcAEC_Architecture_COLOR_BY_FINISH;        break;
                    case "OBJECT_PHASE": sVisibNameLocal               = Resources.txt_vcAEC_Architecture_OBJECT_PHASE;           break;
                    case "COMPONENT_PART_GROUP": sVisibNameLocal       = Resources.txt_vcAEC_Architecture_COMPONENT_PART_GROUP;   break;
                    #endregion

                    #region vcMEP_Electrical
                    case "SWITCH_COMMAND_TEXT": sVisibNameLocal        = Resources.txt_vcMEP_Electrical_SWITCH_COMMAND_TEXT;      break;
                    case "LIGHT_COMMAND_TEXT": sVisibNameLocal         = Resources.txt_vcMEP_Electrical_LIGHT_COMMAND_TEXT;       break;
                    case "LIGHT_POWER_TEXT": sVisibNameLocal           = Resources.txt_vcMEP_Electrical_LIGHT_POWER_TEXT;         break;
                    case "LIGHT_CIRCUIT_TEXT": sVisibNameLocal         = Resources.txt_vcMEP_Electrical_LIGHT_CIRCUIT_TEXT;       break;
                    case "OUTLET_POWER_TEXT": sVisibNameLocal          = Resources.txt_vcMEP_Electrical_OUTLET_POWER_TEXT;        break;
                    case "OUTLET_CIRCUIT_TEXT" : sVisibNameLocal       = Resources.txt_vcMEP_Electrical_OUTLET_CIRCUIT_TEXT;      break;
                    case "WIRE_PHASE": sVisibNameLocal                 = Resources.txt_vcMEP_Electrical_WIRE_PHASE;               break;
                    case "WIRE_NEUTRAL": sVisibNameLocal               = Resources.txt_vcMEP_Electrical_WIRE_NEUTRAL;             break;
                    case "WIRE_GROUND": sVisibNameLocal                = Resources.txt_vcMEP_Electrical_WIRE_GROUND;              break;
                    case "WIRE_RETURN": sVisibNameLocal                = Resources.txt_vcMEP_Electrical_WIRE_RETURN;              break;
                    case "WIRE_COMMAND_TEXT": sVisibNameLocal          = Resources.txt_vcMEP_Electrical_WIRE_COMMAND_TEXT;        break;
                    case "WIRE_CIRCUIT_TEXT": sVisibNameLocal          = Resources.txt_vcMEP_Electrical_WIRE_CIRCUIT_TEXT;        break;
                    case "WIRE_DIAMETER_TEXT": sVisibNameLocal         = Resources.txt_vcMEP_Electrical_WIRE_DIAMETER_TEXT;       break;
                    case "CONDUIT_DIAMETER_TEXT": sVisibNameLocal      = Resources.txt_vcMEP_Electrical_CONDUIT_DIAMETER_TEXT;    break;
                    case "WIRE_CONDUIT_LEADER": sVisibNameLocal        = Resources.txt_vcMEP_Electrical_WIRE_CONDUIT_LEADER;      break;
                    case "CONDUIT_ANNOTATION_CIRCLE": sVisibNameLocal  = Resources.txt_vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE; break;
                    case "CONDUIT_ANNOTATION_TEXT": sVisibNameLocal    = Resources.txt_vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT;  break;
                    case "LIGHT_ENTITY": sVisibNameLocal               = Resources.txt_vcMEP_Electrical_LIGHT_ENTITY;             break;
                    case "SWITCH_ENTITY": sVisibNameLocal              = Resources.txt_vcMEP_Electrical_SWITCH_ENTITY;            break;
                    case "PANEL_ENTITY": sVisibNameLocal               = Resources.txt_vcMEP_Electrical_PANEL_ENTITY;             break;
                    case "OUTLET_ENTITY": sVisibNameLocal              = Resources.txt_vcMEP_Electrical_OUTLET_ENTITY;            break;
                    #endregion

                    default: break;
                }

                return sVisibNameLocal;
            }
        }


        /// <summary>
        /// Returns the same collection object the parent supplied at construction.
        /// </summary>
        public AcadTextStyles LstTextStyles
        {
            get
            {
                return _lstTextStyles;
            }
        }


        public AcadLayers ListAcadLayers
        {
            get
            {
                return _lstLayers;
            }
        }


        /// <summary>
        /// True only for the four entity names below. Such items are forced to stay enabled and
        /// report IsCmbTextStyleEnabled as false.
        /// </summary>
        public bool IsEspecial
        {
            get
            {
                if (VisibName == "LIGHT_ENTITY" ||
                    VisibName == "SWITCH_ENTITY" ||
                    VisibName == "PANEL_ENTITY" ||
                    VisibName == "OUTLET_ENTITY")
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// The inverse of IsEspecial; false for the four entity names.
        /// </summary>
        public bool IsCmbTextStyleEnabled
        {
            get
            {
                return !IsEspecial;
            }
        }
        #endregion




        #region Public Static Functions
        /// <summary>
        /// Copies an item into another set. The layer and text style are matched by id in the
        /// target set's lists, so the copy refers to that set's objects. A layer or text style the
        /// source lacks stays null in the copy; it throws if the target set lacks a matching id.
        /// The copy starts unmodified and nothing is notified.
        /// </summary>
        public static OFCVisibItem Copy (OFCVisibItem oSourceVisibItem, ref OFCVisib oParent)
        {
            // Starts from the parent-bound defaults, then overwrites every field directly, so no
            // setter runs and no event is raised.
            OFCVisibItem oTargetVisibItem = new OFCVisibItem(ref oParent);

            oTargetVisibItem._nCategory  = oSourceVisibItem._nCategory;
            // The flag is copied as it stands, so the especial rule in SetIsVisbItemEnabled is not
            // applied here.
            oTargetVisibItem._bIsEnabled = oSourceVisibItem._bIsEnabled;
            // string.Copy gives the copy its own string instance with the same text.
            oTargetVisibItem._sVisibName = string.Copy(oSourceVisibItem._sVisibName);

            // First() after Where is what throws when the target list has no matching LID or TID.
            oTargetVisibItem._oAcadLayer = oSourceVisibItem._oAcadLayer == null ? null : oTargetVisibItem.ListAcadLayers.Where(l => l.LID == oSourceVisibItem._oAcadLayer.LID).First();
            oTargetVisibItem._oAcadTextStyle = oSourceVisibItem._oAcadTextStyle == null ? null : oTargetVisibItem.LstTextStyles.Where(t => t.TID == oSourceVisibItem._oAcadTextStyle.TID).First();

            return oTargetVisibItem;
        }
        #endregion




        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the instance event only when it has subscribers. The Set methods call it after
        /// the field has changed, so handlers read the new value.
        /// </summary>
        protected void FirePropertyChanged (string sPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion
    }
}
