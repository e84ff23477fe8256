/*
 * Appends timestamped entries to the text file whose path is given at construction: plain
 * messages, error reports with nested inner exceptions, single steps and numbered step dumps. Each
 * public logging call wraps its data in a LoggerInnerThread subclass and starts a new thread that
 * formats and appends the text, so the caller returns without waiting. All writers share one
 * static lock with the methods that read, empty and delete the file, across every logger instance,
 * so these file operations never overlap inside the process. Entries logged close together may
 * reach the file in either order, because thread scheduling decides which worker takes the lock
 * first.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace PelreNor.Utilities.Logger
{
	public class BRAVAFENTextFileLogger : OFCILogger
	{
		private string _sFile;

		public BRAVAFENTextFileLogger(string sFilePath)
		{
			_sFile = sFilePath;
		}

		public void LogMessage(string sMessage)
		{
			// The timestamp is taken later, when the worker thread runs WriteLog, so it can be
			// slightly later than this call.
			this.ExecuteThread(new MessageLoggerThread(this._sFile, sMessage));
		}

		public void LogError(string sErrorUniqueID, Exception excError, string sExtraErrorDetails)
		{
			this.ExecuteThread(new ErrorLoggerThread(this._sFile, sErrorUniqueID, excError, sExtraErrorDetails));
		}
		
		public void LogError(string sErrorUniqueID, Exception excError)
		{
			// A null details value makes AddExtraErrorDetails skip the details line.
			this.ExecuteThread(new ErrorLoggerThread(this._sFile, sErrorUniqueID, excError, null));
		}
		
		public void LogStep(OFCILogStep objStep)
		{
			this.ExecuteThread(new StepLoggerThread(this._sFile, objStep));
		}

		public void LogDump(OFCILogStep[] arrSteps)
		{
			// The array is kept by reference and read on the worker thread, so changes made to it
			// after this call can appear in the dump.
			this.ExecuteThread(new DumpLoggerThread(this._sFile, arrSteps));
		}

		/// <summary>
		/// One new thread per entry; exceptions thrown while writing are caught and dropped on that
		/// worker thread, so they never reach the caller.
		/// </summary>
		private void ExecuteThread(LoggerInnerThread objInnerThread)
		{
			ThreadStart objInnerStart = new ThreadStart(delegate
			{
				try
				{
					objInnerThread.WriteLog();
				}
				catch (Exception)
				{
				}
			});
			// A new Thread is a foreground thread by default, so pending writes keep the process
			// alive until they finish.
			Thread objInnerWorker = new Thread(objInnerStart);

			objInnerWorker.Start();
		}

		#region Control Methods

		public Stream GetLogFile()
		{
			// The stream is read-only and shares ReadWrite, so workers can still append while the
			// caller holds it. The lock covers only the opening, a missing file is created empty,
			// and the caller must dispose the stream.
			return LoggerInnerThread.GetFile(this._sFile);
		}

		public void CleanLogFile()
		{
			LoggerInnerThread.CleanFile(this._sFile);
		}

		public void DeleteLogFile()
		{
			LoggerInnerThread.RemoveFile(this._sFile);
		}

		#endregion

		#region Inner Classes and Objects

		private abstract class LoggerInnerThread
		{
			/// <summary>
			/// Static, so it is shared by every subclass and every logger instance.
			/// </summary>
			private static readonly object objSyncController = new object();

			protected const string CONST_S_TAB_VALUE = "\t";

			protected const string CONST_S_NEW_LINE_SYMBOL = "\r\n";
			protected const string CONST_S_MESSAGE_FORMAT = "{0}: {1}";
			protected const string CONST_S_DATE_FORMAT = "yyyy/MM/dd hh:mm:ss";

			private string _sFile;

			public abstract void WriteLog();

			private static void Write(string sFile, string sText)
			{
				lock (objSyncController)
				{
					// Append mode creates the file if it is missing. Opening and closing the
					// writer for each entry leaves no handle open between entries.
					using (StreamWriter objWriter = new StreamWriter(sFile, true))
					{
						objWriter.WriteLine(sText);
						objWriter.Close();
					}
				}
			}

			#region Control Methods

			public static Stream GetFile(string sFile)
			{
				Stream objRetVal;

				lock (objSyncController)
				{
					objRetVal = new FileStream(sFile, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
				}

				return objRetVal;
			}

			public static void RemoveFile(string sFile)
			{
				lock (objSyncController)
				{
					File.Delete(sFile);
				}
			}

			public static void CleanFile(string sFile)
			{
				lock (objSyncController)
				{
					// File.Delete does nothing when the file is missing. Creating the empty file
					// inside the same lock keeps any write from slipping in between.
					File.Delete(sFile);
					// Closing the returned stream releases the handle so later appends can open
					// the file.
					File.Create(sFile).Close();
				}
			}

			#endregion

			protected LoggerInnerThread(string sFile)
			{
				this._sFile = sFile;
			}
			
			protected void DoWrite(string sText)
			{
				LoggerInnerThread.Write(this._sFile, sText);
			}
		}

		private class MessageLoggerThread : LoggerInnerThread
		{
			private string _sMessage;

			public MessageLoggerThread(string sFile, string sMessage) : base(sFile)
			{
				this._sMessage = sMessage;
			}
			
			public override void WriteLog()
			{
				// Variables
				StringBuilder objOutput = new StringBuilder();

				// Building message
				objOutput.AppendFormat(CONST_S_MESSAGE_FORMAT,
					DateTime.Now.ToString(CONST_S_DATE_FORMAT), 
					this._sMessage);
				
				// Outputs message
				this.DoWrite(objOutput.ToString());
			}
		}
		
		private class ErrorLoggerThread : LoggerInnerThread
		{
			private const string CONST_S_ERROR_MESSAGE_START		= "Error ID - {0}\r\nERROR LOG START";
			private const string CONST_S_ERROR_MESSAGE_END			= "\r\nERROR LOG END";
			
			private const string CONST_S_INNER_ERROR_MESSAGE_FORMAT	= "\r\n\tType: {0}\r\n\tMessage: {1}\r\n\tSource: {2}\r\n\tStack: {3}";
			private const string CONST_S_INNER_ERROR_PREFIX			= "INNER ";
			private const string CONST_S_INNER_ERROR_START			= "{0}ERROR START";
			private const string CONST_S_INNER_ERROR_END			= "{0}ERROR END";

			private Exception _excError;

			private string _sErrorUniqueID;

			private string _sExtraErrorDetails;

			public ErrorLoggerThread(string sFile, string sErrorUniqueID, Exception excError, string sExtraErrorDetails) : base(sFile)
			{
				this._excError = excError;
				this._sErrorUniqueID = sErrorUniqueID;
				this._sExtraErrorDetails = sExtraErrorDetails;
			}

			/// <summary>
			/// Builds one START/END block per exception level and recurses into InnerException. The
			/// level's text is formatted with single tabs, and every tab, including those added
			/// after stack-trace line breaks, is then replaced with sInnerTabs. For example, the
			/// top level keeps one tab, while the first inner level gets two tabs and the heading
			/// "INNER ERROR START". The inner block is appended after the replace, so its
			/// indentation is not widened again. A null StackTrace, as on an exception that was
			/// never thrown, makes Replace throw, and the block is rebuilt with an empty stack.
			/// </summary>
			private string GetErrorFormatted(Exception excCurrentError, string sInnerPrefix, string sInnerTabs)
			{
				// Variables
				StringBuilder objErrorFormatted = new StringBuilder();

				// Verifies the possibilty of a null StackTrace
				try
				{
					// Builds exception
					objErrorFormatted.AppendFormat(
						CONST_S_INNER_ERROR_MESSAGE_FORMAT,
						excCurrentError.GetType().ToString(),
						excCurrentError.Message,
						excCurrentError.Source,
						excCurrentError.StackTrace.Replace("\n", "\n\t"));
				}
				catch (NullReferenceException)
				{
					// Builds exception without stack
					objErrorFormatted.AppendFormat(
						CONST_S_INNER_ERROR_MESSAGE_FORMAT,
						excCurrentError.GetType().ToString(),
						excCurrentError.Message,
						excCurrentError.Source,
						string.Empty);
				}
				
				// Append proper tabs
				objErrorFormatted.Replace(CONST_S_TAB_VALUE, sInnerTabs);

				// Adds identification before error and after it.
				objErrorFormatted.Insert(0,
					CONST_S_NEW_LINE_SYMBOL + sInnerTabs + string.Format(CONST_S_INNER_ERROR_START, sInnerPrefix));

				// Verifies if the error has any inner exception
				if (excCurrentError.InnerException != null)
				{
					// Adds inner exception data with next level tabs
					objErrorFormatted.Append(
						GetErrorFormatted(excCurrentError.InnerException, sInnerPrefix + CONST_S_INNER_ERROR_PREFIX, sInnerTabs + CONST_S_TAB_VALUE));
				}

				// The closing marker follows any inner block, so inner blocks nest inside their
				// parent's START/END pair.
				objErrorFormatted.Append(
					CONST_S_NEW_LINE_SYMBOL + sInnerTabs + string.Format(CONST_S_INNER_ERROR_END, sInnerPrefix));

				// Returns error
				return objErrorFormatted.ToString();
			}

			private void AddExtraErrorDetails(StringBuilder objBuilder)
			{
				// Null or empty details add nothing, not even a line break.
				if (!(string.IsNullOrEmpty(this._sExtraErrorDetails)))
				{
					objBuilder.Append(CONST_S_NEW_LINE_SYMBOL + this._sExtraErrorDetails);
				}
			}
			
			public override void WriteLog()
			{
				// Variables
				string sInnerPrefix = string.Empty;
				string sInnerTabs = CONST_S_TAB_VALUE;
				// The resulting layout is the id line, ERROR LOG START, an optional details line,
				// the nested error blocks and then ERROR LOG END, all after the timestamp prefix.
				StringBuilder objBuilderMessage = new StringBuilder(string.Format(
					CONST_S_ERROR_MESSAGE_START, this._sErrorUniqueID));
				StringBuilder objOutput = new StringBuilder();

				this.AddExtraErrorDetails(objBuilderMessage);

				objBuilderMessage.Append(this.GetErrorFormatted(this._excError, sInnerPrefix, sInnerTabs));
				objBuilderMessage.Append(CONST_S_ERROR_MESSAGE_END);

				// Building output stream
				objOutput.AppendFormat(CONST_S_MESSAGE_FORMAT,
					DateTime.Now.ToString(CONST_S_DATE_FORMAT),
					objBuilderMessage.ToString());

				// Outputs error
				this.DoWrite(objOutput.ToString());
			}
		}

		private class StepLoggerThread : LoggerInnerThread
		{
			private const string CONST_S_STEP_MESSAGE_FORMAT = "STEP - {0}";
			
			private OFCILogStep _objStep;
			
			public StepLoggerThread(string sFile, OFCILogStep objStep) : base(sFile)
			{
				this._objStep = objStep;
			}

			public override void WriteLog()
			{
				// Variables
				StringBuilder objOutput = new StringBuilder();

				// Builds output
				objOutput.AppendFormat(CONST_S_MESSAGE_FORMAT,
					DateTime.Now.ToString(CONST_S_DATE_FORMAT),
					string.Format(CONST_S_STEP_MESSAGE_FORMAT, this._objStep.ToString()));

				// Outputs Message
				this.DoWrite(objOutput.ToString());
			}
		}

		private class DumpLoggerThread : LoggerInnerThread
		{
			private const string CONST_S_DUMP_HEADER = "STEP DUMP";
			private const string CONST_S_SINGLE_STEP_FORMAT = "\r\n\t#{0}: {1}";
			
			private OFCILogStep[] _arrSteps;

			public DumpLoggerThread(string sFile, OFCILogStep[] arrSteps) : base(sFile)
			{
				this._arrSteps = arrSteps;
			}
			
			public override void WriteLog()
			{
				// Variables
				StringBuilder objOutput = new StringBuilder("STEP DUMP\r\n");

				#region Write Steps

				// Foreach step logged
				for (int i = 0; i < this._arrSteps.Length; i++)
				{
					// Steps are numbered from 1, so the third element is written as "#3: ...". An
					// empty array writes only the header, and a null array throws and writes
					// nothing.
					objOutput.AppendFormat(CONST_S_SINGLE_STEP_FORMAT, i+1,
						this._arrSteps[i].ToString());
				}

				#endregion

				// Outputs dump
				this.DoWrite(string.Format(CONST_S_MESSAGE_FORMAT,
					DateTime.Now.ToString(CONST_S_DATE_FORMAT),
					CONST_S_DUMP_HEADER + objOutput.ToString()));
			}
		}

		#endregion
	}
}
