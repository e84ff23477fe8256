/*
 * Holds one schedule row: an AutoCAD ObjectId, a block handle, an MEP flag, a table of column
 * values keyed by string, and numbering strings for author, library and typical. Rows nest through
 * ChildItems, and NonHierarchicalItems flattens a row and all its descendants into one list. Copy
 * gives a new row with its own value table and child list, while the child rows and the table
 * values stay shared with the source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.ScheduleBOM.Model
{
  public class OFCScheduleItem
  {
    #region ====== Creation ====== 
    public OFCScheduleItem(bool bIsMepEntity)
    {
      _bIsMepEntity = bIsMepEntity;
    }

    public bool IsSelected
    {
      get { return _bIsSelected; }
      set { _bIsSelected = value; }
    }

    public Hashtable FieldsAndValues
    {
      get
      {
        // The table is created on first read. QtFactorView reads the backing field directly, so
        // this getter or the setter must run before QtFactorView is used.
        if (_hashFiledsAndValues == null)
        {
          _hashFiledsAndValues = new Hashtable();
        }
        return _hashFiledsAndValues;
      }
      set { _hashFiledsAndValues = value; }
    }

    public string QtFactorView
    {
      get
      {
        string sRet = string.Empty;

        if (_hashFiledsAndValues.ContainsKey("Qt.Factor"))
        {
          // The stored value is parsed with invariant rules and shown with four decimals in the
          // current UI culture: a stored "1.5" shows as "1.5000" in en-US and "1,5000" in de-DE.
          // Rows without the key show an empty string.
          double qtFactor = System.Convert.ToDouble(_hashFiledsAndValues["Qt.Factor"], CultureInfo.InvariantCulture);
          sRet = string.Format(CultureInfo.CurrentUICulture, "{0:0.0000}", qtFactor);
        }

        return sRet;
      }
    }

    public bool IsMepEntity
    {
      get { return _bIsMepEntity; }
      set { _bIsMepEntity = value; }
    }

    public ObjectId ObjId
    {
      get { return _objId; }
      set { _objId = value; }
    }

    public string HandleBlockId
    {
      get { return _sHandleBlockId; }
      set { _sHandleBlockId = value; }
    }

    public List<OFCScheduleItem> ChildItems
    {
      get
      {
        if (_lstChildItems == null)
        {
          _lstChildItems = new List<OFCScheduleItem>();
        }
        return _lstChildItems;
      }
      set { _lstChildItems = value; }
    }

    public List<OFCScheduleItem> NonHierarchicalItems
    {
      get
      {
        // A pre-order walk builds a new list on each read: a root with children A (holding A1) and
        // B yields root, A, A1, B.
        List<OFCScheduleItem> lstItems = new List<OFCScheduleItem>();
        lstItems.Add(this);
        foreach (OFCScheduleItem item in ChildItems)
        {
          lstItems.AddRange(item.NonHierarchicalItems);
        }

        return lstItems;
      }
    }
    

    #region Private Variables
    private ObjectId _objId;
    private string _sHandleBlockId = null;
    private bool _bIsMepEntity;
    private Hashtable _hashFiledsAndValues = null;
    private bool _bIsSelected;
    private List<OFCScheduleItem> _lstChildItems = null;

    // <RALMETEC_RALMETEC-14538>
    private string _sAuthorNumber = null;
    private string _sLibraryNumber = null;
    private string _sTypicalId = null;
    private string _sTypicalNumber = null;
    private string _sTypicalAuthor = null;
    private string _sTypicalLibrary = null;
    // </RALMETEC_RALMETEC-14538>

    #endregion
    #endregion

    public void add(string sIndex, string sData)
    {
      // Hashtable.Add throws on a null key or a key already present, so each index can be added
      // only once through this method.
      FieldsAndValues.Add(sIndex, sData);
    }

    public static OFCScheduleItem Copy(OFCScheduleItem oSourceField)
    {
      // The source's value table must exist because new Hashtable throws on null. HandleBlockId
      // keeps null as null, while the numbering strings go through getters that never return null,
      // so string.Copy cannot fail on them.
      return new OFCScheduleItem(oSourceField._bIsMepEntity)
        {
          ObjId = oSourceField.ObjId,
          FieldsAndValues = new Hashtable(oSourceField._hashFiledsAndValues),
          HandleBlockId = oSourceField.HandleBlockId == null ? null : string.Copy(oSourceField.HandleBlockId),
          IsSelected = oSourceField.IsSelected,
          ChildItems = new List<OFCScheduleItem>(oSourceField.ChildItems),
          AuthorNumber = string.Copy(oSourceField.AuthorNumber),
          LibraryNumber = string.Copy(oSourceField.LibraryNumber),
          TypicalId = string.Copy(oSourceField.TypicalId),
          TypicalNumber = string.Copy(oSourceField.TypicalNumber),
          TypicalAuthor = string.Copy(oSourceField.TypicalAuthor),
          TypicalLibrary = string.Copy(oSourceField.TypicalLibrary)
        };
    }
    
    // <RALMETEC_RALMETEC-14538>
    public string AuthorNumber
    {
      get
      {
        // A null value reads back as an empty string. The other numbering properties below follow
        // the same rule, and Copy depends on it.
        if (_sAuthorNumber == null)
        {
          _sAuthorNumber = string.Empty;
        }
        return _sAuthorNumber;
      }
      set { _sAuthorNumber = value; }
    }
    public string LibraryNumber
    {
      get
      {
        if (_sLibraryNumber == null)
        {
          _sLibraryNumber = string.Empty;
        }
        return _sLibraryNumber;
      }
      set { _sLibraryNumber = value; }
    }
    public string TypicalId
    {
      get
      {
        if (_sTypicalId == null)
        {
          _sTypicalId = string.Empty;
        }
        return _sTypicalId;
      }
      set { _sTypicalId = value; }
    }
    public string TypicalNumber
    {
      get
      {
        if (_sTypicalNumber == null)
        {
          _sTypicalNumber = string.Empty;
        }
        return _sTypicalNumber;
      }
      set { _sTypicalNumber = value; }
    }
    public string TypicalAuthor
    {
      get
      {
        if (_sTypicalAuthor == null)
        {
          _sTypicalAuthor = string.Empty;
        }
        return _sTypicalAuthor;
      }
      set { _sTypicalAuthor = value; }
    }
    public string TypicalLibrary
    {
      get
      {
        if (_sTypicalLibrary == null)
        {
          _sTypicalLibrary = string.Empty;
        }
        return _sTypicalLibrary;
      }
      set { _sTypicalLibrary = value; }
    }
    // </RALMETEC_RALMETEC-14538>
  }
}
