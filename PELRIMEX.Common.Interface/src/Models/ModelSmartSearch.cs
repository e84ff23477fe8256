/*
 * Holds a smart search that is not tied to a shared folder. Number, name, search and location are
 * set in the constructor, and only the name is writable after that.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelSmartSearch : ISmartSearch,
        R_RALMETEC2013_0017,
        R_RALMETEC2013_0018,
        R_RALMETEC2013_0019,
        R_RALMETEC2013_0020,
        R_RALMETEC2013_0021,
        R_RALMETEC2013_0022,
        R_RALMETEC2013_0031
    {

        private string _sNumber;
        private string _sName;

        private ISearch _objSearch;

        private ILOCATION _objLocation;

        public ModelSmartSearch(string sNumber, string sName, ISearch objSearch, ILOCATION objLocation)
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
        /// Stores the value as given, with no validation or service call.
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
