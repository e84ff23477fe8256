using System;
using System.IO;

namespace PelreNor.Utilities.Logger{

    /// <summary>
    /// OFCILogger is the interface that a class must implement to become 
    /// a log mechanism
    /// </summary>
    public interface OFCILogger{
        
        /// <summary>
        /// Logs a regular message
        /// </summary>
         void LogMessage(string sMessage);

        /// <summary>
        /// Logs an exception error
        /// </summary>
        /// <param name="sErrorUniqueID">Unique number that identifies this error</param>
        /// <param name="excError">Exception that was catched</param>
         void LogError(string sErrorUniqueID,System.Exception excError);

        /// <summary>
        /// Logs an exception error with extra details about the error.
        /// Could be useful to log more details about the error.
        /// </summary>
        /// <param name="sErrorUniqueID">Unique number that identifies this error</param>
        /// <param name="excError">Exception that was catched</param>
        /// <param name="sExtraErrorDetails">Extra details about the error</param>
         void LogError(string sErrorUniqueID,System.Exception excError,string sExtraErrorDetails);
        
        /// <summary>
        /// Logs one step.
        /// </summary>
        /// <param name="objStep">Step being logged as an OFCILogStep instance</param>
         void LogStep(OFCILogStep objStep);
        
        /// <summary>
        /// Logs a dump. Dump is a list of steps. They can be useful when some error occured
        /// in the last 20 steps, for example.
        /// </summary>
        /// <param name="arrSteps">Array of steps to be logged</param>
         void LogDump(OFCILogStep[] arrSteps);

        /// <summary>
        /// Returns a stream that represents the log file so one can see the log result.
        /// </summary>
        /// <returns>Stream that represents the log file</returns>
         Stream GetLogFile();

        /// <summary>
        /// Cleans the log file, so the log is empty.
        /// </summary>
         void CleanLogFile();

        /// <summary>
        /// Deletes the log file.
        /// </summary>
         void DeleteLogFile();
    }
}
