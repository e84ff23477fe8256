using System;

namespace PELRIMEX.Common.Interface 
{
    /// <summary>
    /// Defines for an object, how it should work with Progress.
    /// </summary>
    public interface ProgressStrategy
    {
        /// <summary>
        /// bytesRead : How many bytes where read in the operation
        /// </summary>
        void DoReportProgress(long lTotalRead);
    }
}
