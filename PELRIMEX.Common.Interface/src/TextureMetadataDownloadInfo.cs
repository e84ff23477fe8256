/*
 * Identifies one author's metadata download by its target location and author number, which are
 * either taken from an IAUTHOR or passed in directly.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface
{
    public class TextureMetadataDownloadInfo
    {
        private ILOCATION _objTargetLocation;
        private string _sAuthorNumber;


        public TextureMetadataDownloadInfo(IAUTHOR objAuthor)
        {
            _objTargetLocation = objAuthor.Location;
            _sAuthorNumber = objAuthor.Number;
        }

        public TextureMetadataDownloadInfo(ILOCATION objTargetLocation, string sAuthorNumber)
        {
            _objTargetLocation = objTargetLocation;
            _sAuthorNumber = sAuthorNumber;
        }

        /// <summary>
        /// The location is compared by reference, because == on interface-typed values cannot be
        /// overloaded, and the number is compared by string value. For example, the same number
        /// with a different location object gives false.
        /// </summary>
        public bool IsEqual(ILOCATION objTargetLocation, string sAuthorNumber)
        {
            return _objTargetLocation == objTargetLocation && _sAuthorNumber == sAuthorNumber;
        }

        public ILOCATION Location{get{return _objTargetLocation;}}
        public string AuthorNumber { get { return _sAuthorNumber; } }

    }
}
