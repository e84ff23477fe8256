/*
 * Criteria type for string terms with four criteria: equal, contains, not equal and not contains,
 * each built with a reference to this type. IsValid accepts any term that casts to string,
 * ContainsCriteria checks the fixed list, and Name is left null.
 */
using System;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Types
{
    public class StringFieldType : ISearchCriteriaType, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0008, R_RALMETEC2013_0009, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016
    {
        private string _sName;
        private ReadOnlyCollection<ISearchCriteria> _lstAvialableCriterias;

        internal StringFieldType()
        {
            StringEqualCriteria objEqualCriteria = new StringEqualCriteria(this);
            StringContainsCriteria objStringContainsCriteria = new StringContainsCriteria(this);
            StringNotEqualCriteria objNotEqualCriteria = new StringNotEqualCriteria(this);
            StringNotContainsCriteria objStringNotContainsCriteria = new StringNotContainsCriteria(this);

            // The insertion order sets the order of AvaliableCriterias: equal, contains, not
            // equal, not contains.
            Collection<ISearchCriteria> lstAvialableCriterias = new Collection<ISearchCriteria>();
            lstAvialableCriterias.Add(objEqualCriteria);
            lstAvialableCriterias.Add(objStringContainsCriteria);
            lstAvialableCriterias.Add(objNotEqualCriteria);
            lstAvialableCriterias.Add(objStringNotContainsCriteria);

            _lstAvialableCriterias = new ReadOnlyCollection<ISearchCriteria>(lstAvialableCriterias);
            _sName = null;
        }

        public string Name
        {
            get { return _sName; }
        }

        public ReadOnlyCollection<ISearchCriteria> AvaliableCriterias
        {
            get { return _lstAvialableCriterias; }
        }

        public bool IsValid(object objTerm)
        {         
            try
            {
                // This is a reference cast, not a conversion: a boxed int 5 throws
                // InvalidCastException and gives false, while null casts and gives true.
                string sValue = (string) objTerm;
                return true;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public bool ContainsCriteria(ISearchCriteria objCriteria)
        {
            // Membership uses the default equality of ISearchCriteria, so a criterion from another
            // StringFieldType instance, such as the one inside each UserTagsField, matches only if
            // its Equals says so.
            return _lstAvialableCriterias.Contains(objCriteria);
        }
    }
}
