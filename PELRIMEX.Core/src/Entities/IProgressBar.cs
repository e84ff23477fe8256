/*
 * Receives progress reports as a message format string and a percentage.
 */
using System;

namespace PELRIMEX.Core.Entities
{
    public interface IProgressBar
    {
        void ReportProgress(String sMessageFormat, Int32 iPercentage);
    }
}
