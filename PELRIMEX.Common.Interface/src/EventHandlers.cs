using System;

namespace PELRIMEX.Common.Interface
{
    /// <typeparam name="T">Entity managing the delegate. Ex.: ProgressFinishedHandler&lt;ABNTOption&gt;</typeparam>
    /// <param name="objItem"></param>
    public delegate void ProgressFinishedHandler<T>(T objItem);

    /// <summary>
    /// This delegate is executed when an error happend in the finalization of the ABNT
    /// </summary>
    /// <typeparam name="T">Entity managing the delegate. Ex.: ProgressFailedHandler&lt;ABNTOption&gt;</typeparam>
    /// <param name="objItem"></param>
    /// <param name="excError"></param>
    public delegate void ProgressFailedHandler<T>(T objItem, Exception excError);

    /// <summary>
    /// This delegate is executed when there are any progress report.
    /// </summary>
    /// <typeparam name="T">Entity managing the delegate. Ex.: ProgressChangedHandler&lt;ABNTOption&gt;</typeparam>
    /// <param name="objItem"></param>
    /// <param name="iPctRead"></param>
    public delegate void ProgressChangedHandler<T>(T objItem, Int32 iPctRead);

    /// <summary>
    /// This delegate is executed when the total and the partial progress change.
    /// </summary>
    public delegate void ProgressTotalAndPartialChangedHandler<T>(T objStatus, Int32 iPctTotal, Int32 iPctPartial);
}
