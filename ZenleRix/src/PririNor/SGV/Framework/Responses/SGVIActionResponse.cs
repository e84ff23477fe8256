namespace PririNor.SGV.Framework.Responses
{
	/// <summary>
	/// What an action returns: DoResponse carries out its outcome and ReportErrorMessage raises
	/// its error, if any.
	/// </summary>
	public interface SGVIActionResponse
	{
		void DoResponse();
		void ReportErrorMessage();
	}
}
