/*
 * Proxy settings: a server, a port, a user and password, and a Use100Continue flag.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IProxySetting
    {
        String Server { get; }

        Int32 Port { get; }

        String User { get; }

        String Password { get; }

        Boolean Use100Continue { get; }
    }
}
