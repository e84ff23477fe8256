/*
 * Declares a single callback that receives a progress value as an Int32.
 */
using System;

namespace PELRIMEX.Common.Interface
{
    public interface IReportProgress
    {
        void ReportProgress(Int32 iPctRead);
    }
}
