/*
 * Hosts the pump calculation window. The constructor attaches the positioning helper, builds the
 * XAML content, creates the view model, subscribes to its close request and makes it the data
 * context, so bindings and commands resolve against it. When the view model raises RequestClose,
 * the window closes itself. Two text box handlers select a box's whole text when it gets mouse
 * capture or keyboard focus.
 */
using PELRIMEX.Common.Interface;
using PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.HydraulicPump
{
    public partial class HydraulicPumpMainWindow : Window
    {
        private readonly HydraulicPumpMainWindowVM _objHydraulicPumpMainWindowVM;
        /// <summary>
        /// Focusing first and then selecting makes a click into a box select its full content
        /// rather than only placing a caret.
        /// </summary>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {

            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                Keyboard.Focus(tb);
                tb.SelectAll();
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                Keyboard.Focus(tb);
                tb.SelectAll();
            }
        }


        public HydraulicPumpMainWindow()
        {
            //DialogAutoPositionHelper
            DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();

            _objHydraulicPumpMainWindowVM = new HydraulicPumpMainWindowVM();
            // The view model's Close command only raises this event, so without this subscription
            // that command would not close the window.
            _objHydraulicPumpMainWindowVM.RequestClose += OnViewModelRequestClose;
            DataContext = _objHydraulicPumpMainWindowVM;
        }

        ~HydraulicPumpMainWindow()
        {
            _objHydraulicPumpMainWindowVM.RequestClose -= OnViewModelRequestClose;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            Close();
        }


    }
}
