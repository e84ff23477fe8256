using System;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Represents the graphic information of a given product inside a library.
    /// </summary>
    internal class XmlGraphic : IEDITABLE_PRODUCT_GRAPHIC
    {
        private IPRODUCT _objProduct;

        /// <summary>
        /// Constructor Xml graphic.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename.</param>
        /// <param name="lFileSize">File size.</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        protected XmlGraphic(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC)
        {
            _objProduct = objProduct;
            Filename = sFilename;
            FileSize = lFileSize;
            FileDateUTC = dtFileDateUTC;
        }

        /// <summary>
        /// Looks for a file of the given type, the given author code, the given library code and the given product number.
        /// </summary>
        /// <param name="sFilename">The dynamic part of the filename, usually a part number.</param>
        public void UpdateFileInfo(string sFilename)
        {
            // The name is resolved inside the library's graphics folder for the current location.
            // A name carrying its own folder parts would be combined as given.
            string sGraphicsFolder = ServiceManager.GetCurrentLocationLibraryGraphicsPath(_objProduct.Library);
            var objInfo = new FileInfo(Path.Combine(sGraphicsFolder, sFilename));
            UpdateFileInfo(objInfo);
        }

        /// <summary>
        /// Updates the file information.
        /// </summary>
        /// <param name="objInfo">The file that was studied. If it doesn't exist, it will
        /// set up the size of the file to 0.</param>
        public void UpdateFileInfo(FileInfo objInfo)
        {
            // The file name is taken from the FileInfo even when the file is missing, so Filename
            // stays set in either case.
            Filename = objInfo.Name;
            // Size and date are read only for an existing file, since FileInfo.Length throws when
            // the file does not exist.
            if (objInfo.Exists)
            {
                UpdateFileInfo(objInfo.Length, objInfo.LastWriteTimeUtc);
            }
            else
            {
                // A missing file is recorded as size 0 with DateTime.MinValue as its date. Callers
                // can tell from these two values that the file is absent.
                UpdateFileInfo(0, DateTime.MinValue);
            }
        }

        /// <summary>
        /// Updates the file information (UTC date).
        /// </summary>
        /// <param name="iFilesize">File size.</param>
        /// <param name="dtLastWriteTime">file date (UTC).</param>
        public void UpdateFileInfo(long iFilesize, DateTime dtLastWriteTime)
        {
            // The values are stored as given, without any check. The date is expected to be in
            // UTC.
            FileSize = iFilesize;
            FileDateUTC = dtLastWriteTime;
        }

        #region IPRODUCT_GRAPHIC

        /// <summary>
        /// Product.
        /// </summary>
        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        /// <summary>
        /// Library.
        /// </summary>
        public ILIBRARY Library
        {
            // The library is always taken from the product, so the graphic has no library of its
            // own to keep in step.
            get { return _objProduct.Library; }
        }

        /// <summary>
        /// File size.
        /// </summary>
        public long FileSize
        {
            get; set;
        }

        /// <summary>
        /// File date (UTC).
        /// </summary>
        public DateTime FileDateUTC
        {
            get;set;
        }

        /// <summary>
        /// Filename.
        /// </summary>
        public string Filename
        {
            get; set;
        }

        #endregion

    }

    /// <summary>
    /// Represents a DWG graphic for a specific product in XML DAO implementation.
    /// </summary>
    internal class XmlGraphicDWG : XmlGraphic, IEDITABLE_PRODUCT_DWG
    {
        private ILAYER objLayerData;

        /// <summary>
        /// Constructor XmlGraphic DWG.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename</param>
        /// <param name="lFileSize">File size</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        /// <param name="bIs3D">Is a 3D DWG</param>
        public XmlGraphicDWG(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, bool bIs3D)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            // Layer and IsMirrored stay at their defaults, null and false, until they are set.
            Is3D = bIs3D;
            objLayerData = new PELRIMEX.Core.Entities.Layer();
        }

        /// <summary>
        /// Is 3D.
        /// </summary>
        public bool Is3D
        {
            get; set;
        }

        /// <summary>
        /// Layer data
        /// </summary>
        public string Layer
        {
            get; set;
        }

        /// <summary>
        /// Icon is mirrored or not.
        /// </summary>
        public bool IsMirrored
        {
            get; set; 
        }

    }

    /// <summary>
    /// Represents a Revit graphic for a specific product in Xml DAO.
    /// </summary>
    internal class XmlGraphicRVT : XmlGraphic, IEDITABLE_PRODUCT_RVT
    {
        /// <summary>
        /// Constructor Xml graphic RVT.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename.</param>
        /// <param name="lFileSize">File size.</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        /// <param name="sIdentifier">Revit graphic identifier.</param>
        public XmlGraphicRVT(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, string sIdentifier)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            // The identifier is stored as given, with no check against the file name.
            Identifier = sIdentifier;
        }

        /// <summary>
        /// Revit graphic identifier.
        /// </summary>
        public string Identifier
        {
            get; set;
        }
    }

    /// <summary>
    /// Represents the RFA graphic for a specific product in the Xml DAO implementation.
    /// </summary>
    internal class XmlGraphicRFA : XmlGraphic, IEDITABLE_PRODUCT_RFA
    {
        /// <summary>
        /// Represents a text file. Can be null.
        /// </summary>
        private IEDITABLE_PRODUCT_RFA_TEXT _objTextInfo;

        /// <summary>
        /// Represents a CSV file. Can be null.
        /// </summary>
        private IEDITABLE_PRODUCT_RFA_CSV _objCSVInfo;

        /// <summary>
        /// Constructor XmlGraphic RFA.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename.</param>
        /// <param name="lFileSize">File size.</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        /// <param name="sFamilyType">Family type.</param>
        public XmlGraphicRFA(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, string sFamilyType)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            // TextInfo and CSVInfo start as null and stay null until they are assigned.
            FamilyType = sFamilyType;
        }

        #region IProduct RFA
        /// <summary>
        /// The read-only interface views return the same fields as the editable properties below,
        /// so both can be null.
        /// </summary>
        IPRODUCT_RFA_TEXT IPRODUCT_RFA.TextInfo
        {
            get { return _objTextInfo; }
        }

        IPRODUCT_RFA_CSV IPRODUCT_RFA.CSVInfo
        {
            get { return _objCSVInfo; }
        }

        /// <summary>
        /// Family type.
        /// </summary>
        public string FamilyType
        {
            get; set;
        }

        /// <summary>
        /// Icon is mirrored or not.
        /// </summary>
        public bool IsMirrored
        {
            get; set;
        }

        /// <summary>
        /// Family Type (XML).
        /// </summary>
        public IEDITABLE_PRODUCT_RFA_TEXT TextInfo
        {
            // Setting this also changes what IPRODUCT_RFA.TextInfo returns.
            get { return _objTextInfo; }
            set { _objTextInfo = value; }
        }

        /// <summary>
        /// Family (XML) palette entry.
        /// </summary>
        public IEDITABLE_PRODUCT_RFA_CSV CSVInfo
        {
            // Setting this also changes what IPRODUCT_RFA.CSVInfo returns.
            get { return _objCSVInfo; }
            set { _objCSVInfo = value; }
        }
        #endregion

    }

    /// <summary>
    /// Represents the RFA Text file for a specific product in the Xml DAO implementation.
    /// </summary>
    internal class XmlGraphRFAText : XmlGraphic, IEDITABLE_PRODUCT_RFA_TEXT
    {
        /// <summary>
        /// Constructor XmlGraph RFA text.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename.</param>
        /// <param name="lFileSize">File size.</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        public XmlGraphRFAText(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {

        }
    }

    /// <summary>
    /// Represents the RFA CSV file for a specific product in the Xml DAO implementation.
    /// </summary>
    internal class XmlGraphRFACSV : XmlGraphic, IEDITABLE_PRODUCT_RFA_CSV
    {
        /// <summary>
        /// Constructor XmlGraph RFA CSV.
        /// </summary>
        /// <param name="objProduct">Product.</param>
        /// <param name="sFilename">Filename.</param>
        /// <param name="lFileSize">File size.</param>
        /// <param name="dtFileDateUTC">File date (UTC).</param>
        public XmlGraphRFACSV(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {

        }
    }
}
