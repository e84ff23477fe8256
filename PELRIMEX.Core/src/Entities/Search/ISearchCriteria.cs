/*
 * A named comparison that belongs to a criteria type. FormatTerm prepares a search term, and
 * Matches compares a value with a term, returning an Int32 rather than a Boolean.
 */
using System;

using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities.Search
{
	public interface ISearchCriteria : R_RALMETEC2013_0009, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0012, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0007, R_RALMETEC2013_0008
	{
		String Name { get; }

		ISearchCriteriaType CriteriaType { get; }

        Int32 Matches(Object objValue, Object objTerm);

        Object FormatTerm(Object objTerm);
	}
}
