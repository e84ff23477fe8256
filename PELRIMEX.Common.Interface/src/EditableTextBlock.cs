/*
 * A TextBox that looks like plain text until the user edits it in place. Three looks, read-only,
 * editing-available on hover and editable, each set border thickness, border brush and background,
 * and CheckState picks one from IsReadOnly and IsMouseOver whenever an appearance property
 * changes. A double-click raises EditStarting and enters editing unless a handler marks it
 * handled. Return, Escape and losing focus end the edit by raising EditCompleted or EditCancelled
 * and resetting IsEditing. Setting IsEditing from outside drives IsReadOnly through
 * OnIsEditingChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Input;

namespace PELRIMEX.Common.Interface
{
	public class EditableTextBlock : TextBox
	{
		/// <summary>
		/// Border thickness shown while read-only with the mouse over the control.
		/// </summary>
		private Thickness _objEditingAvailableThickness;
		private Thickness _objReadOnlyThickness;
		private Thickness _objEditingThickness;

		public static readonly RoutedEvent EditStartingEvent;
		public static readonly RoutedEvent EditCompletedEvent;
		public static readonly RoutedEvent EditCancelledEvent;
		public static readonly RoutedEvent EditSelectedEvent;

		private Brush _objEditingBackground;
		private Brush _objReadOnlyBackground;

		/// <summary>
		/// The three border brushes have no public setters; only the thicknesses and backgrounds
		/// are exposed.
		/// </summary>
		private Brush _objEditingAvailableBorderBrush;
        private Brush _objReadOnlyBorderBrush;
        private Brush _objEditingBorderBrush;

        public event RoutedEventHandler EditStarting {
            add { this.AddHandler(EditStartingEvent, value); }
            remove { this.RemoveHandler(EditStartingEvent, value); }
        }
        public event RoutedEventHandler EditCompleted {
            add { this.AddHandler(EditCompletedEvent, value); }
            remove { this.RemoveHandler(EditCompletedEvent, value); }
        }
        public event RoutedEventHandler EditCancelled {
            add { this.AddHandler(EditCancelledEvent, value); }
            remove { this.RemoveHandler(EditCancelledEvent, value); }
        }
		public event RoutedEventHandler EditSelected {
			add { this.AddHandler(EditSelectedEvent, value); }
            remove { this.RemoveHandler(EditSelectedEvent, value); }
		}

		/// <summary>
		/// Text at the moment editing began; Escape restores it.
		/// </summary>
		string _sOriginalText;

		static EditableTextBlock()
		{
			IsEditingProperty = DependencyProperty.Register("IsEditing",
																typeof(bool), typeof(EditableTextBlock),
																new PropertyMetadata(new PropertyChangedCallback(OnIsEditingChanged)));

			EditStartingEvent = EventManager.RegisterRoutedEvent("EditStarting", RoutingStrategy.Bubble,
																	  typeof(RoutedEventHandler),
																	  typeof(EditableTextBlock));

			EditCompletedEvent = EventManager.RegisterRoutedEvent("EditCompleted", RoutingStrategy.Bubble,
																	  typeof(RoutedEventHandler),
																	  typeof(EditableTextBlock));
			EditCancelledEvent = EventManager.RegisterRoutedEvent("EditCancelled", RoutingStrategy.Bubble,
                                                                      typeof(RoutedEventHandler),
                                                                      typeof(EditableTextBlock));
			EditSelectedEvent = EventManager.RegisterRoutedEvent("EditSelected", RoutingStrategy.Bubble,
                                                                      typeof(RoutedEventHandler),
                                                                      typeof(EditableTextBlock));
			
		}

		public EditableTextBlock()
		{
			// Starts read-only with a transparent border and background, so it reads like a
			// TextBlock; the border turns black on hover and while editing.
			IsReadOnly = true;
			this._objReadOnlyThickness = new Thickness(1.0f);
			this._objEditingAvailableThickness = new Thickness(1.0f);
			this._objEditingThickness = new Thickness(1.0f);
			this._objReadOnlyBorderBrush = Brushes.Transparent;
			this._objEditingAvailableBorderBrush = Brushes.Black;
			this._objEditingBorderBrush = Brushes.Black;

			this._objEditingBackground = Brushes.White;
			this._objReadOnlyBackground = Brushes.Transparent;

			this.BorderThickness = this._objReadOnlyThickness;
			this.BorderBrush = this._objReadOnlyBorderBrush;

			this.Background = this._objReadOnlyBackground;

			this._sOriginalText = string.Empty;
		}
		private void CheckState()
		{
			// Hover matters only while read-only; an editable box always keeps the editing look.
			if (IsReadOnly)
			{
				if (IsMouseOver)
				{
					SetAsEditingAvailable();
				}
				else
				{
					SetAsReadOnly();
				}

			}
			else
			{
				SetAsEditable();
			}
		}

		public void SetAsReadOnly()
		{
			BorderThickness = this.ReadOnlyThickness;
			Background = this.ReadOnlyBackground;

			BorderBrush = this._objReadOnlyBorderBrush;

			IsReadOnly = true;
			this.IsEnabled = false;
			this.IsEnabled = true;
		}

		public void SetAsEditingAvailable()
		{
			BorderThickness = this.EditingAvailableThickness;
			// Hover changes only the border; the background stays the read-only one.
			Background = this.ReadOnlyBackground;

			BorderBrush = this._objEditingAvailableBorderBrush;

			IsReadOnly = true;
		}

		public void SetAsEditable()
		{
			BorderThickness = this.EditingThickness;
			Background = this.EditingBackground;

			BorderBrush = this._objEditingBorderBrush;

			IsReadOnly = false;
			// CheckState also calls this, so changing an appearance property during an edit
			// overwrites the saved text with the current text, and Escape then restores that later
			// text.
			this._sOriginalText = Text;
		}

		[Category("Appearance"), Bindable(true)]
		public Thickness EditingAvailableThickness
		{
			get
			{
				return this._objEditingAvailableThickness;
			}
			set
			{
				this._objEditingAvailableThickness = value;
				CheckState();
			}
		}

		[Category("Appearance"), Bindable(true)]
		public Thickness ReadOnlyThickness
		{
			get
			{
				return this._objReadOnlyThickness;
			}
			set
			{
				this._objReadOnlyThickness = value;
				CheckState();
			}
		}

		[Category("Appearance"), Bindable(true)]
		public Thickness EditingThickness
		{
			get
			{
				return this._objEditingThickness;
			}
			set
			{
				this._objEditingThickness = value;
				CheckState();
			}
		}

        [Category("Appearance")]
        [Bindable(true)]
		public Brush EditingBackground
		{
			get
			{
				return this._objEditingBackground;
			}
			set
			{
				this._objEditingBackground = value;
				CheckState();
			}
		}

		[Category("Appearance"), Bindable(true)]
		public Brush ReadOnlyBackground
		{
			get
			{
				return _objReadOnlyBackground;
			}
			set
			{
				_objReadOnlyBackground = value;
				CheckState();
			}
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			// The look follows the mouse only while read-only, so moving in or out during an edit
			// changes nothing.
			if (!e.Handled && IsReadOnly)
			{
				SetAsEditingAvailable();
			}
		}
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			if (!e.Handled && IsReadOnly)
			{
				SetAsReadOnly();
			}
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			base.OnMouseUp(e);

			// Handle EditSelectedEvent
			RoutedEventArgs args = new RoutedEventArgs(EditSelectedEvent);
			// Raised on every mouse-up, whether the control is read-only or editing.
			args.Handled = false;
			RaiseEvent(args);

			// e.Handled is overwritten with the routed result, so it ends false when no listener
			// handles EditSelected even if it was true before.
			e.Handled = args.Handled;
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			if (!e.Handled && IsReadOnly)
			{

				// EditStarting event
				RoutedEventArgs args = new RoutedEventArgs(EditStartingEvent);
				// Handling EditStarting cancels the edit. Editing here goes straight through
				// SetAsEditable, so IsEditing stays false.
				args.Handled = false;
				RaiseEvent(args);

				if (!args.Handled)
				{
					SetAsEditable();
					Focus();
				}
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (!e.Handled && !IsReadOnly)
			{
				// Runs on key release, not key press.
				if (e.Key == Key.Return || e.Key == Key.Escape)
				{
                    if (e.Key == Key.Return)
                    {
                        // EditCompleted cannot veto: its Handled flag is not read and the typed
                        // text is kept.
                        RoutedEventArgs args = new RoutedEventArgs(EditCompletedEvent);
                        args.Handled = false;
                        RaiseEvent(args);
                    }
                    else if( e.Key == Key.Escape)
                    {
                        // Cancel
                        RoutedEventArgs args = new RoutedEventArgs(EditCancelledEvent);
                        args.Handled = false;
                        RaiseEvent(args);

                        // A handler that marks EditCancelled handled keeps the typed text.
                        if (!args.Handled)
                        {
                            Text = OriginalText;
                        }
                    }

					 // SetCurrentValue keeps any binding on IsEditing. When IsEditing was already
					 // false, as after a double-click edit, no change callback runs, so the hover
					 // check below is what returns the control to read-only.
					 SetCurrentValue(IsEditingProperty, false);

					 if (IsMouseOver)
                    {
                        // Need to check if the mouse is hovering
                        SetAsEditingAvailable();
                    }
                    else
                    {
                        SetAsReadOnly();
                    }
				}
			}
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);

			if (!e.Handled && !IsReadOnly)
			{
                // Save or Cancel
                RoutedEventArgs args = null;

                // Non-empty text counts as a save and empty text as a cancel; unlike Escape, a
                // cancel here does not restore the saved text, and Handled is not read.
                if (!String.IsNullOrEmpty(Text))
                {
                    // Save
                    args = new RoutedEventArgs(EditCompletedEvent);
                }
                else
                {
                    // Cancel
                    args = new RoutedEventArgs(EditCancelledEvent);
                }

                args.Handled = false;
                RaiseEvent(args);

                SetCurrentValue(IsEditingProperty, false);

                if (IsMouseOver)
                {
                    // Need to check if the mouse is hovering
                    SetAsEditingAvailable();
                }
                else
                {
                    SetAsReadOnly();
                }
			}
		}

		[Category("Layout")]
		public bool IsEditing
		{
			get { return (bool)GetValue(IsEditingProperty); }
			set { SetValue(IsEditingProperty, value); }
		}

		public static readonly DependencyProperty IsEditingProperty;

		private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			EditableTextBlock objEditBlock = d as EditableTextBlock;

			// IsEditing pushes into IsReadOnly; ending an edit with keys or focus loss resets
			// IsEditing to false.
			objEditBlock.IsReadOnly = !(bool)e.NewValue;

			// When editing, this reaches SetAsEditable, which records the current text for Escape.
			objEditBlock.CheckState();

			// Entering edit mode through IsEditing focuses the box and selects all its text.
			if (!objEditBlock.IsReadOnly)
			{
				objEditBlock.Focus();
				objEditBlock.SelectAll();
			}
		}

		/// <summary>
		/// Empty until the first edit begins; it then holds the text recorded by the latest
		/// SetAsEditable.
		/// </summary>
		public string OriginalText
		{
			get
			{
				return this._sOriginalText;
			}
		}
	}
}
