/*
 * Exposes a typical item's name, description, install and outdated flags, author image, version,
 * size and item count as get-only properties over private fields. The only constructor resets
 * those fields through InitializeAttributes, so a new instance always starts from the same empty
 * values.
 */
using System;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Models.Metro;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using PELRIMEX.Core.Utils;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Models
{
  /// <summary>
  /// Read-only summary of a typical item; every field keeps its empty default because nothing here
  /// sets it.
  /// </summary>
  public class ModelOnlineTypical : AModelAncestor
  {
      #region Attributes
      private String _sName;
      private String _sDescription;
      private Boolean _bInstalled;
      /// <summary>
      /// Read only through Outdated, which combines it with _bInstalled.
      /// </summary>
      private Boolean _bOutdated;
      private ImageSource _objAuthorImage;
      private String _sVersion;
      /// <summary>
      /// Holds the size already in megabytes; SizeMB returns it unchanged, with no byte conversion.
      /// </summary>
      private Int64 _iSizeMB;
      private int _iItemsCount;
      #endregion

      #region Constructors

      public ModelOnlineTypical()
      {
          InitializeAttributes();
      }

      /// <summary>
      /// Text fields get String.Empty rather than null, so Name, Description and Version never
      /// return null. Counts start at zero, flags at false and the image at null.
      /// </summary>
      private void InitializeAttributes()
      {
          _sName = String.Empty;
          _sDescription = String.Empty;
          _bInstalled = false;
          _bOutdated = false;
          _objAuthorImage = null;
          _sVersion = String.Empty;
          _iSizeMB = 0;
          _iItemsCount = 0;
      }
      #endregion

      #region Properties

    public String Name
    {
      get { return _sName; }
    }

    public String Description
    {
      get { return _sDescription; }
    }

    public Boolean Installed
    {
        get { return _bInstalled; }
    }

    /// <summary>
    /// True only when installed and outdated, so an item that is not installed never reports
    /// outdated.
    /// </summary>
    public Boolean Outdated
    {
        get { return Installed && _bOutdated; }
    }
      
    public ImageSource AuthorImage
    {
      get { return _objAuthorImage; }
    }

    public string Version
    {
        get { return _sVersion; }
    }

	public Int64 SizeMB
	{
		get { return _iSizeMB; }
	}

    public int ItemsCount
    {
        get { return _iItemsCount; }
    }
  }
#endregion

}
