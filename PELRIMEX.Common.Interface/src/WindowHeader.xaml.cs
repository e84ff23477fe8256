/*
 * A custom WPF window title bar that stores its title, icon and button visibilities as dependency
 * properties and turns mouse and button input into bubbling routed events (drag-move, minimize,
 * maximize, close). The host window listens for these events and performs the actual window
 * actions. A single click on the title starts a drag event, and a double click is routed to the
 * maximize event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.Common.Interface
{
    public partial class WindowHeader : UserControl
    {
        public WindowHeader()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// The three button-visibility properties default to Visible, so every button shows unless
        /// a binding or setter hides it; IsRestore defaults to false and TitleText and IcoUrl
        /// default to null.
        /// </summary>
        public static DependencyProperty MinimizeVisibilityProperty = DependencyProperty.Register("MinimizeVisibility", typeof(Visibility), typeof(WindowHeader), new PropertyMetadata(Visibility.Visible));
        public static DependencyProperty MaximizeVisibilityProperty = DependencyProperty.Register("MaximizeVisibility", typeof(Visibility), typeof(WindowHeader), new PropertyMetadata(Visibility.Visible));
        public static DependencyProperty CloseVisibilityProperty = DependencyProperty.Register("CloseVisibility", typeof(Visibility), typeof(WindowHeader), new PropertyMetadata(Visibility.Visible));
        public static DependencyProperty TitleTextProperty = DependencyProperty.Register("TitleText", typeof(string), typeof(WindowHeader));
        /// <summary>
        /// IsRestore is only stored here; nothing in this class reads it.
        /// </summary>
        public static DependencyProperty IsRestoreProperty = DependencyProperty.Register("IsRestore", typeof(bool), typeof(WindowHeader));
        public static DependencyProperty IcoUrlProperty = DependencyProperty.Register("IcoUrl", typeof(Uri), typeof(WindowHeader));

        public string TitleText
        {
            get { return (string)this.GetValue(TitleTextProperty); }
            set { this.SetValue(TitleTextProperty, value); }
        }

        public Uri IcoUrl
        {
            get { return (Uri)this.GetValue(IcoUrlProperty); }
            set { this.SetValue(IcoUrlProperty, value); }
        }

        public Visibility MinimizeVisibility
        {
            get { return (Visibility)this.GetValue(MinimizeVisibilityProperty); }
            set { this.SetValue(MinimizeVisibilityProperty, value); }
        }

        public Visibility MaximizeVisibility
        {
            get { return (Visibility)this.GetValue(MaximizeVisibilityProperty); }
            set { this.SetValue(MaximizeVisibilityProperty, value); }
        }

        public Visibility CloseVisibility
        {
            get { return (Visibility)this.GetValue(CloseVisibilityProperty); }
            set { this.SetValue(CloseVisibilityProperty, value); }
        }



        public bool IsRestore
        {
            get { return (bool)this.GetValue(IsRestoreProperty); }
            set { this.SetValue(IsRestoreProperty, value); }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when mouse is dragging the Title.
        /// </summary>
        public event RoutedEventHandler Title_MouseLeftButtonDown
        {
            add
            {
                AddHandler(DragMoveEvent, value);
            }
            remove
            {
                RemoveHandler(DragMoveEvent, value);
            }
        }

        /// <summary>
        /// Registered under the name Title_MouseLeftButtonDown, the same as the CLR event that
        /// wraps it, and bubbles to ancestors such as the host window.
        /// </summary>
        public static readonly RoutedEvent DragMoveEvent = EventManager.RegisterRoutedEvent("Title_MouseLeftButtonDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowHeader));

        /// <summary>
        /// Occurs when minimize button has clicked.
        /// </summary>
        public event RoutedEventHandler Minimize_Clicked
        {
            add
            {
                AddHandler(MinimizeEvent, value);
            }
            remove
            {
                RemoveHandler(MinimizeEvent, value);
            }
        }

        /// <summary>
        /// Bubbling routed event raised by RaiseMinimizeClickedEvent.
        /// </summary>
        public static readonly RoutedEvent MinimizeEvent = EventManager.RegisterRoutedEvent("Minimize_Clicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowHeader));

        /// <summary>
        /// Occurs when maximize button has clicked.
        /// </summary>
        public event RoutedEventHandler Maximize_Clicked
        {
            add
            {
                AddHandler(MaximizeEvent, value);
            }
            remove
            {
                RemoveHandler(MaximizeEvent, value);
            }
        }

        /// <summary>
        /// Bubbling routed event shared by the maximize button and a title double click.
        /// </summary>
        public static readonly RoutedEvent MaximizeEvent = EventManager.RegisterRoutedEvent("Maximize_Clicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowHeader));

        /// <summary>
        /// Occurs when close button has clicked.
        /// </summary>
        public event RoutedEventHandler Close_Clicked
        {
            add
            {
                AddHandler(CloseEvent, value);
            }
            remove
            {
                RemoveHandler(CloseEvent, value);
            }
        }

        /// <summary>
        /// Bubbling routed event raised by RaiseCloseClickedEvent.
        /// </summary>
        public static readonly RoutedEvent CloseEvent = EventManager.RegisterRoutedEvent("Close_Clicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowHeader));

        #endregion

        #region Operations

        /// <summary>
        /// Has the signature of a mouse-button handler and decides what to raise from ClickCount.
        /// </summary>
        private void RaiseTitleMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            // For a double click, WPF delivers one press with ClickCount 1 and then one with
            // ClickCount 2, so the drag event fires first and the maximize event second. A third
            // rapid press (ClickCount 3) raises nothing.
            if (e.ClickCount == 1)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(WindowHeader.DragMoveEvent);
                RaiseEvent(newEventArgs);
            }
            else if (e.ClickCount == 2)
            {
                //double click
                this.RaiseMaximazeClickedkEvent(sender, e);
            }
        }
        /// <summary>
        /// Turns a button click into the minimize routed event; the host decides what minimizing
        /// means.
        /// </summary>
        private void RaiseMinimizeClickedEvent(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(WindowHeader.MinimizeEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Used by both the maximize button and the title double click, so the two paths raise one
        /// event.
        /// </summary>
        private void RaiseMaximazeClickedkEvent(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(WindowHeader.MaximizeEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Turns a button click into the close routed event for the host to act on.
        /// </summary>
        private void RaiseCloseClickedEvent(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(WindowHeader.CloseEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion
    }
}
