using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Advertisement;
using PELRIMEX.Interface.Services;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// Opens the add-in's content windows for the CAD side: the content palette (general, plumbing or
    /// electrical), the full insert dialog, the special products manager and the ads. What the palette
    /// lists and inserts is ContentPaletteDataSource's; this class names no WPF type outside the
    /// bodies of the methods that open a window, so the CAD side reaches the rest on any runtime.
    /// </summary>
    public static class WindowController
    {
        #region Events
        /// <summary>
        /// Raised when the user inserts a product from the general content palette, with the product
        /// graphic to insert.
        /// </summary>
        public static event Action<AModelProductGraphic> OnInsertRequested;
        #endregion

        #region Members
        private static ContentPaletteDataSource _objPaletteDataSource = new ContentPaletteDataSource();

        /// <summary>
        /// The palette window's last left, top, width and height, reported by the window; null while
        /// no palette was shown.
        /// </summary>
        private static double[] _arrPalettePosition = null;
        #endregion

        #region Content palette
        /// <summary>
        /// Shows the content palette with the whole content library, without waiting for it.
        /// </summary>
        public static void RunContentPaletteAsync(IntPtr hParent)
        {
            _objPaletteDataSource = new ContentPaletteDataSource();
            ContentPaletteWindow.ShowPalette(hParent, _objPaletteDataSource);
        }

        /// <summary>
        /// Brings the content palette to the front, restored if it was minimized.
        /// </summary>
        public static void ActivateAndOpenPalette()
        {
            ContentPaletteWindow.ActivatePalette();
        }

        /// <summary>
        /// Shows the content palette with the plumbing content of the given categories, library and
        /// nominal diameter; the product the user inserts goes to actOnClick, and actOnClosing runs when
        /// the palette closes. With bRestoreStrategy the palette goes back to the whole content library
        /// once closed.
        /// </summary>
        public static void RunPlumbingContentPalette(IntPtr hParent, Action actOnClosing, Action<AModelProductGraphic> actOnClick, List<Category> lstCategories, ILIBRARY objLibrary, double dNominalDiameter, bool bRestoreStrategy)
        {
            _objPaletteDataSource = new ContentPaletteDataSource(lstCategories, objLibrary, dNominalDiameter, actOnClosing, actOnClick, bRestoreStrategy);
            ContentPaletteWindow.ShowPalette(hParent, _objPaletteDataSource);
        }

        /// <summary>
        /// Shows the content palette with the electrical content of the given categories; the library
        /// item the user inserts goes to actOnItem, and actOnRefresh runs when the palette closes.
        /// </summary>
        public static void RunElectricalContentPalette(IntPtr hParent, Action actOnRefresh, Action<ILIBRARY_ITEM> actOnItem, List<Category> lstCategories)
        {
            _objPaletteDataSource = new ContentPaletteDataSource(lstCategories, actOnRefresh, actOnItem);
            ContentPaletteWindow.ShowPalette(hParent, _objPaletteDataSource);
        }

        /// <summary>
        /// Stores the palette's last position, so the next palette opens where this one was.
        /// </summary>
        public static void SaveContentPalettePosition()
        {
            if (_arrPalettePosition != null)
            {
                ServiceRegistry.SetContentPalettePosition(_arrPalettePosition[0], _arrPalettePosition[1], _arrPalettePosition[2], _arrPalettePosition[3]);
            }
        }

        internal static void UpdateContentPalettePosition(double dLeft, double dTop, double dWidth, double dHeight)
        {
            _arrPalettePosition = new double[] { dLeft, dTop, dWidth, dHeight };
        }

        /// <summary>
        /// The palette window closed: the data source's closing action runs, and a palette that
        /// restores its strategy goes back to the whole content library.
        /// </summary>
        internal static void OnPaletteClosed(ContentPaletteDataSource objDataSource)
        {
            objDataSource.Close();
            if (objDataSource.RestoreOnClose && objDataSource == _objPaletteDataSource)
            {
                _objPaletteDataSource = new ContentPaletteDataSource();
            }
        }

        /// <summary>
        /// Hands the product graphic the user inserted to the CAD side.
        /// </summary>
        internal static void RequestInsert(AModelProductGraphic objGraphic)
        {
            Action<AModelProductGraphic> evtHandler = OnInsertRequested;
            if (evtHandler != null)
            {
                evtHandler(objGraphic);
            }
        }
        #endregion

        #region Dialogs
        /// <summary>
        /// The full insert dialog: objSelectedProduct gets the graphic of the product the user chose,
        /// and stays as it was when the dialog is cancelled.
        /// </summary>
        public static void RunFullInsertProduct(IntPtr hParent, ref AModelProductGraphic objSelectedProduct)
        {
            ILIBRARY_ITEM objItem = ContentPaletteWindow.ShowFullInsert(hParent, new ContentPaletteDataSource());
            if (objItem != null)
            {
                objSelectedProduct = ContentPaletteDataSource.GetInsertGraphic(objItem as IPRODUCT);
            }
        }

        /// <summary>
        /// The special products manager over the project's products; true when the user applies the
        /// changes.
        /// </summary>
        public static bool RunSpecialManager(IntPtr hParent, PELRIMEXProject objProject)
        {
            return SpecialManagerWindow.ShowManager(hParent, objProject);
        }

        /// <summary>
        /// Shows the next ad due for the product, if the ads package has one.
        /// </summary>
        public static void ShowAd(IntPtr hOwner, int iProductSeed)
        {
            PELRIMEXAd objAd = AdService.NextAd(iProductSeed);
            if (objAd != null)
            {
                ShowAdWindow(hOwner, objAd, iProductSeed);
            }
        }

        private static void ShowAdWindow(IntPtr hOwner, PELRIMEXAd objAd, int iProductSeed)
        {
            AdWindow.ShowAd(hOwner, objAd, iProductSeed);
        }
        #endregion
    }
}
