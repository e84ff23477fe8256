/*
 * Writable product graphic whose file size and timestamp are refreshed from a path, a FileInfo or
 * explicit values.
 */
using System;
using System.IO;

namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_PRODUCT_GRAPHIC : IPRODUCT_GRAPHIC, IGRAPHIC_ANCESTOR, IIDSEntity
    {
        void UpdateFileInfo(string sFileName);
        void UpdateFileInfo(FileInfo objInfo);
        void UpdateFileInfo(long iFilesize, DateTime dtLastWriteTime);
    }
}
