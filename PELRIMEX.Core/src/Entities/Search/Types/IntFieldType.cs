/*
 * Criteria type for integer terms, offering equal, greater-than and less-than criteria; a term is
 * accepted when it is a boxed int or when its text parses as an Int32. Its Name is left null. Its
 * criteria refer to the criteria type passed to the constructor rather than to this instance,
 * while the Author, Double, Library and String types pass themselves.
 */
using System;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Types
{
    public class IntFieldType : ISearchCriteriaType, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0008
    {
        private string _sName;
        private ReadOnlyCollection<ISearchCriteria> _lstAvialableCriterias;

        /// <summary>
        /// objCriteriaType becomes the owner that each criterion refers to; this instance only
        /// lists them.
        /// </summary>
        internal IntFieldType(ISearchCriteriaType objCriteriaType)
        {
            IntEqualBehavior objIntEqualBehavior = new IntEqualBehavior(objCriteriaType);
            IntGreaterThanBehavior objIntGreaterThanBehavior = new IntGreaterThanBehavior(objCriteriaType);
            IntLessThanBehavior objIntLessThanBehavior = new IntLessThanBehavior(objCriteriaType);

            Collection<ISearchCriteria> lstAvialableCriterias = new Collection<ISearchCriteria>();
            lstAvialableCriterias.Add(objIntEqualBehavior);
            lstAvialableCriterias.Add(objIntGreaterThanBehavior);
            lstAvialableCriterias.Add(objIntLessThanBehavior);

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
                // A boxed long 7 fails this unboxing, then "7" parses as an Int32 and IsValid
                // returns true; a boxed double 2.5 gives "2.5", which does not parse, so the
                // result is false.
                int iValue = (int) objTerm;               
                return true;
            }
            catch (InvalidCastException)
            {
                string sValue = objTerm.ToString();
                if (Int32.TryParse(sValue, out int iValue))
                {
                    return true;
                }
                return false;
            }
        }

        public bool ContainsCriteria(ISearchCriteria objCriteria)
        {
            if (_lstAvialableCriterias.Contains(objCriteria))
            {
                return true;
            }

            return false;
        }
    }
}
