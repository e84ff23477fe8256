namespace PelreNor.Utilities.Packager
{
    using System;

    /// <summary>
    /// Describes an update package without its files: the product it updates, the version it
    /// brings and the size of its content. The update service sends it before the package itself.
    /// </summary>
    [Serializable]
    public class OFCPckgHeader
    {
        #region "Member Variables"

        private string _sProductName;
        private string _sProductGUID;
        private string _sVersionMajorCode;
        private int _iFullSize;

        #endregion

        public OFCPckgHeader()
        {
        }

        /// <summary>
        /// Gets or sets the name of the product the package updates.
        /// </summary>
        public string ProductName
        {
            get { return _sProductName; }
            set { _sProductName = value; }
        }

        /// <summary>
        /// Gets or sets the GUID of the product the package updates.
        /// </summary>
        public string ProductGUID
        {
            get { return _sProductGUID; }
            set { _sProductGUID = value; }
        }

        /// <summary>
        /// Gets or sets the version the package brings.
        /// </summary>
        public string VersionMajorCode
        {
            get { return _sVersionMajorCode; }
            set { _sVersionMajorCode = value; }
        }

        /// <summary>
        /// Gets or sets the size, in bytes, of the package's files.
        /// </summary>
        public int FullSize
        {
            get { return _iFullSize; }
            set { _iFullSize = value; }
        }

        /// <summary>
        /// Returns the size, in bytes, of the package's files.
        /// </summary>
        public int GetFullSize()
        {
            return _iFullSize;
        }
    }
}
