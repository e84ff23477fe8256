/*
 * Base for a graphic file attached to a product, holding its file name, size and last write time
 * in UTC. The file-name overload of UpdateFileInfo resolves the name against the graphics folder
 * that ServiceManager returns for the product's library, using long-path helpers. The FileInfo
 * overload reads a descriptor the caller already has. Both finish in the size-and-date overload. A
 * missing file is recorded with size 0 and DateTime.MinValue.
 */
using System;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.IO;

namespace PELRIMEX.Controller.Core.Entities
{
    public abstract class PELRIMEX_PRODUCT_GRAPHIC : IEDITABLE_PRODUCT_GRAPHIC
    {
        private IPRODUCT _objProduct;

        protected PELRIMEX_PRODUCT_GRAPHIC(IPRODUCT objProduct)
        {
            _objProduct = objProduct;
        }

        protected PELRIMEX_PRODUCT_GRAPHIC(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC)
        {
            _objProduct = objProduct;
            this.Filename = sFilename;
            this.FileSize = lFileSize;
            this.FileDateUTC = dtFileDateUTC;
        }

        public void UpdateFileInfo(string sFilename)
        {
            string sGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(_objProduct.Library);
            ZlpFileInfo objInfo = new ZlpFileInfo(ZlpPathHelper.Combine(sGraphicsPath, sFilename));

            // The name is stored before the existence check, so Filename keeps the requested name
            // even when no file is found.
            this.Filename = sFilename;

            if (objInfo.Exists)
            {
                UpdateFileInfo(objInfo.Length, objInfo.LastWriteTime.ToUniversalTime());
            }
            else
            {
                UpdateFileInfo(0, DateTime.MinValue);
            }
        }

        public void UpdateFileInfo(FileInfo objInfo)
        {
            // Only the file's Name, without its directory, is kept as Filename.
            this.Filename = objInfo.Name;

            if (objInfo.Exists)
            {
                UpdateFileInfo(objInfo.Length, objInfo.LastWriteTimeUtc);
            }
            else
            {
                UpdateFileInfo(0, DateTime.MinValue);
            }
        }

        public void UpdateFileInfo(long iFilesize, DateTime dtLastWriteTime)
        {
            this.FileSize = iFilesize;
            this.FileDateUTC = dtLastWriteTime;
        }

        #region IPRODUCT_GRAPHIC Members

        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        public ILIBRARY Library
        {
            // Read through the product on every call, so _objProduct must not be null.
            get { return _objProduct.Library; }
        }

        public long FileSize
        {
            get;
            set;
        }

        public DateTime FileDateUTC
        {
            get;
            set;
        }

        public string Filename
        {
            get;
            set;
        }

        #endregion
    }
}
