/*
 * Holds the location, author number and library number that identify one library download, either
 * copied from an ILIBRARY or given directly, and compares them with another such set of values
 * without regard to case.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface
{
    public class ExtendedMetadataDownloadInfo
    {

        private ILOCATION _objTargetLocation;
        private string _sAuthorNumber;
        private string _sLibraryNumber;

        #region Construst
        /// <summary>
        /// Reads the location, the author's number and the library's own number from the library.
        /// The three values are then fixed, because only getters expose them.
        /// </summary>
        public ExtendedMetadataDownloadInfo(ILIBRARY objLibrary)
        {
            _objTargetLocation = objLibrary.Location;
            _sAuthorNumber = objLibrary.Author.Number;
            _sLibraryNumber = objLibrary.Number;
        }

        public ExtendedMetadataDownloadInfo(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber)
        {
            _objTargetLocation = objTargetLocation;
            _sAuthorNumber = sAuthorNumber;
            _sLibraryNumber = sLibraryNumber;
        }

        #endregion

        #region public methdos

        /// <summary>
        /// True only when all three match. Locations are compared by their Number, and every
        /// comparison uses the invariant culture and ignores case, so author "ab12" equals "AB12".
        /// </summary>
        public bool IsEqual(ILOCATION objTargetLocation, string sAuthorNumber, string sLibraryNumber)
        {
            return _objTargetLocation.Number.Equals(objTargetLocation.Number, StringComparison.InvariantCultureIgnoreCase) &&
                  _sAuthorNumber.Equals(sAuthorNumber, StringComparison.InvariantCultureIgnoreCase) &&
                  _sLibraryNumber.Equals(sLibraryNumber, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion

        #region properties

        public ILOCATION Location
        {
            get { return _objTargetLocation; }
        }

        public string AuthorNumber
        {
            get { return _sAuthorNumber; }
        }

        public string LibraryNumber
        {
            get { return _sLibraryNumber; }
        }

        #endregion

    }
}
