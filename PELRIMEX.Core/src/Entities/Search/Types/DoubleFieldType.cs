/*
 * Criteria type for floating-point terms, named "Double", offering equal, greater-than and
 * less-than criteria that each keep a reference to this type. IsValid accepts a boxed double or a
 * term whose text parses as a double, and ContainsCriteria checks the fixed list.
 */
using System;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Types
{
    public class DoubleFieldType : ISearchCriteriaType, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0008
    {
        private string _sName;
        private ReadOnlyCollection<ISearchCriteria> _lstAvaliableCriterias;

        internal DoubleFieldType()
        {
            _sName = "Double";
            DoubleEqualBehavior objDoubleEqualBehavior = new DoubleEqualBehavior(this);
            DoubleGreaterThanBehavior objDoubleGreaterThanBehavior = new DoubleGreaterThanBehavior(this);
            DoubleLessThanBehavior objDoubleLessThanBehavior = new DoubleLessThanBehavior(this);

            Collection<ISearchCriteria> lstAvaliableCriterias = new Collection<ISearchCriteria>();
            lstAvaliableCriterias.Add(objDoubleEqualBehavior);
            lstAvaliableCriterias.Add(objDoubleGreaterThanBehavior);
            lstAvaliableCriterias.Add(objDoubleLessThanBehavior);

            // Only this read-only wrapper survives the constructor, so the three criteria and
            // their order cannot change later.
            _lstAvaliableCriterias = new ReadOnlyCollection<ISearchCriteria>(lstAvaliableCriterias);
        }

        public string Name
        {
            get { return _sName; }
        }

        public ReadOnlyCollection<ISearchCriteria> AvaliableCriterias
        {
            get { return _lstAvaliableCriterias; }
        }

        public bool IsValid(object objTerm)
        {
            try
            {
                // Unboxing needs the exact type: a boxed double passes, but a boxed int such as 5
                // throws InvalidCastException and falls through to the text check.
                double dValue = (double)objTerm;               
                return true;
            }
            catch (InvalidCastException)
            {
                string sValue = objTerm.ToString();
                // In that example 5 becomes "5", which parses, so the result is true; "abc" fails
                // to parse and gives false. Parsing uses the current culture.
                if (Double.TryParse(sValue, out double dValue))
                {
                    return true;
                }
                return false;
            }
        }

        public bool ContainsCriteria(ISearchCriteria objCriteria)
        {
            return _lstAvaliableCriterias.Contains(objCriteria);
        }
    }
}
