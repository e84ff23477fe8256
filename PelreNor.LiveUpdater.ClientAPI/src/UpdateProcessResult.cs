using System;
using System.Collections.Generic;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents the result of the whole update process.
    /// </summary>
    public class UpdateProcessResult
    {
        #region "Member Variables"

        /// <summary>
        /// Holds the success count, or G_I_WINDOW_MINIMIZED_VALUE when the download form was left
        /// open in the tray, so callers must check for the negative value before treating it as a
        /// count.
        /// </summary>
        private int _iResultCount;
        private bool _bCancelledByUser;
        private bool _bHadErrors;

        private Dictionary<string, OFCUpdateRequestStatus> _mapStatusByNumber;

        #endregion

        /// <summary>
        /// Initializes an UpdateProcessResult instance
        /// </summary>
        /// <param name="iResultCount">The value to be returned. Can be one of the
        /// BRAVAFENLiveUpdaterDefaultInterface constant values</param>
        /// <param name="bCancelledByUser">Boolean value indicating if the whole update 
        /// process was cancelled by the user</param>
        /// <param name="bHadErrors">Boolean value indicating if there were errors or not</param>
        public UpdateProcessResult(int iResultCount, bool bCancelledByUser, bool bHadErrors)
        {
            // This overload starts with an empty map rather than null, so StatusByNumber can be
            // enumerated without a null check when no request was processed.
            _mapStatusByNumber = new Dictionary<string, OFCUpdateRequestStatus>();
            _iResultCount = iResultCount;
            _bCancelledByUser = bCancelledByUser;
            _bHadErrors = bHadErrors;
        }

        /// <summary>
        /// Initializes an UpdateProcessResult instance
        /// </summary>
        /// <param name="mapStatusByNumber">A Dictionary&lt;string,BRAVAFENUpdate&gt; 
        /// containing references for each componenty, and its corresponding
        /// OFCUpdateRequestStatus.</param>
        /// <param name="iResultCount">The value to be returned. Can be one of the
        /// BRAVAFENLiveUpdaterDefaultInterface constant values</param>
        /// <param name="bCancelledByUser">Boolean value indicating if the whole update 
        /// process was cancelled by the user</param>
        /// <param name="bHadErrors">Boolean value indicating if there were errors or not</param>
        public UpdateProcessResult(Dictionary<string, OFCUpdateRequestStatus> mapStatusByNumber,
            int iResultCount, bool bCancelledByUser, bool bHadErrors)
        {
            // The map is stored by reference, not copied; later changes by the download form or
            // the caller show through StatusByNumber. A null passed here stays null.
            _mapStatusByNumber = mapStatusByNumber;
            _iResultCount = iResultCount;
            _bCancelledByUser = bCancelledByUser;
            _bHadErrors = bHadErrors;
        }

        /// <summary>
        /// Gets the Dictionary&lt;string,BRAVAFENUpdate&gt; 
        /// containing references for each componenty, and its corresponding
        /// OFCUpdateRequestStatus.
        /// </summary>
        public Dictionary<string, OFCUpdateRequestStatus> StatusByNumber
        {
            // Keys are the component numbers of the requests; the value is each request's final
            // status.
            get { return _mapStatusByNumber; }
        }

        /// <summary>
        /// Gets the number of successfuly updated components
        /// </summary>
        public int ResultCount
        {
            get { return _iResultCount; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the whole operation was 
        /// cancelled by the user or not.
        /// </summary>
        public bool CancelledByUser
        {
            // False does not prove completion: a result built for a tray-minimized form also
            // carries false here while the work is still pending.
            get { return _bCancelledByUser; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether there were errors or not.
        /// </summary>
        public bool HadErrors
        {
            get { return _bHadErrors; }
        }
    }
}
