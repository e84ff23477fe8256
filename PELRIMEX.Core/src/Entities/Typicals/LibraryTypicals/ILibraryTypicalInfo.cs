/*
 * Editable details of a library typical. Name, description and thumbnail can be set, while number
 * and project are read-only.
 */
using System;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities.Typicals.LibraryTypicals
{
    public interface ILibraryTypicalInfo : R0014
    {
        String Name { get; set; }

        String Number { get; }

        String Description { get; set; }

        IThumbnail Thumbnail { get; set; }

        IProject Project { get; }
    }
}
