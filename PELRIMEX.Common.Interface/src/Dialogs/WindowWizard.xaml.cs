/*
 * Hosts a wizard window driven by a ModelWizardManager, which holds the steps and the selected
 * step index. Either constructor builds the XAML tree first and then assigns the manager through
 * MgsWizard, whose setter binds the main grid to it, hands it the page container, and selects the
 * first step when there is one. The Back and Next buttons move the manager's selected index, Next
 * stopping once the last step is selected, and Cancel closes the window.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.Common.Interface.Models;

namespace PELRIMEX.Common.Interface.Dialogs
{
    /// <summary>
    /// Interaction logic for WindowWizard.xaml
    /// </summary>
    public partial class WindowWizard:Window
    {
        #region Class Members

        private ModelWizardManager _mgsWizard;
        private WzdStatus _enStatus;
        
        #endregion

        #region Costructors
        public WindowWizard(ModelWizardManager mgsWizard)
        {
            // InitializeComponent has to run before MgsWizard is assigned, because that setter
            // reads GridMain and GridPage, which exist only once the XAML is loaded.
            InitializeComponent();
            this.MgsWizard = mgsWizard;
        }

        public WindowWizard(string sTitle, string sDescription, ObservableCollection<ModelWizardStep> lstSteps)
        {
            InitializeComponent();
            // Builds a fresh manager from the title, description and step list, then goes through
            // the same setter as the other constructor.
            this.MgsWizard = new ModelWizardManager(sTitle, sDescription, lstSteps);
        }
        #endregion

        #region Events

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.MgsWizard.SelectedStepIndex--;
        }

        public void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Reads the field directly; on the last step the click does nothing, so the index
            // never passes the final step from here.
            if (!_mgsWizard.LastStepIsSelected)
                this.MgsWizard.SelectedStepIndex++;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Public Properties
        public ModelWizardManager MgsWizard
        {
            get { return _mgsWizard; }
            set
            {
                _mgsWizard = value;

                // Binding GridMain to the manager lets the XAML bindings inside it read the
                // manager's properties.
                this.GridMain.DataContext = _mgsWizard;
                // The manager receives the grid that shows the current page, so it can place step
                // content itself.
                this._mgsWizard.GridPage = this.GridPage;

                // With an empty step list no step is selected.
                if (_mgsWizard.Steps.Count > 0)
                    _mgsWizard.Steps[0].IsSelected = true;
            }
        }

        public bool SelectStepOnlyByButtons
        {
            // Forwards to the manager, so MgsWizard must already be set; both constructors set it.
            get { return _mgsWizard.SelectStepOnlyByButtons; }
            set { _mgsWizard.SelectStepOnlyByButtons = value; }
        }

        internal WzdStatus Status
        {
            get { return _enStatus; }
            set { _enStatus = value; }
        }

        /// <summary>
        /// Expose the window's own buttons and progress bar so callers can change their state from
        /// outside.
        /// </summary>
        public Button btBack
        { get { return this.btnBack; } }

        public Button btNext
        { get { return this.btnNext; } }

        public Button btClose
        { get { return this.btnClose; } }

        public ProgressBar pbMain
        { get { return this.progBarMain; } }
        #endregion
    }
}
