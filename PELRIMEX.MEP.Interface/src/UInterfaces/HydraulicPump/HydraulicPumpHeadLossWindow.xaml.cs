/*
 * A WPF dialog that edits a head-loss object through a view model built from the object passed to
 * the constructor. The window listens to the view model's RequestClose and RequestOK events, and
 * each handler closes the dialog with DialogResult false or true. HeadLossResult reads the view
 * model's HeadLoss, so the edited data can be read after the dialog has closed. The text-box
 * handlers select the whole content whenever a box gets mouse capture or keyboard focus.
 */
using PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump
{
    /// <summary>
    /// Interaction logic for HydraulicPumpHeadLossWindow.xaml
    /// </summary>
    public partial class HydraulicPumpHeadLossWindow : Window
    {
        #region FIELDS
        readonly HydraulicPumpHeadLossWindowVM _objHydraulicPumpHeadLossWindowVM;
        #endregion // FIELDS

        #region CONSTRUCTOR
        public HydraulicPumpHeadLossWindow(PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.OFCHeadLoss oHeadLoss)
		{
            _objHydraulicPumpHeadLossWindowVM = new HydraulicPumpHeadLossWindowVM(oHeadLoss);

            _objHydraulicPumpHeadLossWindowVM.RequestClose += this.OnViewModelRequestClose;
			_objHydraulicPumpHeadLossWindowVM.RequestOK += this.OnViewModelRequestOK;

            // The DataContext is set before InitializeComponent, so the XAML bindings find the
            // view model as soon as they are created.
            this.DataContext = _objHydraulicPumpHeadLossWindowVM;

            this.InitializeComponent();
        }
        ~HydraulicPumpHeadLossWindow()
        {
            _objHydraulicPumpHeadLossWindowVM.RequestClose -= this.OnViewModelRequestClose;
			_objHydraulicPumpHeadLossWindowVM.RequestOK -= this.OnViewModelRequestOK;
        }
        #endregion // CONSTRUCTOR

        #region PUBLIC PROPERTIES
        public PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.OFCHeadLoss HeadLossResult
        {
            // Whether this value was accepted is shown by DialogResult: true after RequestOK,
            // false after RequestClose.
            get { return _objHydraulicPumpHeadLossWindowVM.HeadLoss; }
        }
        #endregion // PUBLIC PROPERTIES

        #region PRIVATE METHODS
        void OnViewModelRequestClose(object sender, EventArgs e)
		{
			// WPF allows setting DialogResult only on a window opened with ShowDialog, so these
			// handlers need the window to be shown modally.
			this.DialogResult = false;
			this.Close();
		}
        void OnViewModelRequestOK(object sender, EventArgs e)
        {
			this.DialogResult = true;
			this.Close();
        }

        /// <summary>
        /// If we don't use this function "Mouse.capture(textbox)", we shound't use 
        /// "Keyboard.focus(txtbForward)", it is impossible, to use this function directly, it must user "Mouse.capture"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // The "as" cast gives null for any sender that is not a TextBox, so such senders are
            // ignored.
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                // Focusing the box and then calling SelectAll means a click highlights the
                // existing text, and typing replaces it.
                Keyboard.Focus(textbox);
                textbox.SelectAll();
            }
        }

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textbox = sender as TextBox;
			if (textbox != null)
			{
				// This does the same as the mouse-capture handler when the box is reached by
				// keyboard, for example with Tab.
				Keyboard.Focus(textbox);
				textbox.SelectAll();
			}
		}

		#endregion // PRIVATE METHODS
	}
}
