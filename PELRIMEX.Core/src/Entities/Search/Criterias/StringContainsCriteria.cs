using System;
using PELRIMEX.Core.Requirements;


namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Case-insensitive substring match whose result is also used as relevance.
    /// </summary>
    public class StringContainsCriteria : ASearchCriteria,R_RALMETEC2013_0009, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015,R_RALMETEC2013_0016, R_RALMETEC2013_0006
    {
        /// <summary>
        /// Constructor of the class StringContainsCriteria
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public StringContainsCriteria(ISearchCriteriaType objCriteriaType) : base(objCriteriaType)
        {
            _sName = "Contains";
        }

        /// <summary>
        /// Define if the value contain in objValue is a string and matches the term contain in objTerm
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>Position of the term in the value if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            string bObjValue = objValue as string;
            // The position is returned, so a match at the start gives 0 and a later match gives a
            // higher number; an empty term gives 0.
            return bObjValue.IndexOf(objTerm as string, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
