/*
 * Holds a named group of schedule class types and supports deep copying and value comparison. Copy
 * builds a new category and clones each class through OFCScheduleClassType.Copy, so the copy
 * shares no class objects with the source. Equality looks only at the class lists and relies on
 * the Equals and GetHashCode of OFCScheduleClassType.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenleRix.ScheduleBOM.Model
{
  public class OFCScheduleCategory
  {
    protected string _sName = null;
    protected List<string> _lstParentEntityClassName = null;
    protected List<OFCScheduleClassType> _lstClass = null;

    public List<OFCScheduleClassType> Classes
    {
      get
      {
        // The list is created on first read, so callers can Add without a null check, and a null
        // set here becomes an empty list on the next read.
        if (_lstClass == null)
        {
          _lstClass = new List<OFCScheduleClassType>();
        }
        return _lstClass;
      }
      set
      {
        _lstClass = value;
      }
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

    public static OFCScheduleCategory Copy(OFCScheduleCategory oSourceScheduleCategory)
    {
      OFCScheduleCategory oTargetScheduleCategory = new OFCScheduleCategory();
      oTargetScheduleCategory.Name = string.Copy(oSourceScheduleCategory.Name);

      foreach (OFCScheduleClassType oSourceScheduleClassType in oSourceScheduleCategory.Classes)
      {
        oTargetScheduleCategory.Classes.Add(OFCScheduleClassType.Copy(oSourceScheduleClassType));
      }

      return oTargetScheduleCategory;
    }

    public override bool Equals(object obj)
    {
      OFCScheduleCategory oCategory = obj as OFCScheduleCategory;

      if (oCategory == null)
      {
        return false;
      }

      if (oCategory.Classes.Count != Classes.Count)
      {
        return false;
      }

      // Except is a set difference, so repeats count only through the Count check above: {A, A, B}
      // and {A, B, B} compare equal. Name is not compared.
      List<OFCScheduleClassType> lstNotEquals = Classes.Except(oCategory.Classes).ToList();
      if (lstNotEquals.Count > 0)
      {
        return false;
      }

      return true;
    }

    public override int GetHashCode()
    {
      // Equal categories always have equal class counts, so this hash stays consistent with
      // Equals.
      return Classes.Count;
    }
  }
}
