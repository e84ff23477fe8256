/*
 * One item in a project, referenced by its handle, product part number, library number, author
 * number and category.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IProjectItem
    {
        String Handle { get; }

        String ProductPartNumber { get; }

        String LibraryNumber { get; }

        String AuthorNumber { get; }

        Category Category { get; }
    }
}
