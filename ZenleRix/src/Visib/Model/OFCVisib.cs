/*
 * Models one named visibility configuration for data binding. It holds a name, items keyed by
 * string, an ObjectId (NODObjId), flags for default, current, editing and modified state, and
 * lazily created text style and layer lists. Setters for Name, IsEditing, IsCurrent and IsModified
 * raise PropertyChanged only when the value actually changes, including for the derived display
 * strings, so bound views refresh. IsValidName is a standalone check for candidate names, and Copy
 * builds a duplicate whose ObjectId is cleared.
 */
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.Interface.AutoCAD;
using ZenleRix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenleRix.Visib.Model
{
#pragma warning disable 67
    public class OFCVisib : INotifyPropertyChanged
#pragma warning restore 67
    {
        #region :: Variables ::
        private String _sName;

        /// <summary>
        /// Created on first read of Items; the Items setter can also replace it wholesale.
        /// </summary>
        private Dictionary<string, OFCVisibItem> _dictItems = null;

        /// <summary>
        /// ObjectId.Null until assigned; Copy resets it on the duplicate.
        /// </summary>
        private ObjectId _NODObjId = ObjectId.Null;

        private Boolean _bIsDefault = false;

        private Boolean _bIsCurrent = false;

        private Boolean _bIsEditing = false;

        private Boolean _bIsModified = false;

        private AcadTextStyles _lstTextStyles = null;

        private AcadLayers _lstLayers = null;

        #endregion

        #region :: Constructors ::

        public OFCVisib()
        {
            _bIsModified = false;
            _sName = String.Empty;
            _NODObjId = ObjectId.Null;
            _bIsDefault = false;
            _bIsCurrent = false;
            _lstLayers = null;
            _lstTextStyles = null;
        }
        #endregion

        #region :: Properties ::

        public AcadTextStyles LstTextStyles
        {
            get
            {
                // Created on first access, so this property never returns null; ListAcadLayers
                // works the same way.
                if (_lstTextStyles == null)
                {
                    _lstTextStyles = new AcadTextStyles();
                }
                return _lstTextStyles;
            }
        }

        public AcadLayers ListAcadLayers
        {
            get
            {
                if (_lstLayers == null)
                {
                    _lstLayers = new AcadLayers();
                }
                return _lstLayers;
            }
        }

        public Boolean IsEditing
        {
            get { return _bIsEditing; }
            set
            {
                if (_bIsEditing != value)
                {
                    _bIsEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        public String Name
        {
            get { return _sName; }
            set
            {
                if (_sName != value)
                {
                    _sName = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public String ShowName
        {
            get
            {
                // Only the exact name "Default" (case-sensitive) is replaced by the localized
                // resource text. The setter writes Name, so editing a shown label renames the
                // configuration to the edited text.
                if (!Name.Equals("Default", StringComparison.InvariantCulture))
                    return Name;
                else
                    return ZenleRix.Properties.Resources.txtDefaultVisib;
            }
            set
            {
                Name = value;
            }
        }

        public Dictionary<string, OFCVisibItem> Items
        {
            get
            {
                if (_dictItems == null)
                {
                    _dictItems = new Dictionary<string, OFCVisibItem>();
                }
                return _dictItems;
            }
            set
            {
                // Assigning null is allowed: the next read creates a new empty dictionary.
                _dictItems = value;
            }
        }


        public ObjectId NODObjId
        {
            get { return _NODObjId; }
            // Changes here raise no PropertyChanged, as with IsDefault.
            set
            {
                if (_NODObjId != value)
                {
                    _NODObjId = value;
                }
            }
        }

        public Boolean IsDefault
        {
            get
            {
                return _bIsDefault;
            }
            set
            {
                if (_bIsDefault != value)
                {
                    _bIsDefault = value;
                }
            }
        }

        public Boolean IsCurrent
        {
            get { return _bIsCurrent; }
            set
            {
                if (_bIsCurrent != value)
                {
                    _bIsCurrent = value;
                    // Notifies under IsCurrentVisib, the "Visible"/"Hidden" string derived from
                    // this flag, so a view showing that text updates.
                    OnPropertyChanged("IsCurrentVisib");
                }
            }
        }

        public String IsCurrentVisib
        {
            get
            {
                return IsCurrent ? "Visible" : "Hidden";
            }
        }

        public Boolean IsModified
        {
            get { return _bIsModified; }
            set
            {
                if (_bIsModified != value)
                {
                    _bIsModified = value;
                    OnPropertyChanged("IsModified");
                    // VisibForeColor is derived from IsModified, so its change is announced too: a
                    // modified configuration shows "Red", otherwise "Black".
                    OnPropertyChanged("VisibForeColor");
                }
            }
        }

        public String VisibForeColor
        {
            get
            {
                return IsModified ? "Red" : "Black";
            }
        }

        #endregion

        #region :: Public Methods ::

        /// <summary>
        /// Accepts names made of ASCII letters, digits, '.', '_' and '-', with spaces allowed
        /// anywhere except at the start. Examples: "Plan 1" and "Plan 1 " pass; " Plan", "", null
        /// and "Plán" fail.
        /// </summary>
        public static bool IsValidName(String sName)
        {
            bool _bIsValid = true;
            if (String.IsNullOrEmpty(sName))
            {
                _bIsValid = false;
            }
            else if (!sName.TrimStart().Equals(sName))
            {
                _bIsValid = false;
            }

            // Comprobar que no esta vacio
            else if (sName.Replace(" ", "").Length == 0)
            {
                _bIsValid = false;
            }
            else
            {
                // Spaces are removed before the scan, so only the remaining characters must be in
                // the allowed set; any other character, such as a tab, ends the scan with false.
                string sNameOFC = sName.Replace(" ", "");
                foreach (char aux in sNameOFC)
                {
                    if ((aux >= '0' && aux <= '9')
                        || (aux >= 'A' && aux <= 'Z')
                        || (aux >= 'a' && aux <= 'z')
                        || aux == '.' || aux == '_' || aux == '-')
                    {
                        continue;
                    }
                    else
                    {
                        _bIsValid = false;
                        break;
                    }
                }
            }
            return _bIsValid;
        }

        /// <summary>
        /// Copies the items and name into a new instance, passing each item to OFCVisibItem.Copy
        /// with the new owner by ref. Flags and the lazily created lists are not copied, so the
        /// copy starts not default, not current and not modified. objSource must not be null.
        /// </summary>
        public static OFCVisib Copy(OFCVisib objSource)
        {
            OFCVisib objResult = new OFCVisib();
            foreach (KeyValuePair<string, OFCVisibItem> x in objSource.Items)
            {
                objResult.Items.Add(x.Key, OFCVisibItem.Copy(x.Value, ref objResult));
            }

            objResult.NODObjId = ObjectId.Null;
            // Written to the field directly, so no PropertyChanged is raised for the copy's name.
            objResult._sName = String.Copy(objSource._sName);
            return objResult;
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region :: INotifyPropertyChanged Members ::

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local once, so it cannot become null between the check
            // and the call if the last subscriber is removed on another thread.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
