/*
 * Declares a delegate that turns an entity and a full path into a string.
 */
using System;

namespace PELRIMEX.Common.Interface.Classes
{
    public delegate String CustomFormatter<T>(T entity, String sFullPath);
}
