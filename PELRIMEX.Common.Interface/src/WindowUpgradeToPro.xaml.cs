/*
 * Shows an upgrade offer as HTML in a WebBrowser and reports clicks on its trial elements through
 * a callback. On Loaded, the window records its handle, creates the browser and fetches the
 * feature's HTML on a BackgroundWorker, using an offline resource template when offline or when
 * the service fails or replies empty. On completion the browser joins the grid, a hidden
 * trial-button CSS rule is made visible and the HTML is shown. Once the page loads, elements with
 * known IDs get onclick hooks. On Unloaded the hooks are removed and the browser is blanked and
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Navigation;
using System.ComponentModel;
using System.Windows.Threading;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Interaction logic for WindowUpgradeToPro.xaml
    /// </summary>
    public partial class WindowUpgradeToPro : Window
    {
        #region Constants and Readonly variables

        /// <summary>
        /// These four strings are used only by EnableTrialButtons to locate the trial button CSS
        /// rule and rewrite its display value.
        /// </summary>
        private const string CONST_S_STYLE_NAME = ".TrialButton";
        private const string CONST_S_STYLE_DISPLAY = "display";
        private const string CONST_S_STYLE_NONE = "none";
        private const string CONST_S_STYLE_BLOCK = "block";


        /// <summary>
        /// Readonly instance fields are filled from the resources when the window is constructed,
        /// before any constructor body runs.
        /// </summary>
        private readonly string CONST_S_DEFAULT_HTML_CONTENT = Properties.Resources.htmlUpgradeToProOffline;
        private readonly string CONST_S_WHYSEEINGTHIS = Properties.Resources.msgUpgradeProWhySeeingThis;
        private readonly string CONST_S_WHYSEEINGTHIS_CAPTION = Properties.Resources.msgUpgradeProWhySeeingThisCaption;
        private readonly string CONST_S_WEBBROWSER_ERROR = Properties.Resources.msgUpgradeProWebBrowserError;
        private readonly string CONST_S_WEBBROWSER_ERROR_CAPTION = Properties.Resources.msgUpgradeProWebBrowserErrorCaption;
        #endregion

        #region Private Fields.
        /// <summary>
        /// These come only from the parameterized constructors; the parameterless one leaves them
        /// null.
        /// </summary>
        private string _sServiceKey;
        private string _sFeature;
        private string _sProductName;

        //web
        private WebBrowser _webBrowser;

        //observers: the page's trial buttons and links, as COM objects of the browser's document
        private dynamic _btnTrial;
        private dynamic _btnTrial1;
        private dynamic _btnTrial2;
        private dynamic _btnTrial3;

        private dynamic _lnkTrial;
        private dynamic _lnkTrial1;
        private dynamic _lnkTrial2;
        private dynamic _lnkTrial3;

        //window handle
        IntPtr _iHandle;

        //event
        private Action<IntPtr, string> _evOnTrialClick;
        #endregion

        #region Ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public WindowUpgradeToPro()
        {
            //initialize auto positioner
            DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();
        }

        /// <summary>
        /// Without a trial callback, clicks on the page's trial elements are only logged as a
        /// warning by btnTrial_onclick.
        /// </summary>
        public WindowUpgradeToPro(string sServicKey, string sProductName, string sFeature)
        {
            //initialize auto positioner
            DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();
            this._sServiceKey = sServicKey;
            this._sProductName = sProductName;
            this._sFeature = sFeature;
        }

        public WindowUpgradeToPro(string sServicKey, string sProductName, string sFeature, Action<IntPtr, string> evOnTrialClick)
        {
            //initialize auto positioner
            DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();
            this._sServiceKey = sServicKey;
            this._sProductName = sProductName;
            this._sFeature = sFeature;

            this._evOnTrialClick = evOnTrialClick;


        }

        #endregion

        #region Methods

        /// <summary>
        /// Called from Window_Loaded; the handle is read here rather than in a constructor because
        /// WindowInteropHelper.Handle is zero until the window's native window exists.
        /// </summary>
        private void StartupInterface()
        {
            //set the title
            this.Title = _sProductName;

            //get the window handle
            WindowInteropHelper oWin32 = new WindowInteropHelper(this);
            _iHandle = oWin32.Handle;

            //create web browser
            _webBrowser = new WebBrowser();
            _webBrowser.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _webBrowser.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // The browser is not added to grdMain here; objWorker_RunWorkerCompleted adds it and
            // hides pbLoading once content is ready.
            _webBrowser.LoadCompleted += new LoadCompletedEventHandler(webBrowser_LoadCompleted);

            //load message from server
            BackgroundWorker objWorker = new BackgroundWorker();
            objWorker.DoWork += new DoWorkEventHandler(objWorker_DoWork);
            objWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);
            // The feature travels as the worker argument, while the service key, product name and
            // feature fields are also read from the worker thread.
            objWorker.RunWorkerAsync(this._sFeature);

        }

        /// <summary>
        /// Called from Window_Unloaded. Every step is inside one try with an empty catch, so the
        /// first failure silently skips the remaining steps, including hiding the marquee.
        /// </summary>
        private void ShutdownInterface()
        {
            try
            {
                this.RemoveTrialEvents();

                //remove the web-browser
                grdMain.Children.Remove(_webBrowser);
                _webBrowser.LoadCompleted -= new LoadCompletedEventHandler(webBrowser_LoadCompleted);
                _webBrowser.Navigate(new Uri("about:blank")); // Unload the current page before releasing it.
                _webBrowser.Dispose();
                // objWorker_RunWorkerCompleted checks this null to avoid adding a released browser
                // when the fetch finishes after unload.
                _webBrowser = null;

                //force garbage collection
                GC.Collect();
                System.GC.WaitForPendingFinalizers();

                MarqueeWindow.HideIndeterminate();
            }
            catch
            {

            }
        }


        /// <summary>
        /// Elements the page lacked are null and skipped by RemoveEvents; the fields keep their
        /// references after detaching until webBrowser_LoadCompleted reassigns them.
        /// </summary>
        private void RemoveTrialEvents()
        {
            this.RemoveEvents(_btnTrial);
            this.RemoveEvents(_btnTrial1);
            this.RemoveEvents(_btnTrial2);
            this.RemoveEvents(_btnTrial3);
            this.RemoveEvents(_lnkTrial);
            this.RemoveEvents(_lnkTrial1);
            this.RemoveEvents(_lnkTrial2);
            this.RemoveEvents(_lnkTrial3);
        }

        /// <summary>
        /// Detaches the click handler from a trial element, if the page had it.
        /// </summary>
        private void RemoveEvents(object objElement)
        {
            if (objElement == null)
                return;

            try
            {
                ((dynamic)objElement).onclick -= new Func<bool>(btnTrial_onclick);
            }
            catch (Exception exc)
            {
                // A failure on one element is logged and does not stop detaching the others.
                ServiceLogger.LogError(exc);
            }
        }

        /// <summary>
        /// Finds an element of the loaded page by id and hooks its click to btnTrial_onclick; null
        /// when the page has no such element.
        /// </summary>
        private dynamic AttachTrialEvent(dynamic objDocument, string sElementID)
        {
            // getElementById is called through dynamic on the browser's COM document, so a missing
            // member fails at run time and the exception reaches webBrowser_LoadCompleted's catch.
            dynamic objElement = objDocument.getElementById(sElementID);
            if (objElement == null)
                return null;

            objElement.onclick += new Func<bool>(btnTrial_onclick);
            return objElement;
        }

        private void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //result
            string sHTMLContent = string.Empty;

            // When offline, the server is not contacted and the offline template is used.
            if (InternetConnectivityListener.ConnectionOnline == true)
            {
                //get feature key
                string sFeature = e.Argument.ToString();

                //get locale 
                string sLocale = PInvokeHelper.GetUserDefaultLocaleName();

                // Only the service call is guarded; an exception from the locale lookup escapes
                // DoWork and arrives in RunWorkerCompleted as e.Error.
                try
                {
                    sHTMLContent = ServiceWeb.GetFeatureHTMLMessage(this._sServiceKey, sFeature, sLocale);
                }
                catch (Exception exc)
                {
                    //log error
                    ServiceLogger.LogMessage(String.Format("**** ERROR: the system was not able to retrieve the HTML content to show to the user. Feature: [{0}]. Culture: [{1}]. The system will show the default message. See details below.", sFeature, sLocale));
                    // A thrown or empty reply leaves sHTMLContent empty, which selects the offline
                    // template below.
                    ServiceLogger.LogError(exc);
                }
            }

            //if result out of server is empty, then use default offline message from assembly resources
            if (string.IsNullOrEmpty(sHTMLContent) == true)
                sHTMLContent = GetOfflineFeatureHTMLMessage();

            //set result
            e.Result = sHTMLContent;
        }

        /// <summary>
        /// Started from the UI thread, the worker raises this on that thread, so the grid and
        /// browser can be touched directly.
        /// </summary>
        private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = sender as BackgroundWorker;
            // Both handlers are detached so the finished worker keeps no reference to this window.
            objWorker.DoWork -= new DoWorkEventHandler(objWorker_DoWork);
            objWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);

            //window already unloaded, browser released
            if (this._webBrowser == null)
                return;

            //hide progress bar
            pbLoading.Visibility = Visibility.Hidden;

            //add webbrowser
            this.grdMain.Children.Add(this._webBrowser);

            // e.Result is read only when e.Error is null, because reading Result after a failed
            // DoWork throws; on error the HTML logged is empty.
            string sHTMLContent = e.Error == null ? e.Result.ToString() : string.Empty;

            if (e.Error != null)
            {
                HandleError(e.Error, sHTMLContent);
            }
            else
            {

                // Failures in EnableTrialButtons or NavigateToString also go to HandleError, which
                // logs, shows a message box and closes the window.
                try
                {
                    //enable trial buttons
                    sHTMLContent = EnableTrialButtons(sHTMLContent);

                    //show result
                    this._webBrowser.NavigateToString(sHTMLContent);
                }
                catch (Exception exc)
                {
                    HandleError(exc, sHTMLContent);
                }

            }

        }

        /// <summary>
        /// Finds the first ".TrialButton", then the first "display" after it, then the first "none"
        /// after that. The first '}' after the style name must follow both, so all three lie in one
        /// CSS rule; only then is that "none" replaced by "block". For example, ".TrialButton {
        /// display: none; }" becomes ".TrialButton { display: block; }". Any missing piece returns
        /// the HTML unchanged.
        /// </summary>
        private string EnableTrialButtons(string sHTMLContent)
        {
            int iButtonTrialStyleIndex = sHTMLContent.IndexOf(CONST_S_STYLE_NAME);
            if (iButtonTrialStyleIndex < 0)
                return sHTMLContent;

            int iDisplayStyleIndex = sHTMLContent.IndexOf(CONST_S_STYLE_DISPLAY, iButtonTrialStyleIndex);
            if (iDisplayStyleIndex < 0)
                return sHTMLContent;

            int iNoneStyleIndex = sHTMLContent.IndexOf(CONST_S_STYLE_NONE, iDisplayStyleIndex);
            if (iNoneStyleIndex < 0)
                return sHTMLContent;

            //finallt check if '}' is between iButtonTrialStyleIndex and iDisplayStyleIndex
            int iClosingBraceIndex = sHTMLContent.IndexOf('}', iButtonTrialStyleIndex);
            // With no '}' at all, IndexOf gives -1, which is below iDisplayStyleIndex, so the HTML
            // is returned unchanged.
            if (iClosingBraceIndex < iDisplayStyleIndex)
                return sHTMLContent;

            if (iClosingBraceIndex < iNoneStyleIndex)
                return sHTMLContent;

            //ok, we should be with our style. Construc new html
            string sHTMLCurrent = sHTMLContent.Substring(0, iNoneStyleIndex);
            // The text before "none" and the text after its four characters are joined around
            // "block".
            string sHTMLSouth = sHTMLContent.Substring(iNoneStyleIndex + CONST_S_STYLE_NONE.Length);

            //and the result
            string sReturn = string.Format("{0}{1}{2}", sHTMLCurrent, CONST_S_STYLE_BLOCK, sHTMLSouth);

            return sReturn;
        }


        private void HandleError(Exception excError, string sHTMLContent)
        {
            ServiceLogger.LogMessage(String.Format("*** ERROR: the upgrade to PRO webbrowser was not able to display the following HTML: \n\n{0}\n\nSee details below", sHTMLContent));
            ServiceLogger.LogError(excError);

            MessageBox.Show(String.Format(CONST_S_WEBBROWSER_ERROR, excError.Message), CONST_S_WEBBROWSER_ERROR_CAPTION, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            this.Close();
        }


        /// <summary>
        /// The offline template's %%PRODUCTNAME%% and %%FEATURE%% placeholders are replaced with
        /// the window's product name and feature; a null value removes the placeholder, as
        /// string.Replace does with a null replacement.
        /// </summary>
        private string GetOfflineFeatureHTMLMessage()
        {
            string sHTMLContent = CONST_S_DEFAULT_HTML_CONTENT;

            sHTMLContent = sHTMLContent.Replace("%%PRODUCTNAME%%", this._sProductName);
            sHTMLContent = sHTMLContent.Replace("%%FEATURE%%", this._sFeature);

            return sHTMLContent;
        }


        #endregion

        #region Events Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.StartupInterface();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ShutdownInterface();
        }

        /// <summary>
        /// Once the page is in, its trial buttons (btnTrial, btnTrial1..3) and links (lnkTrial,
        /// lnkTrial1..3) are hooked to the trial callback.
        /// </summary>
        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Hooks from a previous load are detached before the fields are overwritten, so
            // elements are not left with a stale handler.
            this.RemoveTrialEvents();

            dynamic objDocument = this._webBrowser.Document;
            if (objDocument == null)
                return;

            try
            {
                // Each call returns null for an ID the page does not have, and RemoveEvents later
                // skips it.
                _btnTrial = AttachTrialEvent(objDocument, "btnTrial");
                _btnTrial1 = AttachTrialEvent(objDocument, "btnTrial1");
                _btnTrial2 = AttachTrialEvent(objDocument, "btnTrial2");
                _btnTrial3 = AttachTrialEvent(objDocument, "btnTrial3");
                _lnkTrial = AttachTrialEvent(objDocument, "lnkTrial");
                _lnkTrial1 = AttachTrialEvent(objDocument, "lnkTrial1");
                _lnkTrial2 = AttachTrialEvent(objDocument, "lnkTrial2");
                _lnkTrial3 = AttachTrialEvent(objDocument, "lnkTrial3");
            }
            catch (Exception exc)
            {
                ServiceLogger.LogMessage("*** ERROR: the trial buttons of the upgrade to PRO page could not be hooked. See details below.");
                ServiceLogger.LogError(exc);
            }
        }

        private void lnkWhySeeingThis_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(CONST_S_WHYSEEINGTHIS, CONST_S_WHYSEEINGTHIS_CAPTION, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared by every hooked element, this passes the handle recorded in StartupInterface and
        /// the feature to the callback, and returns true in both branches.
        /// </summary>
        bool btnTrial_onclick()
        {
            if (this._evOnTrialClick != null)
            {
                this._evOnTrialClick(this._iHandle, this._sFeature);
            }
            else
            {
                ServiceLogger.LogMessage(String.Format("*** WARNING: the user has clicked in the trial link, but there is no event to be called (_evOnTrialClick == nul). Feature: {0}", _sFeature));
            }

            return true;
        }
        #endregion

    }
}
