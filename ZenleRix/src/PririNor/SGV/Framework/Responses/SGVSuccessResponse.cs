/*
 * Success response whose two methods do nothing, so showing or reporting it has no effect.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace PririNor.SGV.Framework.Responses
{
	public class SGVSuccessResponse : SGVIActionResponse
	{
		public SGVSuccessResponse()
		{
		}

		public void DoResponse()
		{
		}

		public void ReportErrorMessage()
		{
		}
	}
}
