/*
 * A WPF control that shows the current login state and user name, and offers login and logout
 * buttons. It subscribes to the static MelnoNiaLoginListener events while loaded and unsubscribes
 * when unloaded. On load it syncs with the current state through RefreshInfo. IsLoggedIn and
 * IsNOTLoggedIn share one field and notify together, so bindings to either stay consistent.
 */
using PELRIMEX.Common.Interface.Services;
using MelnoNia.Client;
using MelnoNia.Client.NetWS;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// Interaction logic for MelnoNiaControl.xaml
    /// </summary>
    public partial class melnoNiaControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private bool _bIsLoggedIn;
        private string _sUserName;
        private IWin32Window _hwnOwner;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        public melnoNiaControl()
        {
            InitializeComponent();
            // The owner window is captured once at construction; the Owner property can replace it
            // later.
            _hwnOwner = ServiceMain.WindowOwner;
        }

        private void melnoNiaCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on Loaded and removing the handlers on Unloaded keeps the static events
            // from holding this control, and avoids duplicate handlers if it is loaded again.
            MelnoNiaLoginListener.UserLogged += UserLogged;
            MelnoNiaLoginListener.UserLogout += UserLogout;
            // Picks up a login that happened before the control was loaded.
            RefreshInfo(MelnoNiaLoginListener.IsLogged);
        }

        private void melnoNiaCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            MelnoNiaLoginListener.UserLogged -= UserLogged;
            MelnoNiaLoginListener.UserLogout -= UserLogout;
        }

        private void RefreshInfo(bool bIsLogged)
        {
            if (bIsLogged)
                UserLogged(NETClientController.Current.SessionInfo);
            else
                UserLogout();
        }
        
        private void UserLogged(NETSessionInfo objInfo)
        {
            // A missing session is treated the same as a logout.
            if (objInfo == null)
            {
                UserLogout();
                return;
            }
            IsLoggedIn = true;
            UserName = objInfo.User.Name;
        }
        
        private void UserLogout()
        {
            IsLoggedIn = false;
            UserName = string.Empty;
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            NETClientController.Current.Logout();
            // Updates the display at once rather than relying on a logout notification.
            RefreshInfo(false);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the call with the owner window throws Win32Exception, login is retried with
                // no owner.
                NETInterfaceController.DoLogin(_hwnOwner, ServiceLogger.Logger);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                NETInterfaceController.DoLogin(null, ServiceLogger.Logger);
            }
        }
        
        public bool IsLoggedIn
        {
            get { return _bIsLoggedIn; }
            set
            {
                _bIsLoggedIn = value;
                FirePropertyChanged("IsLoggedIn");
                FirePropertyChanged("IsNOTLoggedIn");
            }
        }
        
        /// <summary>
        /// Inverse view of the same field; for example, setting it to true stores false in
        /// _bIsLoggedIn and notifies both properties.
        /// </summary>
        public bool IsNOTLoggedIn
        {
            get { return !(_bIsLoggedIn); }
            set
            {
                _bIsLoggedIn = !(value);
                FirePropertyChanged("IsLoggedIn");
                FirePropertyChanged("IsNOTLoggedIn");
            }
        }
        
        public string UserName
        {
            get { return _sUserName; }
            set
            {
                _sUserName = value;
                FirePropertyChanged("UserName");
            }
        }
        
        public IWin32Window Owner
        {
            get { return _hwnOwner; }
            set { _hwnOwner = value; }
        }
        
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
