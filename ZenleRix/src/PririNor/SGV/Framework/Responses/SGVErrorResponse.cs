/*
 * Holds an error message and, when reported, throws it as a plain exception, unless the message is
 * empty or only whitespace.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using System;

namespace PririNor.SGV.Framework.Responses
{
	public class SGVErrorResponse : SGVIActionResponse
	{
		string _sErrorMessage;
		public SGVErrorResponse(string sErrorMessage)
		{
			this._sErrorMessage = sErrorMessage;
		}

		public void DoResponse()
		{
		}

		public void ReportErrorMessage()
		{
			if (!this.HasErrors)
				return;
			// The exception carries the stored text as given, without trimming.
			throw new System.Exception(this._sErrorMessage);
		}

		public bool HasErrors
		{
			get
			{
				// A null message makes this throw NullReferenceException.
				return this._sErrorMessage.Trim() != string.Empty;
			}
		}
	}
}
