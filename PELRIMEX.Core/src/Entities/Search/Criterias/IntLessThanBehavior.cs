namespace PELRIMEX.Core.Entities.Search.Criterias
{
    /// <summary>
    /// Passes when the value is strictly less than the term; both must be boxed ints.
    /// </summary>
    public class IntLessThanBehavior : ASearchCriteria
    {
        /// <summary>
        /// Constructor of the class IntLessThanBehavior
        /// </summary>
        /// <param name="objCriteriaType">Criteria Type of the search.</param>
        public IntLessThanBehavior(ISearchCriteriaType objCriteriaType)
            : base(objCriteriaType)
        {
            _sName = "Less Then";
        }

        /// <summary>
        /// Define if the value contain in objValue is an integer and matches the term contain in objTerm.
        /// </summary>
        /// <param name="objValue">Value to test</param>
        /// <param name="objTerm">Term to check</param>
        /// <returns>0 if it matches, -1 if it doesn't match</returns>
        public override int Matches(object objValue, object objTerm)
        {
            // Example: term 5, value 4 gives 0; value 5 gives -1.
            if ((int) objTerm > (int) objValue)
            {
                return 0;
            }
            return -1;
        }
    }
}
