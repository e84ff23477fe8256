/*
 * Wraps thumbnail bytes behind IThumbnail. GetNewImageStreamInstance gives each caller a new
 * MemoryStream over the same array, so callers do not share a stream position. AsArray returns
 * that array itself, not a copy.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Requirements;

using System.IO;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelTypicalThumbnail : IThumbnail, R0002, R0003
    {
        #region MEMBERS

        private byte[] _arrThumbnail;

        #endregion

        #region CONSTRUCTORS

        public ModelTypicalThumbnail(byte[] arrThumbnail)
        {
            _arrThumbnail = arrThumbnail;
        }
        
        #endregion

        #region METHODS

        public Stream GetNewImageStreamInstance()
        {
            return new MemoryStream(_arrThumbnail);
        }

        public bool IsValid()
        {
            // Null or zero-length arrays are invalid; a MemoryStream cannot be built over a null
            // array.
            return (null != _arrThumbnail) && (_arrThumbnail.Length > 0);
        }

        public byte[] AsArray()
        {
            return _arrThumbnail;
        }
        
        #endregion
    }
}
