/*
 * Describes one schedule class by name and inheritance kind. Its value-based Equals and
 * GetHashCode are what OFCScheduleCategory relies on when it compares class lists, and Copy clones
 * both values.
 */
namespace ZenleRix.ScheduleBOM.Model
{
  public class OFCScheduleClassType
  {
    public OFCScheduleClassType()
    {
      _eInheritType = BRAVAFENScheduleInherits.None;
    }
    public string Name
    {
      get
      {
        if (_sName == null)
        {
          _sName = string.Empty;
        }
        return _sName;
      }
      set
      {
        _sName = value;
      }
    }

    public BRAVAFENScheduleInherits InheritType
    {
      get
      {
        return _eInheritType;
      }
      set
      {
        _eInheritType = value;
      }
    }

    public static OFCScheduleClassType Copy(OFCScheduleClassType oSourcetScheduleClassType)
    {
      return new OFCScheduleClassType()
      {
          Name = string.Copy(oSourcetScheduleClassType.Name),
          InheritType = oSourcetScheduleClassType.InheritType
      };
    }

    public override bool Equals(object obj)
    {
      OFCScheduleClassType oClass = obj as OFCScheduleClassType;

      if (oClass == null)
      {
        return false;
      }

      // Name is never null here because its getter turns null into an empty string, so a null Name
      // matches an empty one. The comparison is ordinal and case-sensitive.
      if (!oClass.Name.Equals(this.Name) ||
          !oClass.InheritType.Equals(this.InheritType))
      {
        return false;
      }

      return true;
    }

    public override int GetHashCode()
    {
      // The XOR of the two parts uses the same values that Equals compares, so equal classes hash
      // alike.
      return this.Name.GetHashCode() ^ this.InheritType.GetHashCode();
    }

    protected BRAVAFENScheduleInherits _eInheritType;
    protected string _sName = null;
  }
}
