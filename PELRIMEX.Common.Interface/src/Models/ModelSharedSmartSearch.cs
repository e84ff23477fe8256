/*
 * Holds a smart search saved in a shared folder: its number, name, search definition and location,
 * all given to the constructor. Only the name can change afterwards.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelSharedSmartSearch : ISharedSmartSearch, ISmartSearch,
        R_RALMETEC2013_0017,
        R_RALMETEC2013_0018,
        R_RALMETEC2013_0019,
        R_RALMETEC2013_0020,
        R_RALMETEC2013_0021,
        R_RALMETEC2013_0022,
        R_RALMETEC2013_0031,
        R_RALMETEC2013_0032,
        R_RALMETEC2013_0033
    {
        private string _sNumber;
        private string _sName;

        private ISearch _objSearch;
        private ILOCATION _objLocation;

        public ModelSharedSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation)
        {
            _sNumber = sNumber;
            _sName = sName;
            _objSearch = objSearch;
            _objLocation = objLocation;
        }

        #region Public Properties.

        public string Number
        {
            get { return _sNumber; }
        }

        /// <summary>
        /// Stores any value, including null or empty, with no check or service call, unlike the
        /// shared folder's name.
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
            }
        }

        public ISearch Search
        {
            get { return _objSearch; }
        }

        public ILOCATION Location
        {
            get { return _objLocation; }
        }
        #endregion
    }
}
