/*
 * Criteria type for library terms, named "Library", offering an equal and a not-equal criterion
 * that each keep a reference to this type. A term is valid when it casts to ILIBRARY, and
 * ContainsCriteria reports whether a criterion is in that fixed list.
 */
using System;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search.Types
{
    public class LibraryFieldType : ISearchCriteriaType, R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0008, R_RALMETEC2013_0011
    {
        private string _sName;
        private ReadOnlyCollection<ISearchCriteria> _lstAvaliableCriterias;

        internal LibraryFieldType()
        {
            _sName = "Library";
            LibraryEqualCriteria objLibraryEqualCriteria = new LibraryEqualCriteria(this);
            LibraryNotEqualCriteria objLibraryNotEqualCriteria = new LibraryNotEqualCriteria(this);

            Collection<ISearchCriteria> lstAvaliableCriterias = new Collection<ISearchCriteria>();
            lstAvaliableCriterias.Add(objLibraryEqualCriteria);
            lstAvaliableCriterias.Add(objLibraryNotEqualCriteria);

            // The backing collection is dropped after construction, so the list stays at these two
            // entries.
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
                // Null casts successfully and counts as valid; a non-null term that is not an
                // ILIBRARY, such as a plain string, throws InvalidCastException and returns false.
                ILIBRARY objLibrary = (ILIBRARY)objTerm;                
                return true;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public bool ContainsCriteria(ISearchCriteria objCriteria)
        {
            // Contains relies on the default equality comparer for ISearchCriteria.
            if (_lstAvaliableCriterias.Contains(objCriteria))
            {
                return true;
            }

            return false;
        }
    }
}
