/*
 * Common contract for library resource entries: the resource they belong to, a number, extended
 * description text, and an owner lookup that returns a general entity.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY_RESOURCE_ITEM : IIDSEntity
    {
        ILIBRARY_RESOURCE LibraryResource { get; }

        String Number { get; }

        String ExtendedDescription { get; }

        IIDSEntity GetOwner();
    }
}
