/*
 * Groups the criteria that can be used with one kind of term. AvaliableCriterias lists them,
 * ContainsCriteria tests whether a given criterion belongs, and IsValid checks whether a term
 * suits this type.
 */
using System;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Enums;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearchCriteriaType : R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0008
	{
		ReadOnlyCollection<ISearchCriteria> AvaliableCriterias { get; }

		String Name { get; }

		Boolean IsValid(Object objTerm);

		Boolean ContainsCriteria(ISearchCriteria objCriteria);
	}
}
