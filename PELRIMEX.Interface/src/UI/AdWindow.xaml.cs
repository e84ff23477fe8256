using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using PELRIMEX.Core.Entities.Advertisement;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// Shows an ad's banners in their order; a click on a banner opens its destination for the
    /// product, and the window closes by itself after the ad's runtime (in seconds) when it has one.
    /// </summary>
    public partial class AdWindow : Window
    {
        #region Members
        private PELRIMEXAd _objAd;
        private int _iProductSeed;
        private DispatcherTimer _objTimer = null;
        #endregion

        #region Constructor
        public AdWindow(PELRIMEXAd objAd, int iProductSeed)
        {
            InitializeComponent();

            _objAd = objAd;
            _iProductSeed = iProductSeed;
            // Banners are sorted before binding, so the list shows them in order from the first
            // display.
            _objAd.SortBanners();
            lstBanners.ItemsSource = _objAd.Banners;
            if (_objAd.FullScreen)
            {
                WindowState = WindowState.Maximized;
            }

            // A runtime of zero or less creates no timer, and the window stays open until the user
            // closes it.
            if (_objAd.Runtime > 0)
            {
                _objTimer = new DispatcherTimer();
                _objTimer.Interval = TimeSpan.FromSeconds(_objAd.Runtime);
                _objTimer.Tick += objTimer_Tick;
                _objTimer.Start();
            }
        }
        #endregion

        #region Methods - Internal
        internal static void ShowAd(IntPtr hOwner, PELRIMEXAd objAd, int iProductSeed)
        {
            AdWindow objWindow = new AdWindow(objAd, iProductSeed);
            new WindowInteropHelper(objWindow).Owner = hOwner;
            objWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            objWindow.ShowDialog();
        }
        #endregion

        #region Event Handlers
        private void objTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the tick cannot fire again on this window.
            _objTimer.Stop();
            Close();
        }

        private void imgBanner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PELRIMEXBannerAd objBanner = ((FrameworkElement)sender).DataContext as PELRIMEXBannerAd;
            // A click on anything that is not a banner, or on a banner whose URL comes back null
            // or empty, does nothing.
            string sURL = objBanner == null ? string.Empty : objBanner.GetCompleteDestinationURL(_iProductSeed);
            if (!string.IsNullOrEmpty(sURL))
            {
                // The URL is handed to the shell, which opens it with the system's handler for
                // that address.
                Process.Start(sURL);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
