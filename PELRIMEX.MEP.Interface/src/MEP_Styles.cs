/*
 * Hosts a styles dialog whose state lives in a StylesVM built from the given authors and set as
 * the DataContext. Before that, the constructor sets the localization manager's UI culture from
 * the current UI culture. After it, the window's Language is set from the current culture, so
 * bindings format values by the user's regional settings.
 */
#region Usings

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using PELRIMEX.Common.Interface;
using System.Windows.Markup;
using System.Windows.Media.TextFormatting; 

using PELRIMEX.Common.Interface.Models;
using PELRIMEX.MEP.Interface.UInterfaces.Styles.ViewModel;

#endregion

namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// Interaction logic for MEP_Styles.xaml
    /// </summary>
    public partial class MEP_Styles : Window
    {
        #region Atributos
        /// <summary>
        /// Created once in the constructor and kept for the window's lifetime.
        /// </summary>
        private readonly StylesVM _objStylesWindowViewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Styles window constructor
        /// </summary>
        /// <param name="lstAuthors">Authors</param>
        public MEP_Styles(IEnumerable<ModelAuthor> lstAuthors)
        {
            InitializeComponent();
            // A new CultureInfo is built from the current UI culture's name.
            LocalizationManager.UICulture =
                new CultureInfo(CultureInfo.CurrentUICulture.ToString());

            _objStylesWindowViewModel = new StylesVM(lstAuthors);

            DataContext = _objStylesWindowViewModel;
            DialogAutoPositioner.AttachPositionerToWindow(this);
            // WPF bindings take their conversion culture from Language and otherwise default to
            // en-US, so this makes numbers and dates follow the user's culture.
            Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Close events
        /// </summary>
        /// <param name="sender">Close</param>
        /// <param name="e">Events</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region NotifyProperties

        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Fire a properrty change fro one property
        /// </summary>
        /// <param name="sPropertyName">Property name</param>
        protected void FirePropertyChanged(string sPropertyName)
        {
            // The handler is copied to a local, so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
