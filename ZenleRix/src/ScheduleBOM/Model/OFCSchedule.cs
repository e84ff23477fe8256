/*
 * Holds one schedule definition for a drawing: its name, category classes, the columns shown
 * (Fields) with sort and group lists derived from them, the selected entity ids, the resulting
 * rows and keynote settings, and it raises change notifications for bound properties. Assigning
 * Fields keeps SortFields and GroupFields in step with it. Assigning Items runs a pipeline: sort
 * the rows, flatten them, optionally merge them into grouped rows keyed by group-by values, sort
 * those, number them and put the item number into keynotes. Grouped rows count their members in
 * the quantity field, sum Qt.Factor and show "(var.)" where members disagree. GroupByParentGUID
 * rebuilds a hierarchy from the GUID and Parent GUID fields before handing it to Items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Collections;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.Interface.ScheduleBOM.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.ScheduleBOM.Model
{
    /// <summary>
    /// Derived state such as the sort list, group list and grouped rows is recomputed only by
    /// property setters and the Do... methods, so changing a list in place (for example Fields.Add)
    /// leaves those lists as they were until a setter or DoGroupItems runs again.
    /// </summary>
    public class OFCSchedule : INotifyPropertyChanged
    {
        private const string CONST_S_FIELD_PARENT_GUID = "Parent GUID";
        private const string CONST_S_FIELD_GUID = "GUID";
        /// <summary>
        /// Placeholder that a grouped row shows for a field whose member rows hold different
        /// values.
        /// </summary>
        private static string STR_VAR_VALUE = "(var.)";

        #region Fields
        private string _sName;
        private bool _bUserHasDefinedName;
        private BRAVAFENScheduleProductFilterView _eProductFilter;
        private OFCScheduleCategory _objCategory;
        private List<OFCScheduleField> _lstFields;
        private List<OFCScheduleField> _lstSourceFields;
        private List<OFCScheduleField> _lstGroupFields;
        private List<OFCScheduleField> _lstSortFields;
        private ObjectIdCollection _colEntities;
        private List<OFCScheduleItem> _lstItems;
        private ObjectId _objTableId;
        /// <summary>
        /// Flat list of rows after grouping, sorting and numbering; it stays null until
        /// DoGroupItems runs, which the NonHierarchicalGroups getter triggers when needed.
        /// </summary>
        private List<OFCScheduleItem> _lstNHGroupItems;
        private string _strTableStyleKey;
        private bool _bAutoUpdate;
        private Dictionary<string, int> _dictCountTypical;
        private bool _bIsDefault;
        private BRAVAFENScheduleSelectionType _eSelectionType;
        private string _sGroupDep;
        private Point3d _ptSel1stCorner;
        private Point3d _ptSel2ndCorner;
        private string _sKeynoteText;
        private bool _bKeynoteVisible;
        private bool _bUseLeaderInKeynote;
        private string _sKeynoteColor;
        private BRAVAFENScheduleTagType _eKeynoteTag;
        private bool _bIsEditing;
        #endregion

        #region Construtor
        public OFCSchedule()
        {
            ctorOFCSchedule();
        }

        /// <summary>
        /// Sets every field the other members read without a null check, such as the name, category
        /// and count dictionary; list fields stay null and are created lazily by their getters.
        /// </summary>
        private void ctorOFCSchedule()
        {
            this._sName = string.Empty;
            this._bUserHasDefinedName = false;
            this._objTableId = ObjectId.Null;
            this._bAutoUpdate = false;
            this._dictCountTypical = new Dictionary<string, int>();
            this._bIsDefault = false;
            // By default, receive own components and special products
            this._eProductFilter = BRAVAFENScheduleProductFilterView.None | BRAVAFENScheduleProductFilterView.Special;
            this._sGroupDep = string.Empty;
            this._eSelectionType = BRAVAFENScheduleSelectionType.None;
            this._objCategory = new OFCScheduleCategory();
            this._sKeynoteText = "";
            this._bKeynoteVisible = false;
            this._bUseLeaderInKeynote = true;
            this._sKeynoteColor = "1";
            this._eKeynoteTag = BRAVAFENScheduleTagType.Circle;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Both notifications are raised because ShowName reads the same backing field.
        /// </summary>
        public string Name
        {
            get { return this._sName; }
            set
            {
                this._sName = value;
                this.OnPropertyChanged("Name");
                this.OnPropertyChanged("ShowName");
            }
        }

        /// <summary>
        /// For a default schedule the displayed name is the localized resource text whatever _sName
        /// holds; the setter writes _sName directly and never triggers automatic renaming.
        /// </summary>
        public string ShowName
        {
            get
            {
                if (IsDefault)
                {
                    // For localization
                    return Properties.Resources.dlgBomDefaultScheduleName;
                }

                return _sName;
            }
            set
            {
                _sName = value;
                OnPropertyChanged("ShowName");
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Read by CanSetNameInternally; once it is true, assigning Category or GroupDep no longer
        /// renames the schedule.
        /// </summary>
        public bool UserHasDefinedName
        {
            get { return _bUserHasDefinedName; }
            set { _bUserHasDefinedName = true; }
        }

        public string TableStyleKey
        {
            get { return _strTableStyleKey; }
            set { _strTableStyleKey = value; }
        }

        /// <summary>
        /// Returns only the names of category classes whose InheritType is Entity; for a default
        /// schedule a block reference class has already been stripped by ClearCategoryClasses.
        /// </summary>
        public List<string> EntityClassNames
        {
            get
            {
                ClearCategoryClasses();
                return Category.Classes.Where(c => c.InheritType == BRAVAFENScheduleInherits.Entity).Select(c => c.Name).ToList();
            }
        }

        /// <summary>
        /// Reads through the Category getter, so the same block reference stripping for default
        /// schedules applies before the Component filter.
        /// </summary>
        public List<string> ComponentClassNames
        {
            get
            {
                return new List<string>(this.Category.Classes.Where(c => c.InheritType == BRAVAFENScheduleInherits.Component).Select(c => c.Name));
            }
        }

        public List<string> ObjectClassNames
        {
            get
            {
                return new List<string>(this.Category.Classes.Where(c => c.InheritType == BRAVAFENScheduleInherits.Object).Select(c => c.Name));
            }
        }

        public BRAVAFENScheduleProductFilterView ScheduleProductFilter
        {
            get { return _eProductFilter; }
            set { _eProductFilter = value; }
        }

        /// <summary>
        /// Created empty on first read; the setter prunes and extends the new list against Fields,
        /// so it must not be assigned before Fields when both are set.
        /// </summary>
        public List<OFCScheduleField> GroupFields
        {
            get
            {
                if (_lstGroupFields == null)
                {
                    _lstGroupFields = new List<OFCScheduleField>();
                }

                return _lstGroupFields;
            }
            set
            {
                _lstGroupFields = value;
                VerifyGroupByFields();
            }
        }

        /// <summary>
        /// Every read runs ClearCategoryClasses, which can change Classes of a default schedule as
        /// a side effect.
        /// </summary>
        public OFCScheduleCategory Category
        {
            get
            {
                ClearCategoryClasses();

                return this._objCategory;
            }
            // A new category renames the schedule after the category name only if the schedule is
            // not default, has no user-defined name and the category name passes IsValidName.
            set
            {
                this._objCategory = value;
                ClearCategoryClasses();

                if (this._objCategory != null && CanSetNameInternally())
                {
                    if (IsValidName(_objCategory.Name))
                    {
                        this.Name = this._objCategory.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Column list for grouped output: a copy of Fields with the quantity column put first when
        /// any group field has GroupBy set, the same case in which DoGroupItems fills a quantity
        /// value for each row.
        /// </summary>
        public List<OFCScheduleField> NonHierarchicalGroupFields
        {
            get
            {
                List<OFCScheduleField> lstNHFields = new List<OFCScheduleField>(this.Fields);
                if (this.GroupFields.Where(xField => xField.GroupBy).Count() > 0)
                {
                    lstNHFields.Insert(0, OFCScheduleField.CreateQuantField());
                }
                return lstNHFields;
            }
        }

        /// <summary>
        /// Built on first read by VerifySourceFields and then kept; later changes to Category do
        /// not rebuild it.
        /// </summary>
        public List<OFCScheduleField> SourceFields
        {
            get
            {
                if (_lstSourceFields == null)
                {
                    VerifySourceFields();
                }

                return _lstSourceFields;
            }
            private set
            {
                _lstSourceFields = value;
                this.OnPropertyChanged("SourceFields");
            }
        }

        public List<OFCScheduleField> Fields
        {
            get
            {
                if (_lstFields == null)
                {
                    _lstFields = new List<OFCScheduleField>();
                }

                return _lstFields;
            }
            // Sort and group lists are reconciled against the new columns before listeners are
            // told, so handlers see consistent lists.
            set
            {
                _lstFields = value;
                VerifySortFields();
                VerifyGroupByFields();
                this.OnPropertyChanged("Fields");
            }
        }

        /// <summary>
        /// The order of this list is the sort priority: DoSortItems applies its entries as primary
        /// key, then tie-breakers.
        /// </summary>
        public List<OFCScheduleField> SortFields
        {
            get
            {
                if (_lstSortFields == null)
                {
                    _lstSortFields = new List<OFCScheduleField>();
                }

                return _lstSortFields;
            }
            set
            {
                _lstSortFields = value;
                VerifySortFields();
            }
        }

        /// <summary>
        /// Only entries with an order type other than None and that allow sorting take part; the
        /// order of SortFields is kept.
        /// </summary>
        private List<OFCScheduleField> ValidSortFields
        {
            get
            {
                return this.SortFields.FindAll(x => (!x.OrderType.Equals(BRAVAFENScheduleFieldOrderType.None) && x.CanSort));
            }
        }

        public ObjectIdCollection Entities
        {
            get { return _colEntities; }
            set { _colEntities = value; }
        }

        public List<OFCScheduleItem> Items
        {
            get
            {
                if (_lstItems == null) { _lstItems = new List<OFCScheduleItem>(); }
                return _lstItems;
            }
            // Rows are ordered by SortFields first, then flattened and grouped into
            // _lstNHGroupItems, which is sorted and numbered again; reading Items afterwards gives
            // the sorted hierarchical list.
            set
            {
                _lstItems = value;
                DoSortItems();
                DoGroupItems();
                DoSortItemsGroup();
            }
        }

        /// <summary>
        /// Flattens every top-level row through its own NonHierarchicalItems and numbers the result
        /// 1, 2, 3 in the item column when Fields contains it; a new list is built on every read.
        /// </summary>
        public List<OFCScheduleItem> NonHierarchicalItems
        {
            get
            {
                List<OFCScheduleItem> lstNonHierarchicalItems = new List<OFCScheduleItem>();
                foreach (OFCScheduleItem item in Items)
                {
                    lstNonHierarchicalItems.AddRange(item.NonHierarchicalItems);
                }

                this.InsertItemField(ref lstNonHierarchicalItems);
                return lstNonHierarchicalItems;
            }
        }

        /// <summary>
        /// Groups are computed on the first read only; later reads return the cached list until
        /// Items is assigned or DoGroupItems is called.
        /// </summary>
        public List<OFCScheduleItem> NonHierarchicalGroups
        {
            get
            {
                if (_lstNHGroupItems == null)
                {
                    DoGroupItems();
                }

                return this._lstNHGroupItems;
            }
        }

        public ObjectId TableId
        {
            get { return _objTableId; }
            set { _objTableId = value; }
        }

        public bool AutoUpdate
        {
            get { return _bAutoUpdate; }
            set { _bAutoUpdate = value; }
        }

        public Dictionary<string, int> CountTypical
        {
            get { return _dictCountTypical; }
            set { _dictCountTypical = value; }
        }

        public bool IsDefault
        {
            get { return _bIsDefault; }
            set { _bIsDefault = value; }
        }

        public BRAVAFENScheduleSelectionType SelectionType
        {
            get { return _eSelectionType; }
            set { _eSelectionType = value; }
        }

        public string GroupDep
        {
            get { return _sGroupDep; }
            set
            {
                // Assigning the same text in any letter case does nothing, which also skips the
                // automatic rename below.
                if (this._sGroupDep.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                this._sGroupDep = value;

                // Only if schedule is 'under group/department' type can try to replace
                // the name automatically
                if (this.SelectionType == BRAVAFENScheduleSelectionType.IsInGroup && this.CanSetNameInternally())
                {
                    if (IsValidName(this._sGroupDep))
                    {
                        this.Name = this._sGroupDep;
                    }
                }
            }
        }

        public Point3d Sel1stCorner
        {
            get { return this._ptSel1stCorner; }
            set { this._ptSel1stCorner = value; }
        }

        public Point3d Sel2ndCorner
        {
            get { return this._ptSel2ndCorner; }
            set { this._ptSel2ndCorner = value; }
        }

        public bool IsEditing
        {
            get { return _bIsEditing; }
            set { _bIsEditing = value; this.OnPropertyChanged("IsEditing"); }
        }

        public string KeynoteText        { get { return _sKeynoteText;       } set { _sKeynoteText = value;     }  }
        public bool KeynoteVisible       { get { return _bKeynoteVisible;    } set { _bKeynoteVisible = value;  }  }
        public bool UseLeaderInKeynote   { get { return _bUseLeaderInKeynote;} set { _bUseLeaderInKeynote = value;}  }
        public string KeynoteColor       { get { return _sKeynoteColor;      } set { _sKeynoteColor = value;    }  }
        public BRAVAFENScheduleTagType KeynoteTag { get { return _eKeynoteTag; } set { _eKeynoteTag = value; } }

        /// <summary>
        /// Text form of KeynoteTag; the setter uses Enum.Parse, which matches names
        /// case-sensitively and throws ArgumentException for a name that is not a member.
        /// </summary>
        public string KeynoteTagName { 
            get { return _eKeynoteTag.ToString(); }  
            set { _eKeynoteTag = (BRAVAFENScheduleTagType) Enum.Parse(typeof(BRAVAFENScheduleTagType),value); }
        }

        #endregion

        #region STATIC API
        /// <summary>
        /// Accepts a name that is not null or empty, has no leading whitespace, is not all spaces
        /// and, with spaces removed, has only ASCII letters, digits, '.', '_' and '-'. Examples:
        /// "Level 1" and "Level " pass, " Level" fails on the leading space, "A/B" fails on '/' and
        /// a letter with an accent fails.
        /// </summary>
        public static bool IsValidName(string sName)
        {
            bool bIsValid = true;

            if (string.IsNullOrEmpty(sName))
            {
                bIsValid = false;
            }
            else if (!sName.TrimStart().Equals(sName))
            {
                bIsValid = false;
            }
            else if (sName.Replace(" ", "").Length == 0)
            {
                bIsValid = false;
            }
            else
            {
                // Only spaces are removed before the character check, so a tab inside the name
                // reaches the default case and makes it invalid.
                string strPattern = sName.Replace(" ", "");
                foreach (char nextChar in strPattern)
                {
                    if (nextChar >= '0' && nextChar <= '9')
                    {
                        // Alphanumeric
                        continue;
                    }

                    if (nextChar >= 'A' && nextChar <= 'Z')
                    {
                        // Alphanumeric
                        continue;
                    }

                    if (nextChar >= 'a' && nextChar <= 'z')
                    {
                        // Alphanumeric
                        continue;
                    }

                    switch (nextChar)
                    {
                        case '.':
                            // Exclusive character

                            break;

                        case '_':
                            // Exclusive character
                            break;

                        case '-':
                            // Exclusive character
                            break;

                        default:
                            bIsValid = false;
                            break;
                    }
                }
            }

            return bIsValid;
        }

        /// <summary>
        /// Builds a new schedule from another one, copying settings, field lists, entity ids and
        /// rows; IsDefault and IsEditing are not copied and keep their constructor defaults.
        /// </summary>
        public static OFCSchedule Copy(OFCSchedule objSourceSchedule)
        {
            OFCSchedule objCopySchedule = new OFCSchedule();

            objCopySchedule._bUserHasDefinedName = objSourceSchedule._bUserHasDefinedName;

            objCopySchedule._eProductFilter = objSourceSchedule._eProductFilter;
            // Going through the Category setter may rename the copy after the category, but _sName
            // is overwritten with the source name further down.
            objCopySchedule.Category = OFCScheduleCategory.Copy(objSourceSchedule.Category);
            // Fields must be assigned before SortFields and GroupFields, because their setters
            // prune and extend against the current Fields list.
            objCopySchedule.Fields = OFCScheduleField.Copy(objSourceSchedule.Fields);
            objCopySchedule.SortFields = OFCScheduleField.Copy(objSourceSchedule.SortFields);
            objCopySchedule.GroupFields = OFCScheduleField.Copy(objSourceSchedule.GroupFields);

            if (objSourceSchedule.Entities != null)
            {
                objCopySchedule.Entities = new ObjectIdCollection();
                foreach (ObjectId entId in objSourceSchedule.Entities)
                {
                    objCopySchedule.Entities.Add(entId);
                }
            }
            else
            {
                objCopySchedule.Entities = null;
            }

            // Rows are added through the Items getter, not its setter, so no sorting or grouping
            // runs here; grouped rows are built only when NonHierarchicalGroups is read or
            // DoGroupItems is called.
            foreach (OFCScheduleItem item in objSourceSchedule.Items)
            {
                objCopySchedule.Items.Add(OFCScheduleItem.Copy(item));
            }

            // Builds an ObjectId from the source's pointer, so the copy refers to the same table
            // object.
            objCopySchedule.TableId = new ObjectId(objSourceSchedule.TableId.OldIdPtr);

            if (objSourceSchedule.TableStyleKey != null) { objCopySchedule.TableStyleKey = String.Copy(objSourceSchedule.TableStyleKey); }
            else { objCopySchedule.TableStyleKey = null; }

            objCopySchedule._bAutoUpdate = objSourceSchedule._bAutoUpdate;
            objCopySchedule._dictCountTypical = objSourceSchedule._dictCountTypical;
            objCopySchedule._eSelectionType = objSourceSchedule._eSelectionType;
            objCopySchedule._sGroupDep = objSourceSchedule._sGroupDep;
            objCopySchedule._ptSel1stCorner = objSourceSchedule._ptSel1stCorner;
            objCopySchedule._ptSel2ndCorner = objSourceSchedule._ptSel2ndCorner;
            objCopySchedule._sName = String.Copy(objSourceSchedule._sName);

            objCopySchedule._bKeynoteVisible = objSourceSchedule._bKeynoteVisible;
            objCopySchedule._bUseLeaderInKeynote = objSourceSchedule._bUseLeaderInKeynote;
            objCopySchedule._sKeynoteColor = objSourceSchedule._sKeynoteColor;
            objCopySchedule._eKeynoteTag = objSourceSchedule._eKeynoteTag;
            objCopySchedule._sKeynoteText = objSourceSchedule._sKeynoteText;

            return objCopySchedule;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Only for default schedules: removes the first class named AcDbBlockReference (any letter
        /// case) from the category; a second entry with that name would be removed on a later call.
        /// </summary>
        private void ClearCategoryClasses()
        {
            // Remove from Category Classes types that cannot be added or displayed in schedule
            if (IsDefault)
            {
                int nIndex = this._objCategory.Classes.FindIndex(x => x.Name.Equals("AcDbBlockReference", StringComparison.CurrentCultureIgnoreCase));
                if (nIndex >= 0)
                {
                    this._objCategory.Classes.RemoveAt(nIndex);
                }
            }
        }

        /// <summary>
        /// Asks the CAD service delegate for the fields of the category classes and frames them
        /// with the pre and post fields; if no delegate is registered, the source list is empty.
        /// </summary>
        private void VerifySourceFields()
        {
            List<OFCScheduleField> lstSourceFields = new List<OFCScheduleField>();

            if (BRAVAFENScheduleCADServices.DoFieldsFromCategory != null)
            {
                // The out argument replaces the list, so the empty list created above is dropped
                // in this branch.
                lstSourceFields = null;
                BRAVAFENScheduleCADServices.DoFieldsFromCategory(XMLDataReader.FieldClassesFromCategory(Category), out lstSourceFields);

                // Pre fields go to the front and post fields to the end, around the fields from
                // the category.
                lstSourceFields.InsertRange(0, OFCScheduleField.CreatePreFields());
                lstSourceFields.InsertRange(lstSourceFields.Count, OFCScheduleField.CreatePosFields());
            }

            SourceFields = lstSourceFields;
        }

        /// <summary>
        /// Keeps SortFields matching Fields by name: entries whose field is gone are removed and
        /// sortable fields not yet listed are added.
        /// </summary>
        private void VerifySortFields()
        {
            // Iterates over a copy because removing from SortFields while enumerating it would
            // throw.
            List<OFCScheduleField> lstCurrentSortFields = new List<OFCScheduleField>(this.SortFields);

            foreach (OFCScheduleField oCurrFieldCompare in lstCurrentSortFields)
            {
                OFCScheduleField oFieldResult = this.Fields.Find(x => x.Name.Equals(oCurrFieldCompare.Name));
                if (oFieldResult == null)
                {
                    this.SortFields.Remove(oCurrFieldCompare);
                }
            }

            // New fields are appended, so they have the lowest sort priority after the entries
            // that were already there.
            foreach (OFCScheduleField oCurrFieldAdd in this.Fields)
            {
                if (this.SortFields.Find(x => x.Name.Equals(oCurrFieldAdd.Name)) == null && oCurrFieldAdd.CanSort)
                {
                    this.SortFields.Add(oCurrFieldAdd);
                }
            }
        }

        /// <summary>
        /// Same reconciliation as VerifySortFields, applied to GroupFields and using CanGroup to
        /// decide which new fields are added.
        /// </summary>
        private void VerifyGroupByFields()
        {
            List<OFCScheduleField> lstCurrentGroupFields = new List<OFCScheduleField>(this.GroupFields);

            foreach (OFCScheduleField oCurrFieldCompare in lstCurrentGroupFields)
            {
                OFCScheduleField oFieldResult = this.Fields.Find(x => x.Name.Equals(oCurrFieldCompare.Name));
                if (oFieldResult == null)
                {
                    this.GroupFields.Remove(oCurrFieldCompare);
                }
            }

            foreach (OFCScheduleField oCurrFieldAdd in this.Fields)
            {
                if (this.GroupFields.Find(x => x.Name.Equals(oCurrFieldAdd.Name)) == null && oCurrFieldAdd.CanGroup)
                {
                    this.GroupFields.Add(oCurrFieldAdd);
                }
            }
        }

        /// <summary>
        /// Builds one LINQ ordering over _lstItems: the first valid sort field is the primary key
        /// and each later one is a ThenBy or ThenByDescending tie-breaker. With no valid sort
        /// fields _lstItems is left as it is.
        /// </summary>
        public void DoSortItems()
        {
            IList<OFCScheduleField> lstSortFields = this.ValidSortFields;
            IOrderedEnumerable<OFCScheduleItem> iOrderedEnumerableReturn = null;

            for (int i = 0; i < lstSortFields.Count; i++)
            {
                OFCScheduleField oCurrField = lstSortFields[i];

                if (BRAVAFENScheduleFieldOrderType.Ascending.Equals(oCurrField.OrderType))
                {
                    if (iOrderedEnumerableReturn == null)
                    {
                        // oCurrField is declared inside the loop, so each lambda captures its own
                        // field even though the ordering is evaluated only at ToList below.
                        iOrderedEnumerableReturn = _lstItems.OrderBy(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                    else
                    {
                        iOrderedEnumerableReturn = iOrderedEnumerableReturn.ThenBy(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                }
                else if (BRAVAFENScheduleFieldOrderType.Descending.Equals(oCurrField.OrderType))
                {
                    if (iOrderedEnumerableReturn == null)
                    {
                        iOrderedEnumerableReturn = _lstItems.OrderByDescending(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                    else
                    {
                        iOrderedEnumerableReturn = iOrderedEnumerableReturn.ThenByDescending(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                }
            }

            if (iOrderedEnumerableReturn != null)
            {
                _lstItems = iOrderedEnumerableReturn.ToList();
            }
        }

        /// <summary>
        /// Same ordering logic as DoSortItems, applied to the grouped flat list so grouped output
        /// follows the sort priority too.
        /// </summary>
        private void DoSortItemsGroup()
        {
            List<OFCScheduleField> lstSortFields = this.ValidSortFields;
            IOrderedEnumerable<OFCScheduleItem> iOrderedEnumerableReturn = null;

            for (int i = 0; i < lstSortFields.Count; i++)
            {
                OFCScheduleField oCurrField = lstSortFields[i];

                if (BRAVAFENScheduleFieldOrderType.Ascending.Equals(oCurrField.OrderType))
                {
                    if (iOrderedEnumerableReturn == null)
                    {
                        iOrderedEnumerableReturn = _lstNHGroupItems.OrderBy(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                    else
                    {
                        iOrderedEnumerableReturn = iOrderedEnumerableReturn.ThenBy(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                }
                else if (BRAVAFENScheduleFieldOrderType.Descending.Equals(oCurrField.OrderType))
                {
                    if (iOrderedEnumerableReturn == null)
                    {
                        iOrderedEnumerableReturn = _lstNHGroupItems.OrderByDescending(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                    else
                    {
                        iOrderedEnumerableReturn = iOrderedEnumerableReturn.ThenByDescending(p => p.FieldsAndValues[oCurrField.Name]);
                    }
                }
            }

            if (iOrderedEnumerableReturn != null)
            {
                _lstNHGroupItems = iOrderedEnumerableReturn.ToList();
            }
        }

        /// <summary>
        /// Rebuilds _lstNHGroupItems: the plain flat list when no group field has GroupBy set,
        /// otherwise merged rows. It is then sorted, numbered and the item number is put into each
        /// keynote, in that order, so numbers follow the final row order.
        /// </summary>
        public void DoGroupItems()
        {
            if (this.GroupFields.Where(xField => xField.GroupBy).Count() <= 0)
            {
                _lstNHGroupItems = NonHierarchicalItems;
            }
            else
            {
                _lstNHGroupItems = ApplyGroupByValue();
            }

            DoSortItemsGroup();
            InsertItemField(ref _lstNHGroupItems);
            UpdateItemNumbInKeynote(ref _lstNHGroupItems);
        }

        /// <summary>
        /// Merges flat rows whose group-by values give the same key: the first row of a key seeds a
        /// new group row, later ones are folded into it.
        /// </summary>
        private List<OFCScheduleItem> ApplyGroupByValue()
        {
            List<OFCScheduleField> lstGroupFields = this.GroupFields.Where(xField => xField.GroupBy).ToList();

            List<OFCScheduleItem> lstNHItems = NonHierarchicalItems;

            Hashtable htGroup = new Hashtable();

            foreach (OFCScheduleItem item in lstNHItems)
            {
                string sKey = GenerateKey(item, lstGroupFields);

                if (htGroup.ContainsKey(sKey))
                {
                    AddGrouping(htGroup[sKey] as OFCScheduleItem, item);
                }
                else
                {
                    AddNotGrouping(htGroup, item, sKey);
                }
            }

            // Hashtable does not keep insertion order, so the order of the returned groups comes
            // from hashing; the sort in DoGroupItems is what sets their final order.
            return htGroup.Values.OfType<OFCScheduleItem>().ToList();
        }

        /// <summary>
        /// Seeds a group from a copy of its first row with quantity "1" and that row as its only
        /// child, so the group row's values start equal to that row's values.
        /// </summary>
        private void AddNotGrouping(Hashtable groupTable, OFCScheduleItem nonGroupedItem, string generatedKey)
        {
            string strQuantFieldName = OFCScheduleField.CreateQuantField().Name;

            OFCScheduleItem newItem = OFCScheduleItem.Copy(nonGroupedItem);
            // The copy's own children are dropped so the group's children are exactly the flat
            // rows merged into it.
            newItem.ChildItems.Clear();
            if (newItem.FieldsAndValues.ContainsKey(strQuantFieldName))
            {
                newItem.FieldsAndValues[strQuantFieldName] = "1";
            }
            else
            {
                newItem.FieldsAndValues.Add(strQuantFieldName, "1");
            }

            newItem.ChildItems.Add(nonGroupedItem);

            groupTable.Add(generatedKey, newItem);
        }

        /// <summary>
        /// Concatenates the trimmed values of the group-by fields in list order with no separator;
        /// for example values "Door " and "A1" give the key "DoorA1".
        /// </summary>
        private string GenerateKey(OFCScheduleItem nonGroupedItem, List<OFCScheduleField> groupFields)
        {
            string key = string.Empty;
            foreach (OFCScheduleField field in groupFields)
            {
                key = key + nonGroupedItem.FieldsAndValues[field.Name].ToString().Trim();
            }

            return key;
        }

        /// <summary>
        /// Folds one more flat row into an existing group row: flags and handles that differ
        /// between members are reset, values are merged and the row is added as a child.
        /// </summary>
        private void AddGrouping(OFCScheduleItem groupedItem, OFCScheduleItem nonGroupedItem)
        {
            // The group keeps the MEP flag only while all members share the same value; once reset
            // to false it stays false.
            if (groupedItem.IsMepEntity != nonGroupedItem.IsMepEntity)
            {
                groupedItem.IsMepEntity = false;
            }
            
            // A handle that differs between members is cleared so the group row points to no
            // single block.
            if (string.Compare(groupedItem.HandleBlockId, nonGroupedItem.HandleBlockId) != 0)
            {
                groupedItem.HandleBlockId = string.Empty;
            }

            GroupFieldsAndValues(groupedItem.FieldsAndValues, nonGroupedItem.FieldsAndValues);

            ConsistFieldsAndValues(groupedItem.FieldsAndValues, nonGroupedItem.FieldsAndValues);

            groupedItem.ChildItems.Add(nonGroupedItem);
        }

        /// <summary>
        /// Raises the quantity by one, then merges every field both rows share: Qt.Factor is summed
        /// and any other field that differs becomes "(var.)". Keys only the new member has are not
        /// added.
        /// </summary>
        private void GroupFieldsAndValues(Hashtable groupFieldsAndValues, Hashtable itemFieldsAndValues)
        {
            string strQuantFieldName = OFCScheduleField.CreateQuantField().Name;
            // The quantity stays a string, as it starts ("1"), so three members give "3".
            groupFieldsAndValues[strQuantFieldName] = (Convert.ToInt32(groupFieldsAndValues[strQuantFieldName], CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture);

            foreach (string sPropertys in itemFieldsAndValues.Keys)
            {
                if (groupFieldsAndValues.ContainsKey(sPropertys))
                {
                    // Qt.Factor values are parsed with the invariant culture and the sum is
                    // written with four decimals, for example "1.5" plus "2.25" gives "3.7500".
                    if (sPropertys == "Qt.Factor")
                    {
                        double dResult = Convert.ToDouble(groupFieldsAndValues[sPropertys], CultureInfo.InvariantCulture) + Convert.ToDouble(itemFieldsAndValues[sPropertys], CultureInfo.InvariantCulture);
                        groupFieldsAndValues[sPropertys] = String.Format(CultureInfo.InvariantCulture, "{0:0.0000}", dResult);
                    }
                    else if (!(groupFieldsAndValues[sPropertys].ToString().Equals(itemFieldsAndValues[sPropertys].ToString())))
                    {
                        // Once a field shows the placeholder, later members almost always differ
                        // from it, so it stays "(var.)".
                        groupFieldsAndValues[sPropertys] = STR_VAR_VALUE;
                    }
                }
            }


        }

        /// <summary>
        /// Drops from the group row every field the new member lacks, except the quantity; together
        /// with GroupFieldsAndValues this leaves only the fields all members share.
        /// </summary>
        private void ConsistFieldsAndValues(Hashtable groupFieldsAndValues, Hashtable itemFieldsAndValues)
        {
            // Keys are collected first and removed afterwards, since removing from a Hashtable
            // while enumerating its Keys would throw.
            List<string> lstNotContained = new List<string>();
            string strQuantFieldName = OFCScheduleField.CreateQuantField().Name;
            foreach (string sPropertys in groupFieldsAndValues.Keys)
            {
                if (!(itemFieldsAndValues.ContainsKey(sPropertys)) && !(sPropertys.Equals(strQuantFieldName)))
                {
                    lstNotContained.Add(sPropertys);
                }
            }

            foreach (string sPropertys in lstNotContained)
            {
                groupFieldsAndValues.Remove(sPropertys);
            }
        }

        /// <summary>
        /// Writes each row's 1-based position as a string into the item column, for example rows
        /// get "1", "2", "3"; it runs only when Fields contains the item field.
        /// </summary>
        private void InsertItemField(ref List<OFCScheduleItem> lstItems)
        {
            string sItemField = OFCScheduleField.CreateItemField().Name;

            // A null list or a schedule without the item column is left untouched.
            if (lstItems == null || this.Fields.FindAll(x => x.Name.Equals(sItemField)).Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstItems.Count; i++)
            {
                OFCScheduleItem item = lstItems[i];

                if (!item.FieldsAndValues.Contains(sItemField))
                {
                    item.FieldsAndValues.Add(sItemField, (i + 1).ToString());
                }
                else
                {
                    item.FieldsAndValues[sItemField] = (i + 1).ToString();
                }
                
            }
        }

        /// <summary>
        /// Replaces the token made of the item field name in square brackets in each row's Keynote
        /// value with the row's 1-based position, for example the fourth row gets "4"; it runs only
        /// when Fields contains the item field.
        /// </summary>
        private void UpdateItemNumbInKeynote(ref List<OFCScheduleItem> lstItems)
        {
            string sItemField = OFCScheduleField.CreateItemField().Name;

            if (lstItems == null || this.Fields.FindAll(x => x.Name.Equals(sItemField)).Count == 0)
            {
                return;
            }

            for (int ii = 0; ii < lstItems.Count; ii++)
            {
                OFCScheduleItem item    = lstItems[ii];
                // Every row must carry a Keynote entry, since a missing key yields null and
                // ToString would then throw.
                string          keynote = item.FieldsAndValues["Keynote"].ToString();

                keynote = keynote.Replace("[" + sItemField + "]", (ii + 1).ToString());
                item.FieldsAndValues["Keynote"] = keynote;
            }
        }

        /// <summary>
        /// Leaves the collection with exactly one entry, ObjectId.Null; the collection must already
        /// exist.
        /// </summary>
        public void ResetEntities()
        {
            this._colEntities.Clear();
            this._colEntities.Add(ObjectId.Null);
        }

        public void GroupByParentGUID()
        {
            // Groups items accordingly to their Parent GUID, that means, items (1st level) that have
            // Parent GUID different from null can be considered hierarquical childs from other items.

            List<OFCScheduleItem> lstItems = new List<OFCScheduleItem>();
            // Keys are compared ignoring case, so Parent GUID values that differ only in letter
            // case land in one bucket.
            Dictionary<String, List<OFCScheduleItem>> htGroupItems = new Dictionary<String, List<OFCScheduleItem>>(StringComparer.InvariantCultureIgnoreCase);

            string sParentGUID = String.Empty;
            foreach (OFCScheduleItem oItem in this._lstItems)
            {
                // Every row must carry a Parent GUID entry, since a missing key yields null and
                // ToString would then throw.
                sParentGUID = oItem.FieldsAndValues[CONST_S_FIELD_PARENT_GUID].ToString();
                if (!htGroupItems.ContainsKey(sParentGUID))
                {
                    htGroupItems.Add(sParentGUID, new List<OFCScheduleItem>());
                }

                htGroupItems[sParentGUID].Add(oItem);
            }

            // Items with an empty Parent GUID form the first level of the hierarchy;
            // among them, items with an empty Typical field are moved to the beginning
            if (htGroupItems.ContainsKey(String.Empty))
            {
                lstItems = htGroupItems[String.Empty];
                for (int i = 0; i < lstItems.Count; i++)
                {
                    OFCScheduleItem oCurrItem = lstItems[i];
                    // Each match is moved to the front, which reverses the order of the matches:
                    // for rows A, B, C where B and C have an empty Typical, i=1 gives B, A, C and
                    // i=2 gives C, B, A.
                    if (String.Empty.Equals(oCurrItem.FieldsAndValues["Typical"].ToString()))
                    {
                        lstItems.Insert(0, oCurrItem);
                        lstItems.RemoveAt(i + 1);
                    }
                }

                htGroupItems.Remove(String.Empty);
            }

            bool bHasParent = false;
            // Only first-level rows are searched as parents, so a bucket whose parent is itself a
            // child, or whose parent is absent, is appended at the end. If no row had an empty
            // Parent GUID, every bucket is appended.
            foreach (String sParentGuid in htGroupItems.Keys)
            {
                bHasParent = FindAncestorSchedule(lstItems, sParentGuid, htGroupItems[sParentGuid]);
                if (!bHasParent)
                {
                    // Items whose parent was not found => Add on the end
                    foreach (OFCScheduleItem item in htGroupItems[sParentGuid])
                    {
                        lstItems.Add(item);
                    }
                }
            }

            // Going through the Items setter sorts, groups and numbers the rebuilt hierarchy.
            this.Items = lstItems;
        }

        /// <summary>
        /// Gives the first first-level row whose GUID equals sParentGuid (case-sensitive) the
        /// bucket as its ChildItems, replacing the ones it had, and reports whether such a row was
        /// found.
        /// </summary>
        private bool FindAncestorSchedule(List<OFCScheduleItem> lstAncestors, string sParentGuid, List<OFCScheduleItem> lstChildren)
        {
            bool bHasParent = false;
            foreach (OFCScheduleItem ancestor in lstAncestors)
            {
                if (ancestor.FieldsAndValues[CONST_S_FIELD_GUID].ToString().Equals(sParentGuid))
                {
                    ancestor.ChildItems = lstChildren;
                    bHasParent = true;
                    break;
                }
            }
            return bHasParent;
        }
        #endregion

        #region Integration Methods
        /// <summary>
        /// Automatic renaming from Category or GroupDep is allowed only for a schedule that is not
        /// default and whose name the user has not set.
        /// </summary>
        private bool CanSetNameInternally()
        {
            if (this.IsDefault || this.UserHasDefinedName)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is read twice, so a subscriber removed between the check and the call can
        /// cause a null reference in multithreaded use.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }     
}
