/*
 * A WPF user control for a tree item whose text can be edited inline. When the templated TextBox
 * named "txtEdit" loads, it takes focus, selects all its text, and the text shown at that moment
 * is remembered. Return or losing focus pushes the TextBox binding to its source, leaves edit mode
 * and re-reads the control's own Text binding. Escape writes the remembered text back before doing
 * the same. Changes to Text raise PropertyChanged for FormattedText, which applies TextFormat to
 * Text, and IsEditable gates whether edit mode can be entered.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;
using PELRIMEX.Common.Interface;

namespace PELRIMEX.Common.Interface
{
    public partial class EditableTreeViewItem : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set in TextBox_Loaded and used by the Escape key to restore the text as it was when
        /// editing began.
        /// </summary>
        private string _sOriginalText = string.Empty;
        
        public EditableTreeViewItem()
        {
            InitializeComponent();

            // Focusable lets the control itself receive keyboard focus, and a null
            // FocusVisualStyle hides the focus rectangle around it.
            Focusable = true;
            FocusVisualStyle = null;
        }       

        #region Update TextBox
        /// <summary>
        /// Finds the first ContentPresenter below this control, looks up "txtEdit" in its template
        /// and commits the TextBox's Text binding to its source. It expects the template to be
        /// applied and the TextBox to have a Text binding.
        /// </summary>
        private void UpdateSource()
        {
            ContentPresenter contentPresenter =
                FindVisualChild<ContentPresenter>(this);
            DataTemplate dataTemplate = contentPresenter.ContentTemplate;
            TextBox tbResult = (TextBox)dataTemplate.FindName("txtEdit", contentPresenter);
            BindingExpression bindingExpression = tbResult.GetBindingExpression(TextBox.TextProperty);
            bindingExpression.UpdateSource();
        }

        /// <summary>
        /// Does the same lookup, but overwrites the TextBox text first, so the given value reaches
        /// the source instead of the typed one.
        /// </summary>
        private void UpdateSource(string sValue)
        {
            ContentPresenter contentPresenter =
                FindVisualChild<ContentPresenter>(this);
            DataTemplate dataTemplate = contentPresenter.ContentTemplate;
            TextBox tbResult = (TextBox)dataTemplate.FindName("txtEdit", contentPresenter);
            tbResult.Text = sValue;
            BindingExpression bindingExpression = tbResult.GetBindingExpression(TextBox.TextProperty);
            bindingExpression.UpdateSource();
        }

        /// <summary>
        /// Depth-first search that tests each child before descending into it, then moves on to
        /// later siblings. It returns the first match in that order, or null when none exists.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Pulls the current source value back into Text, so the control shows what the source
        /// holds after the commit.
        /// </summary>
        private void RefreshData()
        {
            BindingExpression bindingExpression = this.GetBindingExpression(TextProperty);
            bindingExpression.UpdateTarget();
        }
        #endregion Update TextBox

        #region Public Properties 
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTreeViewItem),
            new PropertyMetadata(OnTextChanged));

        public String Text
        {
            get { return (string)GetValue(TextProperty); }
            // Bindings and styles set the property through SetValue and bypass this setter, which
            // is why OnTextChanged also raises FormattedText.
            set { SetValue(TextProperty, value); FirePropertyChanged("Text"); FirePropertyChanged("FormattedText"); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Notifies only when both values are non-null and differ ignoring case. A change from
            // null, or a change from "abc" to "ABC", raises nothing on this path.
            if (e.NewValue != null && e.OldValue != null &&
                !e.NewValue.ToString().Equals(e.OldValue.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                (d as EditableTreeViewItem).FirePropertyChanged("FormattedText");
            }
        }

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTreeViewItem), new PropertyMetadata(true));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty IsInEditModeProperty =
           DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTreeViewItem), new PropertyMetadata(false));

        public bool IsInEditMode
        {
            // While IsEditable is false, this property reads false and assignments through it are
            // ignored.
            get { return IsEditable ? (bool)GetValue(IsInEditModeProperty) : false; }
            set { if (IsEditable) SetValue(IsInEditModeProperty, value); }
        }

        public static readonly DependencyProperty TextFormatProperty =
      DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableTreeViewItem), new PropertyMetadata("{0}"));

        public string TextFormat
        {
            get { return (string)GetValue(TextFormatProperty); }
            set
            {
                // An empty format becomes "{0}", so FormattedText then equals Text.
                if (value == "") value = "{0}";
                SetValue(TextFormatProperty, value);
            }

        }

        public string FormattedText
        {
            // With TextFormat "Item: {0}" and Text "A", the result is "Item: A".
            get { return string.Format(this.TextFormat, this.Text); }
        }

        public string OriginalText
        {
            get
            {
                return _sOriginalText;
            }
        }

        /// <summary>
        /// Registered without metadata, so its default is 0.
        /// </summary>
        public static DependencyProperty MaxLengthTextBoxProperty = DependencyProperty.Register("MaxLengthTextBox", typeof(int), typeof(EditableTreeViewItem));
        public int MaxLengthTextBox
        {
            get { return (int)GetValue(MaxLengthTextBoxProperty); }
            set { SetValue(MaxLengthTextBoxProperty, value); }
        }
        #endregion Public Properties

        #region Events
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Captured before any typing, so Escape can return to it.
            _sOriginalText = textBox.Text;            
            textBox.Focus();
            textBox.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // After Return or Escape has already left edit mode, the following focus loss does not
            // commit a second time.
            if (IsInEditMode)
            {
                UpdateSource();
                IsInEditMode = false;
                RefreshData();
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    UpdateSource();
                    IsInEditMode = false;
                    RefreshData();
                    // Marks the key as handled so Return does not bubble on to parent elements.
                    e.Handled = true;
                    break;

                case Key.Escape:
                    // Puts the remembered text into the TextBox and pushes it to the source,
                    // undoing the edit.
                    UpdateSource(_sOriginalText);
                    IsInEditMode = false;
                    RefreshData();
                    e.Handled = true;
                    break;

                default:

                    break;
            }
        }
        #endregion Events

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when there are subscribers.
        /// </summary>
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion INotifyPropertyChanged Members
    }
}
