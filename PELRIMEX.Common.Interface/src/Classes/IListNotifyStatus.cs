using System.Collections;
using System.Collections.Generic;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// A list that also reports what it is currently doing.
    /// </summary>
    public interface IListNotifyStatus : IList
    {
        /// <summary>
        /// Each IList should notify what is it's current status, id est what it is doing
        /// </summary>
        StatusDetails CurrentStatus { get; }
    }
}
