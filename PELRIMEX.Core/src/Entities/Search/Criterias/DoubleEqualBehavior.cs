namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Exact double equality; both objects must be boxed doubles, otherwise the unboxing cast
    /// throws.
    /// </summary>
    public class DoubleEqualBehavior : ASearchCriteria
    {
        /// <summary>
        /// Constructor of the class DoubleEqualBehavior
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public DoubleEqualBehavior(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Equals";
        }

        /// <summary>
        /// Define if the value contain in objValue is a double and matches the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Exact comparison, so values differing by rounding do not match.
            if ((double) objTerm == (double) objValue)
            {
                return 0;
            }
            return -1;
        }
    }
}
