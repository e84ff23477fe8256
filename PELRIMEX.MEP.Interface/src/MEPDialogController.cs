using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.MEP.Interface.Localization;
using PELRIMEX.MEP.Interface.Service;
using PELRIMEX.MEP.Interface.Properties;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank;
using PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump;
using PELRIMEX.MEP.Interface.UInterfaces.RainWater;

namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// Entry points the host calls to open each design dialog as a modal window owned by the host's
    /// native window handle.
    /// </summary>
    public static class MEPDialogController
    {
        /// <summary>
        /// Muestra la ventana de estilos MEP con el rango de autores de estilo para este Revit
        /// </summary>
        /// <param fName="iParentHwnd">Handle de la aplicación que lanza esta ventana. En construcción se envía el handle de Revit</param>
        /// <param fName="lstAuthors">Autores del conjunto de estilos para Revit</param>
        public static void RunMEPStylesWindow(IntPtr iParentHwnd, IEnumerable<ModelAuthor> lstAuthors)
        {
            // Without a selected author the styles window is not opened; the user gets an
            // information box and the call returns.
            if (StyleSingleton.Instance.SelectedAuthor is null)
            {
                MessageBox.Show(Resources.msgSelectAuthor, Resources.msgSelectAuthorCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Unlike the other dialogs, this one is not wrapped in OFCMEPCultureOverride.Use, so
            // it runs under whatever culture the calling thread already has.
            var window = new MEP_Styles(lstAuthors);

            // Setting Owner to the host handle keeps the dialog above the host window and modal to
            // it, even though the host is not a WPF window.
            WindowInteropHelper helper = new WindowInteropHelper(window);
            helper.Owner = iParentHwnd;
            window.ShowDialog();
        }
        /// <summary>
        /// Muestra la ventana de report MEP
        /// </summary>
        /// <param fName="iParentHwnd">Handle de la aplicación que lanza esta ventana. En construcción se envía el handle de Revit</param>
        /// <param fName="bIsFreeMode">Si es true se lanza cómo herramienta individual</param>
        /// <param fName="type">Tipo de finalidad del report</param>
        public static void RunMEPReportWindow(IntPtr iParentHwnd, bool bIsFreeMode, ReportType type)
        {
            OFCMEPCultureOverride.Use(() =>
            {
                var window = new MEP_Report(bIsFreeMode, type, false);
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
            });
        }

        /// <summary>
        /// Muestra la ventana de report MEP
        /// </summary>
        /// <param fName="iParentHwnd">Handle de la aplicación que lanza esta ventana. En construcción se envía el handle de Revit</param>
        /// <param fName="type">Tipo de finalidad del report</param>
        /// <returns>bPaintChecked: Si lleva o no pintura en el report</returns>
        public static void RunMEPReportWindow(IntPtr iParentHwnd, ReportType type, ref bool bPaintChecked)
        {
            // The lambda cannot assign a ref parameter, so the result goes through a local. If the
            // window throws before line 73, bPaintChecked is never assigned and the exception
            // propagates.
            bool bPaintChecked_output = true;
            OFCMEPCultureOverride.Use(() =>
            {
                var window = new MEP_Report(true, type, true);
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
                // Read after ShowDialog returns, so it holds the state the user left when closing
                // the window.
                bPaintChecked_output = window.PaintChecked;
            });
            bPaintChecked = bPaintChecked_output;
        }

        /// <summary>
        /// Muestra la ventana de report MEP
        /// </summary>
        /// <param fName="iParentHwnd">Handle de la aplicación que lanza esta ventana. En construcción se envía el handle de Revit</param>
        /// <param fName="bIsFreeMode">Si es true se lanza cómo herramienta individual</param>
        /// <param fName="bColorRed">Color del texto rojo por defecto</param>
        /// <param fName="type">Tipo de finalidad del report</param>
        public static void RunMEPReportWindow(IntPtr iParentHwnd, bool bIsFreeMode, bool bColorRed, ReportType type)
        {
            OFCMEPCultureOverride.Use(() =>
            {

                var window = new MEP_Report(bIsFreeMode, type, bColorRed);
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
            });
        }


        public static void RunMEPColdWaterTankWindow(IntPtr iParentHwnd)
        {
            OFCMEPCultureOverride.Use(() =>
            {

                var window = new ColdWaterTankWizardMainWindow();
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
            });
        }

        public static void RunMEPRainWaterWindow(IntPtr iParentHwnd)
        {
            OFCMEPCultureOverride.Use(() =>
            {

                var window = new RainwaterMainWindow();
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
            });
        }

        public static void RunMEPHydraulicPumpWindow(IntPtr iParentHwnd)
        {
            OFCMEPCultureOverride.Use(() =>
            {

                var window = new HydraulicPumpMainWindow();
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                window.ShowDialog();
            });
        }

        public static void RunMEPSewageDisposalWindow(IntPtr iParentHwnd)
        {
            OFCMEPCultureOverride.Use(() =>
            {

                // The stored model is loaded before the window is built so the wizard starts from
                // the last saved calculation.
                var oModelCalc = Calculation.SewageDisposal.OFCSewageDisposalService.GetModelCalc();
                var window = new UInterfaces.SewageDisposal.OFCDOSWizardMainWindow(oModelCalc);
                WindowInteropHelper helper = new WindowInteropHelper(window);
                helper.Owner = iParentHwnd;
                // Saves only when the dialog was confirmed (ShowDialog returned true) and produced
                // a result; cancel or close leaves the stored model unchanged.
                if (window.ShowDialog() == true && window.Result != null)
                {
                    Calculation.SewageDisposal.OFCSewageDisposalService.SaveModelCalc(window.Result);
                }
            });
        }
    }
}
