using System;

using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// A named folder inside a location; it can be hidden and can sit under a parent folder.
    /// </summary>
    public interface ISharedFolder : R_RALMETEC2013_0023, R_RALMETEC2013_0024, R_RALMETEC2013_0025, R_RALMETEC2013_0026, R_RALMETEC2013_0027, R_RALMETEC2013_0028, R_RALMETEC2013_0029, R_RALMETEC2013_0030, R_RALMETEC2013_0034, R_RALMETEC2013_0035, R_RALMETEC2013_0036, R_RALMETEC2013_0037, R_RALMETEC2013_0038, R_RALMETEC2013_0039
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// Gets the number/GUID of this folder.
        /// </summary>
        String Number { get; }

        /// <summary>
        /// Gets the location that this shared folder is in.
        /// </summary>
        ILOCATION Location { get; }

        /// <summary>
        /// The parent shared folder.
        /// </summary>
        ISharedFolder Parent { get; }

        /// <summary>
        /// Can be shown or hidden without removing the folder.
        /// </summary>
        Boolean IsVisible { get; set; }
    }
}
