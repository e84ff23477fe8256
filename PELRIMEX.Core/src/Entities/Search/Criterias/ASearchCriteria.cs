using System;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Base of all search criteria; subclasses set _sName in their constructor, otherwise Name
    /// stays null.
    /// </summary>
    public abstract class ASearchCriteria : ISearchCriteria, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016,R_RALMETEC2013_0007,R_RALMETEC2013_0008
    {
        #region members
        protected string _sName;
        protected ISearchCriteriaType _objCriteriaType;

        /// <summary>
        /// Constructor of the search criteria
        /// </summary>
        /// <param name="objCriteriaType">Type of the criteria</param>
        public ASearchCriteria(ISearchCriteriaType objCriteriaType)
        {
            _objCriteriaType = objCriteriaType;
        }

        #endregion


        #region ISearchCriteria Members

        /// <summary>
        /// Name of the search critria
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        /// <summary>
        /// Type of the critria
        /// </summary>
        public ISearchCriteriaType CriteriaType
        {
            get { return _objCriteriaType; }
        }

        /// <summary>
        /// Format the term given to be use by the DAO
        /// </summary>
        public virtual object FormatTerm(object objTerm)
        {
            // Default leaves the term unchanged; string criteria override this to build a pattern
            // for the DAO.
            return objTerm;
        }

        /// <summary>
        /// Define if the value contain in objValue matches the term contain in objTerm
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public abstract int Matches(object objValue, object objTerm);

        #endregion
    }
}
