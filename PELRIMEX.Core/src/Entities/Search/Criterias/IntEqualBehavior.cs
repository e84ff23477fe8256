namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Uses object Equals, so a boxed int term only matches a boxed int value, not a long or
    /// double.
    /// </summary>
    public class IntEqualBehavior : ASearchCriteria
    {
        /// <summary>
        /// Constructor of the class IntEqualBehavior
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public IntEqualBehavior(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is an integer and matches the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Throws if objTerm is null.
            if (objTerm.Equals(objValue))
            {
                return 0;
            }
            return -1;
        }
    }
}
