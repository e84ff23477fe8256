/*
 * Runs the special-products manager through externally assigned callbacks. The PES command shows
 * an ad in free or trial mode and then calls Run. Run does nothing unless
 * OnCreateSpecialPELRIMEXProject is assigned. That callback fills the static product cache by
 * reference. The cached products are then copied into a new project and handed to the manager. The
 * cache is passed to OnApplyChangesInSpecialItems only when the manager returns true.
 */
using Autodesk.AutoCAD.Runtime;
using PELRIMEX.Interface.Services;
using PELRIMEX.Interface.UI;
using PELRIMEX.IO.File.Data;
using ZenleRix.Pribelio;
using ZenleRix.Utils;
using System.Collections.Generic;
using ApplicationSvcs = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenleRix.Pribelio
{    

    public class OFCPribelioService
    {
        #region Event Handlers

        /// <summary>
        /// The dictionary is passed by ref, so a handler may replace the cache instance outright.
        /// Run reads the field again afterwards.
        /// </summary>
        public delegate void CreateSpecialPELRIMEXProject(ref Dictionary<object, PELRIMEXProduct> dictCacheProducts);

        public static CreateSpecialPELRIMEXProject OnCreateSpecialPELRIMEXProject;

        public delegate void ApplyChangesInSpecialItems(Dictionary<object, PELRIMEXProduct> dictCacheProducts);

        public static ApplyChangesInSpecialItems OnApplyChangesInSpecialItems;
        
        #endregion

        #region Command
        [CommandMethod("PES")]
        public static void CmdOFCPES()
        {
            // show Ad
            if (OFCCADServices.IsFree || OFCCADServices.IsTrial)
                WindowController.ShowAd(ApplicationSvcs.MainWindow.Handle, OFCCADServices.MainProductSeed);

            Run();
        }

        #endregion

        #region Private Fields 

        /// <summary>
        /// Static and never cleared here, so entries from an earlier PES run are still present when
        /// the create callback is next called.
        /// </summary>
        private static Dictionary<object, PELRIMEXProduct> _dictCacheProducts = new Dictionary<object, PELRIMEXProduct>();

        #endregion

        #region Public Static Methods

        public static void Run()
        {
            if (OnCreateSpecialPELRIMEXProject == null)
                return;

            OnCreateSpecialPELRIMEXProject(ref _dictCacheProducts);

            PELRIMEXProject sPELRIMEXProject = new PELRIMEXProject();
            // The list takes the values present right after the create callback. Later changes to
            // the dictionary do not change which products the project holds.
            List<PELRIMEXProduct> lstProducts = new List<PELRIMEXProduct>(_dictCacheProducts.Values);
            sPELRIMEXProject.AddProducts(lstProducts);

            // A false result, for example a cancelled manager, skips the apply callback and leaves
            // the cache as the create callback left it.
            if (WindowController.RunSpecialManager(ApplicationSvcs.MainWindow.Handle, sPELRIMEXProject))
            {
                if (OnApplyChangesInSpecialItems != null)
                    OnApplyChangesInSpecialItems(_dictCacheProducts);
            }
        }

        #endregion
    }
}
