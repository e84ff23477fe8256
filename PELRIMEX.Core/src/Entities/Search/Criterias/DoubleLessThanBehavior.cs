namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Passes when the value is strictly less than the term; both must be boxed doubles.
    /// </summary>
    public class DoubleLessThanBehavior : ASearchCriteria
    {
        /// <summary>
        /// Constructor of the class DoubleLessThanBehavior
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public DoubleLessThanBehavior(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Less Then";
        }

        /// <summary>
        /// Define if the value contain in objValue is a double and matches the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Example: term 10, value 9.5 gives 0; value 10 gives -1.
            if ((double) objTerm > (double) objValue)
            {
                return 0;
            }
            return -1;
        }
    }
}
