/*
 * A library price zone, identified by a number and a name.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IPRICE_ZONE : IIDSEntity
    {
        ILIBRARY Library { get; }

        String Number { get; }

        String Name { get; }
    }
}
