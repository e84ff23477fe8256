/*
 * A WPF search box that wraps the txtSearch text box and turns typing, Enter, Escape and the quit
 * button into bubbling routed events (FieldTextChanged, SearchRequested, SearchCancelled). Each
 * event is raised first, and the control's own state update runs only if no listener marks the
 * event handled, so a parent can take over the default behaviour. ChangeState keeps ShowQuitButton
 * in step with the text and cancels a running search once the text becomes empty. SetWaitState
 * temporarily locks the box and shows an indexing message. _bIsSearching is the shared flag that
 * links DoSearch, CleanSearch and ChangeState.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using PELRIMEX.Common.Interface;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PELRIMEX.Common.Interface.Properties;


namespace PELRIMEX.Common.Interface
{    
    public partial class SearchFieldControl : UserControl, INotifyPropertyChanged
    {        
        /// <summary>
        /// Each routed event bubbles, so handlers on any ancestor element receive it; setting
        /// Handled there suppresses the control's default follow-up.
        /// </summary>
        public static readonly RoutedEvent FieldTextChangedEvent = EventManager.RegisterRoutedEvent("FieldTextChanged", RoutingStrategy.Bubble, typeof(TextChangedEventHandler), typeof(SearchFieldControl));
        public event TextChangedEventHandler FieldTextChanged
        {
            add { this.AddHandler(FieldTextChangedEvent, value); }
            remove { this.RemoveHandler(FieldTextChangedEvent, value); }
        }

        public static readonly RoutedEvent SearchCancelledEvent = EventManager.RegisterRoutedEvent("SearchCancelled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchFieldControl));
        public event RoutedEventHandler SearchCancelled
        {
            add { this.AddHandler(SearchCancelledEvent, value); }
            remove { this.RemoveHandler(SearchCancelledEvent, value); }
        }

        public static readonly RoutedEvent SearchRequestedEvent = EventManager.RegisterRoutedEvent("SearchRequested", RoutingStrategy.Bubble, typeof(SearchRequestedRoutedEventHandler), typeof(SearchFieldControl));
        public event SearchRequestedRoutedEventHandler SearchRequested
        {
            add { this.AddHandler(SearchRequestedEvent, value); }
            remove { this.RemoveHandler(SearchRequestedEvent, value); }
        }

        /// <summary>
        /// Stored as a dependency property of its own; the Text property below reads and writes
        /// txtSearch directly instead of going through it.
        /// </summary>
        public static DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof(String), typeof(SearchFieldControl));
        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set
            {
                SetValue(SearchTextProperty,value);
            }

        }

        /// <summary>
        /// Carries the searched text to SearchRequested listeners, and lets them report back a
        /// result count or a Searched flag that DoSearch inspects after raising the event.
        /// </summary>
        public class SearchRequestedRoutedEventArgs : RoutedEventArgs
        {
            public SearchRequestedRoutedEventArgs(String sSearchContent)
                : base()
            {
                _sSearchContent = sSearchContent;
            }
            public SearchRequestedRoutedEventArgs(String sSearchContent, RoutedEvent routedEvent)
                : base(routedEvent)
            {
                _sSearchContent = sSearchContent;
            }
            public SearchRequestedRoutedEventArgs(String sSearchContent, RoutedEvent routedEvent, object source)
                : base(routedEvent, source)
            {
                _sSearchContent = sSearchContent;
            }

            private int _iResultsCount;
            public int ResultsCount
            {
                get { return _iResultsCount; }
                // A positive count also sets Searched, but setting the count back to 0 leaves
                // Searched as it was; for example, 5 and then 0 still reads Searched true.
                set
                {
                    _iResultsCount = value;
                    if (_iResultsCount > 0)
                        _bSearched = true;
                }
            }

            private bool _bSearched;
            public bool Searched
            {
                get { return _bSearched; }
                set { _bSearched = value; }
            }

            private String _sSearchContent;
            public String SearchContent
            {
                get { return _sSearchContent; }
            }
        }

        public delegate void SearchRequestedRoutedEventHandler(object sender, SearchRequestedRoutedEventArgs e);

        /// <summary>
        /// While true, txtSearch_TextChanged ignores text changes, so the indexing text written by
        /// SetWaitState raises no FieldTextChanged.
        /// </summary>
        private bool _bWaitState;

        private String _sResultsTextFormat = "{0} result(s)";
        public String ResultsTextFormat
        {
            get { return _sResultsTextFormat; }
            set { _sResultsTextFormat = value; } 
        }

        private bool _bIsSearching;
        public bool IsSearching
        {
            get { return _bIsSearching; }
        }

        private String _sEmptyLabelText = "Search";
        public String EmptyLabelText
        {
            get { return _sEmptyLabelText; }
            set { _sEmptyLabelText = value; }
        }

        public Visibility LabelVisibility
        {
            get { return Visibility.Collapsed; }
            set { }
        }

        public String Text
        {
            get { return txtSearch.Text; }
            set { txtSearch.Text = value; }
        }

        private bool _bShowQuitButton;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool ShowQuitButton
        {
            get { return _bShowQuitButton; }
            set
            {
                _bShowQuitButton = value;
                FirePropertyChanged("ShowQuitButton");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// InitializeComponent must run first because CleanSearch reads and writes txtSearch.
        /// </summary>
        public SearchFieldControl()
        {   
            InitializeComponent();
            InitializeWaitIcon();
            CleanSearch();
        }


        private void InitializeWaitIcon()
        {
        }

        /// <summary>
        /// Empty text hides the quit button, and if a search is still flagged as running it is
        /// cancelled; for example, deleting the last character after a search raises
        /// SearchCancelled.
        /// </summary>
        private void ChangeState()
        {
            ShowQuitButton = txtSearch.Text.Length > 0;
            if (!ShowQuitButton && IsSearching)
                CancelSearch();
        }

        /// <summary>
        /// The wait flag is set before the text is replaced, so the indexing message is ignored by
        /// txtSearch_TextChanged. When the wait ends, the flag is cleared first, so the text reset
        /// in CleanSearch runs through the normal change handling.
        /// </summary>
        public void SetWaitState(bool bWait)
        {
            _bWaitState = bWait;
            if (_bWaitState)
            {
                txtSearch.IsReadOnly = true;
                _objOldBrush = txtSearch.Foreground;
                txtSearch.Foreground = Brushes.DarkGray;
                txtSearch.Text = Properties.Resources.SearchFieldControl_IndexingText;
            }
            else
            {
                txtSearch.IsReadOnly = false;
                txtSearch.Foreground = _objOldBrush;
                CleanSearch();
            }
        }

        private Brush _objOldBrush;

        public void SetResultLabel(int iResultCount)
        {
        }

        public void ClearLabel()
        {
            CleanSearch();
        }

        /// <summary>
        /// Focus given to the control is passed on to the inner text box, so typing goes straight
        /// into the field.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            txtSearch.Focus();
        }

        /// <summary>
        /// ChangeState runs only when no FieldTextChanged listener has handled the event.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(_bWaitState)
                return;
            TextChangedEventArgs objGenericChangedArgs = new TextChangedEventArgs(FieldTextChangedEvent, e.UndoAction);
            this.RaiseEvent(objGenericChangedArgs);
            if (!objGenericChangedArgs.Handled)
                ChangeState();
        }

        /// <summary>
        /// Escape cancels and Enter searches; key handling happens on key release.
        /// </summary>
        private void txtSearch_KeyUp(object sender, KeyEventArgs e)
        {                        
            if (e.Key == Key.Escape)
                CancelSearch();
            else if (e.Key == Key.Enter || e.Key == Key.Return)
                DoSearch();
        }        

        /// <summary>
        /// Lets code start a search as if the user had typed the term and pressed Enter.
        /// </summary>
        public void StartSearch(String sTerm)
        {
            txtSearch.Text = sTerm;
            DoSearch();
        }

        /// <summary>
        /// IsSearching is set before raising, so listeners already see it as true. With empty text
        /// and an unhandled event, the ChangeState call at the end finds no text while searching
        /// and raises SearchCancelled at once.
        /// </summary>
        private void DoSearch()
        {
            SearchRequestedRoutedEventArgs objGenericRouted = new SearchRequestedRoutedEventArgs(txtSearch.Text, SearchRequestedEvent, this);
            _bIsSearching = true;
            this.RaiseEvent(objGenericRouted);
            if (!objGenericRouted.Handled)
            {
                if (objGenericRouted.Searched)
                    ChangeResultState(objGenericRouted);
                ChangeState();
            }
        }

        /// <summary>
        /// The text is cleared and the search reset only if no SearchCancelled listener handles the
        /// event.
        /// </summary>
        private void CancelSearch()
        {
            RoutedEventArgs r = new RoutedEventArgs(SearchCancelledEvent, this);
            this.RaiseEvent(r);
            if (!r.Handled)
                CleanSearch();
        }

        private void ChangeResultState(SearchRequestedRoutedEventArgs objArgs)
        {
        }

        /// <summary>
        /// The searching flag is cleared before the text is emptied, so the text change does not
        /// lead ChangeState back into CancelSearch. ChangeState is also called directly, because
        /// emptying text that is already empty may raise no change event.
        /// </summary>
        private void CleanSearch()
        {
            _bIsSearching = false;
            txtSearch.Text = String.Empty;
            ChangeState();
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            CancelSearch();
        }

        /// <summary>
        /// Checks for subscribers so that raising the event with none attached does nothing.
        /// </summary>
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

    }
}
