/*
 * Describes one schedule column: an internal name, a display name looked up through
 * BRAVAFENScheduleCultureService, and flags for selection, grouping, sort order and the user
 * actions it allows. The static factories build fixed columns with sorting and grouping off.
 * CreatePreFields gives the item-number column, and CreatePosFields gives the keynote and
 * block-preview columns. Copy clones a single field or a whole list, field by field.
 */
#region Using

using System.Collections.Generic;

#endregion

namespace ZenleRix.ScheduleBOM.Model
{
  public class OFCScheduleField
  {
    public const string OFCD_RALMETEC_KEYNOTE = "Keynote";

    public string Name
    {
      set { _sName = value; }
      get { return _sName; }
    }
    public string ShowName
    {
      get
      {
        // ShowName and ToString both pass Name to the culture service, so they give the same text.
        return BRAVAFENScheduleCultureService.GetColumnName(Name);
      }
    }
    public bool IsSelected
    {
      set { _bIsSelected = value; }
      get { return _bIsSelected; }
    }
    public bool GroupBy
    {
      set { _bGroupBy = value; }
      get { return _bGroupBy; }
    }
    public BRAVAFENScheduleFieldOrderType OrderType
    {
      set { _eOrderType = value; }
      get { return _eOrderType; }
    }
    public bool CanSort
    {
      set { _bCanSort = value; }
      get { return _bCanSort; }
    }
    public bool CanGroup
    {
      set { _bCanGroup = value; }
      get { return _bCanGroup; }
    }
    public bool CanPosition
    {
      set { _bCanPosition = value; }
      get { return _bCanPosition; }
    }
    public bool CanShow
    {
      set { _bCanShow = value; }
      get { return _bCanShow; }
    }

    public override string ToString()
    {
      return BRAVAFENScheduleCultureService.GetColumnName(Name);
    }

    public static OFCScheduleField CreateQuantField()
    {
      // CanShow and CanPosition are left at their default of true here.
      return new OFCScheduleField() { Name = "Quant.", OrderType = BRAVAFENScheduleFieldOrderType.None, CanSort = false, CanGroup = false };
    }

    public static List<OFCScheduleField> CreatePreFields()
    {
      return new List<OFCScheduleField>() { CreateItemField() };
    }

    public static List<OFCScheduleField> CreatePosFields()
    {
      return new List<OFCScheduleField>() { CreateKeynotesField(), CreateBlockPreviewField() };
    }

    public static OFCScheduleField CreateItemField()
    {
      return new OFCScheduleField() { Name = "Item Nº", OrderType = BRAVAFENScheduleFieldOrderType.None, CanSort = false, CanGroup = false, CanShow = true };
    }

    public static OFCScheduleField CreateKeynotesField()
    {
      return new OFCScheduleField() { Name = OFCD_RALMETEC_KEYNOTE, OrderType = BRAVAFENScheduleFieldOrderType.None, CanSort = false, CanGroup = false, CanShow = true };
    }

    public static OFCScheduleField CreateBlockPreviewField()
    {
      // This is the only factory column that starts hidden.
      return new OFCScheduleField() { Name = "Block Preview", OrderType = BRAVAFENScheduleFieldOrderType.None, CanSort = false, CanGroup = false, CanShow = false };
    }

    /// <summary>
    /// Builds a new list of per-field copies. The source list must not be null, and no field object
    /// is shared with the result.
    /// </summary>
    public static List<OFCScheduleField> Copy(List<OFCScheduleField> lstSourceScheduleField)
    {
      List<OFCScheduleField> lstTarget = new List<OFCScheduleField>();

      foreach (OFCScheduleField oSourceFile in lstSourceScheduleField)
      {
        lstTarget.Add(OFCScheduleField.Copy(oSourceFile));
      }

      return lstTarget;
    }

    public static OFCScheduleField Copy(OFCScheduleField field)
    {
      // Name must be non-null because string.Copy throws on null. IsSelected is not carried over,
      // so the copy starts unselected.
      return new OFCScheduleField()
      {
        Name = string.Copy(field.Name),
        OrderType = field.OrderType,
        GroupBy = field.GroupBy,
        CanGroup = field.CanGroup,
        CanSort = field.CanSort,
        CanShow = field.CanShow,
        CanPosition = field.CanPosition
      };
    }

    #region Private Variables
    private string _sName;
    private BRAVAFENScheduleFieldOrderType _eOrderType;
    private bool _bIsSelected;
    private bool _bGroupBy;
    /// <summary>
    /// The capability flags default to true, so a field built without setting them can be sorted,
    /// grouped, positioned and shown. The factories switch off what their column does not allow.
    /// </summary>
    private bool _bCanSort = true;
    private bool _bCanGroup = true;
    private bool _bCanPosition = true;
    private bool _bCanShow = true;
    private string id = string.Empty;
    #endregion
  }
}
