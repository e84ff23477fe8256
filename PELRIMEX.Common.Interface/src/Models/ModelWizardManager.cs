/*
 * Runs a step-by-step WPF wizard. A manager holds an ordered collection of steps, links each step
 * back to itself and flags the final one. Selection can be set through SelectedStepIndex, through
 * SelectedStep, or by setting a step's IsSelected to true, and all three paths end in the
 * SelectedStepIndex setter. That setter syncs every step's flag, puts the chosen step's page into
 * one shared Grid, and raises change notifications. A step calls back into its manager when
 * selected, so MgdWizardParent must be set before then.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelWizardManager : NotifyPropertyChangedBase
    {
        #region Variables
        private System.Collections.ObjectModel.ObservableCollection<ModelWizardStep> _lstSteps;
        private string _sTitle;
        private string _sDescription;
        private bool _bSelectStepOnlyByButtons;
        private int _iSelectedStepIndex;
        private Grid _gridPage;
        private string _sLastStepBottomName;
        #endregion

        #region Constructor
        public ModelWizardManager(string sTitle, string sDescription, System.Collections.ObjectModel.ObservableCollection<ModelWizardStep> lstSteps)
        {
            _sTitle = sTitle;
            _sDescription = sDescription;
            _lstSteps = lstSteps;

            // Each step needs this back-reference because setting its IsSelected to true calls the
            // manager's SelectedStep setter.
            foreach (var currStep in _lstSteps)
            {
                currStep.MgdWizardParent = this;
            }

            // Requires at least one step, since Last() throws on an empty collection.
            _lstSteps.Last().IsLastStep = true;

            _bSelectStepOnlyByButtons = false;
            // The grid stays empty until SelectedStepIndex is first set, even though the index
            // already defaults to 0.
            _gridPage = new Grid();
            _sLastStepBottomName = "Finish";
        }
        #endregion

        #region Properties
        public string Title
        {
            get { return _sTitle; }
            set
            {
                _sTitle = value;
                FirePropertyChanged("Title");
            }
        }
        public string Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
                FirePropertyChanged("Description");
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<ModelWizardStep> Steps
        {
            get { return _lstSteps; }
            // Replacing the collection here does not set MgdWizardParent or IsLastStep on the new
            // steps; only the constructor does that.
            set { _lstSteps = value; }
        }
        public bool SelectStepOnlyByButtons
        {
            get { return _bSelectStepOnlyByButtons; }
            set 
            {
                _bSelectStepOnlyByButtons = value;
                FirePropertyChanged("SelectStepOnlyByButtons");
            }
        }
        /// <summary>
        /// Callers must keep the value between 0 and Steps.Count - 1. An out-of-range value is
        /// stored but then makes SelectedStep throw inside this setter.
        /// </summary>
        public int SelectedStepIndex
        {
            get { return _iSelectedStepIndex; }
            set 
            {
                //Index of ModelWizardStep selected
                _iSelectedStepIndex = value;

                //Select in frontend ModelWizardStep according to index
                foreach (var currStep in _lstSteps)
                {
                    if(SelectedStep == currStep)
                    {
                        // This re-enters this setter through the step's IsSelected and
                        // SelectedStep. The re-entry stops because the step's flag is already true
                        // when its own guard runs.
                        currStep.IsSelected = true;
                    }
                    else
                    {
                        currStep.IsSelected = false;
                    }
                }

                //Update grid inside wizard manager
                GridPage.Children.Clear();
                // Clearing first detaches the previous page, so the grid shows one page at a time
                // and the same control can be added again.
                GridPage.Children.Add(SelectedStep.UserCPage);

                FirePropertyChanged("SelectedStepIndex");
                // SelectedStep and LastStepIsSelected are computed from the index, so they are
                // announced here rather than in their own setters.
                FirePropertyChanged("SelectedStep");
                FirePropertyChanged("LastStepIsSelected");
            }
        }
        public ModelWizardStep SelectedStep
        {
            get { return _lstSteps[_iSelectedStepIndex]; }
            set
            {
                // Steps not in the collection are ignored. If a step appears twice, IndexOf picks
                // its first position.
                if (_lstSteps.Contains(value))
                {
                    SelectedStepIndex = _lstSteps.IndexOf(value);
                }
            }
        }
        public bool LastStepIsSelected
        {
            // With 4 steps, an index of 3 gives true.
            get{ return _iSelectedStepIndex == (_lstSteps.Count - 1); }
        }
        public Grid GridPage
        {
            get { return _gridPage; }
            set { _gridPage = value; }
        }
        public string LastStepBottomName
        {
            get { return _sLastStepBottomName; }
            set
            {
                _sLastStepBottomName = value;
                FirePropertyChanged("LastStepBottomName");
            }
        }
        #endregion
    }
    /// <summary>
    /// Holds one wizard page plus its selection flag. It delegates selection changes to its parent
    /// manager so the other steps are cleared together.
    /// </summary>
    public class ModelWizardStep : NotifyPropertyChangedBase
    {
        #region Variables
        private string _sName;
        private bool _bIsSelected;
        private bool _bIsLastStep;
        private ModelWizardManager _mgdWizardParent;
        private System.Windows.Controls.UserControl _userCPage;
        #endregion

        #region Constructor
        public ModelWizardStep(string sName)
        {
            _sName = sName;
            _bIsSelected = false;
            _bIsLastStep = false;

            // Starts with an empty control so the manager always has a page to place in its grid.
            _userCPage = new UserControl();
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                FirePropertyChanged("Name");
            }
        }
        public bool IsSelected
        {
            get { return _bIsSelected; }
            set 
            {
                // Returning when nothing changes prevents endless recursion with the manager's
                // SelectedStepIndex setter.
                if (_bIsSelected == value)
                {
                    return;
                }
                _bIsSelected = value;
                FirePropertyChanged("IsSelected");

                if (value)
                {
                    // Only a true value is forwarded. Deselection happens when the manager selects
                    // another step.
                    _mgdWizardParent.SelectedStep = this;
                }
            }
        }
        public bool IsLastStep
        {
            get { return _bIsLastStep; }
            set { _bIsLastStep = value; }
        }
        public ModelWizardManager MgdWizardParent
        {
            get { return _mgdWizardParent; }
            set { _mgdWizardParent = value; }
        }
        public System.Windows.Controls.UserControl UserCPage
        {
            get { return _userCPage; }
            set { _userCPage = value; }
        } 
        #endregion
    }
}
