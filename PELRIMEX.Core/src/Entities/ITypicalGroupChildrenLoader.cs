/*
 * Loads the local typicals of a group into a list supplied by the caller. The second overload adds
 * a flag that controls whether a cache is used.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
    public interface ITypicalGroupChildrenLoader : R0027, R0004, R0001
    {
        void LoadLocalTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals);

        void LoadLocalTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, Boolean bUseCache);
    }
}
