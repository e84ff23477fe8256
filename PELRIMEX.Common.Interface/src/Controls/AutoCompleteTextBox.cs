/*
 * Text box with a suggestion drop-down, built as a Canvas that hosts a ComboBox and a TextBox in
 * the same area. At construction, a background worker fills the suggestion list from a text file
 * under the temp folder. When the control unloads, up to 100 names are written back, newest first.
 * Each user edit, at once or after DelayTime milliseconds through a timer, fills the drop-down
 * with the entries that have a keyword starting with the typed text. Picking an item copies it
 * into the text box, and a flag stops that copy from starting a new search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.ComponentModel;
using System.Timers;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Common.Interface.Controls
{
    public partial class AutoCompleteTextBox : Canvas
    {
        #region Constants
        private const string CONST_S_TEMP_FILENAME = @"OFCAutoComplete\Items.txt";
        private const int CONST_I_MAX_ITEM_COUNT = 100;
        #endregion
        #region Members

        /// <summary>
        /// Holds the two hosted controls as visual children, the ComboBox at index 0 and the
        /// TextBox at index 1, so the TextBox is drawn over it.
        /// </summary>
        private VisualCollection _lstControls;
        private System.Windows.Controls.TextBox _objTextBox;
        private ComboBox _objComboBox;
        private List<AutoCompleteEntry> _lstAutoCompletionList;        
        private System.Timers.Timer _objKeyPressTimer;
        /// <summary>
        /// Set before any programmatic text change so that exactly one following TextChanged event
        /// is skipped.
        /// </summary>
        private bool _bInsertText;
        /// <summary>
        /// Milliseconds to wait after an edit before searching; zero or less searches on every
        /// edit.
        /// </summary>
        private int _iDelayTime;
        /// <summary>
        /// Minimum text length, 2 by default, below which the drop-down is closed instead of
        /// filled.
        /// </summary>
        private int _iSearchThreshold;
        #endregion
        #region Initialize

        public AutoCompleteTextBox()
        {
            _lstControls = new VisualCollection(this);
            InitializeComponent();

            this.Unloaded += AutoCompleteTextBox_Unloaded;

            _lstAutoCompletionList = new List<AutoCompleteEntry>();
            _iSearchThreshold = 2;

            _objKeyPressTimer = new System.Timers.Timer();
            _objKeyPressTimer.Elapsed += OnTimedEvent;

            //setup the autocompletion ComboBox
            _objComboBox = new ComboBox();
            _objComboBox.IsSynchronizedWithCurrentItem = true;
            _objComboBox.IsTabStop = false;
            _objComboBox.SelectionChanged += objComboBox_SelectionChanged;
            _objComboBox.DropDownClosed += objComboBox_DropDownClosed;

            //setup the input Textbox
            _objTextBox = new System.Windows.Controls.TextBox();
            _objTextBox.TextChanged += objTextBox_TextChanged;
            _objTextBox.KeyUp += objTextBox_KeyUp;
            _objTextBox.Margin = new Thickness(0);
            _objTextBox.Padding = new Thickness(0);
            _objTextBox.VerticalContentAlignment = VerticalAlignment.Center;
            

            _lstControls.Add(_objComboBox);
            _lstControls.Add(_objTextBox);

            // Saved items are read on a worker thread so the constructor does not wait on file
            // access; the completion handler only detaches the handlers.
            BackgroundWorker objWorker = new BackgroundWorker();
            objWorker.RunWorkerCompleted += objWorker_RunWorkerCompleted;
            objWorker.DoWork += objWorker_DoWork;
            objWorker.RunWorkerAsync();
            
        }

        /// <summary>
        /// Stops the timer and detaches handlers. Any exception is swallowed, because an exception
        /// escaping a finalizer ends the process.
        /// </summary>
        ~AutoCompleteTextBox()
        {
            try
            {
                if (_objKeyPressTimer != null)
                {
                    _objKeyPressTimer.Stop();
                    _objKeyPressTimer.Elapsed -= OnTimedEvent;
                }
                _objComboBox.SelectionChanged -= objComboBox_SelectionChanged;
                _objComboBox.DropDownClosed -= objComboBox_DropDownClosed;
                _objTextBox.TextChanged -= objTextBox_TextChanged;
                _objTextBox.KeyUp -= objTextBox_KeyUp;
            }
            catch { }
        }
        #endregion
        #region Public Methods
        public void AddItem(string sItem)
        {
            AutoCompleteEntry objEntry = new AutoCompleteEntry(sItem);
            AddItem(objEntry);
        }
        public void AddItem(AutoCompleteEntry objEntry)
        {
            // Duplicates are found through AutoCompleteEntry.Equals, which compares keywords only.
            // An entry with the same words as an existing one is therefore dropped, even if its
            // display text differs. New entries go to the front.
            if (!_lstAutoCompletionList.Contains(objEntry))
            {
                _lstAutoCompletionList.Insert(0,objEntry);
            }
        }
        #endregion
        #region Private Methods
        void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = sender as BackgroundWorker;
            objWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;
            objWorker.DoWork -= objWorker_DoWork;
        }

        void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ReadDefaultItems();
        }
        private void ReadDefaultItems()
        {
            string sFilename = GetDefaultFilename();
            try
            {
                List<string> lstStrings = ZlpIOHelper.SafeReadAllLines(sFilename);
                // Lines are added in reverse because each AddItem inserts at the front. A file of
                // A, B, C is added as C, B, A, giving the list A, B, C, so file order is kept.
                foreach (string sString in Enumerable.Reverse(lstStrings))
                {
                    AddItem(sString);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(String.Format("AUTO COMPLETE error reading items. Details: {0}", err.ToString()));
            }
        }
        private void WriteDefaultItems()
        {
            // An empty list leaves the existing file unchanged.
            if (_lstAutoCompletionList.Count == 0)
            {
                return;
            }
            List<string> lstStrings = new List<string>();
            foreach (AutoCompleteEntry objEntry in _lstAutoCompletionList)
            {
                // Entries with empty names are skipped and do not count toward the 100-name cap.
                // Because the list is newest first, the oldest names are the ones cut.
                if (!String.IsNullOrEmpty(objEntry.DisplayName))
                {
                    lstStrings.Add(objEntry.DisplayName);
                    if (lstStrings.Count >= CONST_I_MAX_ITEM_COUNT)
                    {
                        break;
                    }
                }
            }
            string sFilename = GetDefaultFilename();
            try
            {
                File.WriteAllLines(sFilename, lstStrings.ToArray());
            }
            catch{
            }
        }
        private string GetDefaultFilename()
        {
            // The folder and an empty file are created up front so the first read finds a file
            // with no lines. Errors are ignored, and the path is returned either way.
            string sFilename = Path.Combine(Path.GetTempPath(),CONST_S_TEMP_FILENAME);
            FileInfo objInfo = new FileInfo(sFilename);
            try{
                if (!objInfo.Directory.Exists)
                {
                    objInfo.Directory.Create();
                }
                if (!objInfo.Exists)
                {
                    objInfo.Create().Dispose();
                }
            }
            catch{
            }
            return sFilename;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Both children get the full arranged size, so the TextBox covers the ComboBox and
            // mainly its drop-down shows.
            _objTextBox.Arrange(new Rect(arrangeSize));
            _objComboBox.Arrange(new Rect(arrangeSize));
            return base.ArrangeOverride(arrangeSize);
        }
        protected override Visual GetVisualChild(int index)
        {
            return _lstControls[index];
        }
        protected override int VisualChildrenCount
        {
            get
            {
                return _lstControls.Count;
            }
        }
        #endregion
        #region Event Handlers
        private void AutoCompleteTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooking here means the list is written once per instance even if Unloaded is
            // raised again.
            this.Unloaded -= AutoCompleteTextBox_Unloaded;
            WriteDefaultItems();
        }
        private delegate void TextChangedCallback();

        /// <summary>
        /// Rebuilds the drop-down from scratch on each call. With the threshold at 2, typing "ne"
        /// lists "New York", because its keyword "New" starts with "ne" ignoring case. "Main
        /// Street" is skipped, and a single character just closes the drop-down. Exceptions are
        /// swallowed.
        /// </summary>
        private void TextChanged()
        {
            try
            {
                _objComboBox.Items.Clear();
                if (_objTextBox.Text.Length >= _iSearchThreshold)
                {
                    foreach (AutoCompleteEntry objEntry in _lstAutoCompletionList)
                    {
                        if (objEntry.Contains(_objTextBox.Text))
                        {
                            ComboBoxItem objComboBoxItem = new ComboBoxItem();
                            objComboBoxItem.Content = objEntry.ToString();
                            _objComboBox.Items.Add(objComboBoxItem);
                        }
                    }
                    _objComboBox.IsDropDownOpen = _objComboBox.HasItems;
                }
                else
                {
                    _objComboBox.IsDropDownOpen = false;
                }
            }
            catch{}
        }
        /// <summary>
        /// Raised on a thread pool thread. The timer is stopped so it fires once per edit, and the
        /// search is posted to the control's dispatcher, where the hosted controls may be used.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            _objKeyPressTimer.Stop();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new TextChangedCallback(TextChanged));
        }
        private void objTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the one change caused by the Text setter or a drop-down pick, and clears the
            // flag so the next edit searches.
            if (_bInsertText)
            {
                _bInsertText = false;
                return;
            }
            if (_iDelayTime > 0)
            {
                // Each edit sets the interval and starts the timer, so the search runs from
                // OnTimedEvent instead of here.
                _objKeyPressTimer.Interval = _iDelayTime;
                _objKeyPressTimer.Start();
                return;
            }
            TextChanged();
        }
        void objTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Change the focus to ComboBox and select the first item.
            if (e.Key == Key.Down)
            {
                // Down only moves into the list while suggestions are showing. Selecting index 0
                // raises SelectionChanged, which copies that entry into the text box.
                if (_objComboBox.IsDropDownOpen && _objComboBox.HasItems)
                {
                    if (_objComboBox.SelectedIndex < 0)
                    {
                        _objComboBox.SelectedIndex = 0;
                    }
                    _objComboBox.Focus();
                    e.Handled = true;
                }
            }            
        }

        void objComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_objComboBox.SelectedItem != null)
            {
                // Set before assigning Text so the resulting TextChanged does not rerun the
                // search, which would clear Items and lose the selection just made.
                _bInsertText = true;
                ComboBoxItem objItem = (ComboBoxItem)_objComboBox.SelectedItem;
                _objTextBox.Text = objItem.Content.ToString();
            }
        }
        void objComboBox_DropDownClosed(object sender, EventArgs e)
        {
            _objTextBox.Focus();
            // Puts the caret after the copied text so typing continues at its end.
            _objTextBox.CaretIndex = _objTextBox.Text.Length;
        }
        #endregion
        #region Properties
        public string Text
        {
            get
            {
                return _objTextBox.Text;
            }
            set
            {
                // Same flag as a drop-down pick, so text set from code does not open suggestions.
                _bInsertText = true;
                _objTextBox.Text = value;
            }
        }
        public int DelayTime
        {
            get
            {
                return _iDelayTime;
            }
            set
            {
                _iDelayTime = value;
            }
        }
        public int Threshold
        {
            get
            {
                return _iSearchThreshold;
            }
            set
            {
                _iSearchThreshold = value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Represents an entry in the Autocompletion list
    /// </summary>
    public class AutoCompleteEntry
    {
        private string[] _arrKeywordStrings;
        private string _sDisplayString;

        /// <summary>
        /// Construct an Autocomplete entry
        /// </summary>
        /// <param name="sDisplayString">The string value to display</param>
        public AutoCompleteEntry(string sDisplayString)
        {
            if (sDisplayString == null)
            {
                sDisplayString = String.Empty;
            }
            _sDisplayString = sDisplayString;
            // Keywords are the space-separated words, with no empty ones from repeated spaces. A
            // null or empty name gives no keywords, so Contains is always false for it.
            _arrKeywordStrings = sDisplayString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>
        /// Construct an Autocomplete entry
        /// </summary>
        /// <param name="sDisplayString">The string value to display</param>
        /// <param name="arrKeywords">An array of strings to use for comparison. Typically, this is a tokenized view of the display string</param>
        public AutoCompleteEntry(string sDisplayString, params string[] arrKeywords)
        {
            if (sDisplayString == null)
            {
                sDisplayString = String.Empty;
            }
            _sDisplayString = sDisplayString;
            // Keywords are taken as given and need not include the display name.
            _arrKeywordStrings = arrKeywords;
        }
        /// <summary>
        /// Returns whether or not the supplied string partial matches the items in the list
        /// </summary>
        /// <param name="sValue">The value to search at the beginning of each keyword item</param>
        public bool Contains(string sValue)
        {
            // Matches word prefixes, not substrings, ignoring case by invariant culture rules:
            // "yo" matches "New York" through "York", but "ork" does not.
            return _arrKeywordStrings.Any(sKeyword => sKeyword.StartsWith(sValue, StringComparison.InvariantCultureIgnoreCase));
        }
        /// <summary>
        /// The array of keyword strings that also should be considered when searching for matches
        /// </summary>
        public string[] KeywordStrings
        {
            get
            {
                if (_arrKeywordStrings == null)
                {
                    // Falls back to the display name as the only keyword when none were set.
                    _arrKeywordStrings = new[] {_sDisplayString};
                }
                return _arrKeywordStrings;
            }
        }
        /// <summary>
        /// The string value to display in the autocomplete list
        /// </summary>
        public string DisplayName {
            get { return _sDisplayString; }
            set { _sDisplayString = value; }
        }
        /// <summary>
        /// Returns an item in a string format. In this case, the Display item.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _sDisplayString;
        }
        /// <summary>
        /// Returns whether or not two AutoCompleteEntry items are equal
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is AutoCompleteEntry))
            {
                return false;
            }
            AutoCompleteEntry objEntry = obj as AutoCompleteEntry;
            // Only the comma-joined keywords are compared, ordinally and case-sensitively, and the
            // display name is ignored. So "New York" and "New  York" are equal, since both give
            // New and York.
            string sThisKeywords = String.Join(",", _arrKeywordStrings);
            string sOtherKeywords = String.Join(",", objEntry._arrKeywordStrings);
            if (sThisKeywords.Equals(sOtherKeywords))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a hashcode of the entry items.
        /// </summary>
        public override int GetHashCode()
        {
            //Ensure that multiple instances with same keywords return same hashcode
            string sThisKeywords = String.Join(",", _arrKeywordStrings);
            // Built from the same joined string as Equals, so entries that are equal get equal
            // hash codes.
            return sThisKeywords.GetHashCode();
        }
    }
}
