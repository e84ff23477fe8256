using ZenleRix.Utils;
using ZenleRix.Interface.ScheduleBOM;
using PELRIMEX.Interface.UI;
using PELRIMEX.Common.Interface.General.Command;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.ScheduleBOM
{
	public class OFCScheduleService
	{
		#region Start Schedule BOM 
		/// <summary>
		/// Start Schedule BOM command 
		/// </summary>
		[CommandMethod("BOM")]
		public static void CmdBOM()
		{
			// Free and trial licences see the ad window first. The wizard then runs in every case.
			if (OFCCADServices.IsFree || OFCCADServices.IsTrial)
			{
				WindowController.ShowAd(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle,
					OFCCADServices.MainProductSeed);
			}
			OFCScheduleService.Run();
		}
		#endregion

		#region Run Method
		/// <summary>
		/// Run this instance.
		/// </summary>
		public static void Run()
		{
			// The window is created and shown inside the callback given to OFCCultureOverride.Use.
			// ShowModalWindow blocks until it closes.
			PELRIMEX.Interface.Localization.OFCCultureOverride.Use(() =>
			{
				ScheduleMainWindow window = new ScheduleMainWindow();
				Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(window);
			});
		}

		/// <summary>
		/// Run this instance.
		/// </summary>
		public static void Run(ObjectIdCollection lstSelectedObjectIds)
		{
			// Same as Run(), but the window is given the selected object ids.
			PELRIMEX.Interface.Localization.OFCCultureOverride.Use(() =>
			{
				ScheduleMainWindow window = new ScheduleMainWindow(lstSelectedObjectIds);
				Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(window);
			});
		}
		#endregion
	}
}
