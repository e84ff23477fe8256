/*
 * Main wizard view model that owns the calculation object, builds four pages on it and moves
 * between them. The parameterless constructor starts a new calculation in ADD mode; the other
 * edits a given one in EDIT mode. Both pass the object and the mode to every page. Next runs the
 * current page's CheckMessage before leaving it. When the distribution type is DIRECT, both
 * directions skip the daily-use and reserve-time pages. Finishing on the last page or cancelling
 * raises RequestClose so the view can close, and cancelling clears the calculation reference
 * first.
 */
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    public class ColdWaterTankWizardMainWindowVM : INotifyPropertyChanged
    {
        #region Controle de Comandos
        private RelayCommand _cancelCommand;
        private RelayCommand _moveNextCommand;
        RelayCommand _movePreviousCommand;
        #endregion

        #region Campos Privados
        /// <summary>
        /// Shared by all pages. Cancelling sets it to null, so ColdWaterTankCalc returns null
        /// afterwards.
        /// </summary>
        private OFCColdWaterTankCalc _objCalc;
        ColdWaterTankCalcRunMode _eMode;
        ReadOnlyCollection<ColdWaterTankWizardPageBaseVM> _colPages;
        ColdWaterTankWizardPageBaseVM _currentPage;
        #endregion

        # region Construtor
        public ColdWaterTankWizardMainWindowVM()
        {
            // Both fields must be set before CurrentPage is assigned, because reading Pages
            // creates the pages from these fields on first access.
            this._objCalc = new OFCColdWaterTankCalc();
            this._eMode = ColdWaterTankCalcRunMode.ADD;
            // Set the wizard to display the first page.
            this.CurrentPage = this.Pages[0];
        }

        public ColdWaterTankWizardMainWindowVM(OFCColdWaterTankCalc objCalc)
        {
            this._objCalc = objCalc;
            this._eMode = ColdWaterTankCalcRunMode.EDIT;
            // Set the wizard to display the first page.
            this.CurrentPage = this.Pages[0];
        }
        #endregion

        #region Propriedades Publicas
        public OFCColdWaterTankCalc ColdWaterTankCalc
        {
            get { return _objCalc; }
        }

        /// <summary>
        /// The setter turns IsCurrentPage off on the old page and on for the new one. It also
        /// raises NextBtnContent, because the button label depends on which page is current.
        /// Assigning the current page again does nothing.
        /// </summary>
        public ColdWaterTankWizardPageBaseVM CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                if (value == _currentPage)
                    return;

                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;

                _currentPage = value;
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;

                OnPropertyChanged("CurrentPage");
                OnPropertyChanged("NextBtnContent");
            }
        }

        public String NextBtnContent
        {
            get
            {
                if (this.IsOnLastPage)
                {
                    return "Finalizar";
                }
                return "Próximo";
            }
        }

        /// <summary>
        /// With four pages this compares the index to 3. When no page is current the index is -1,
        /// so this is false.
        /// </summary>
        public Boolean IsOnLastPage
        {
            get
            {
                return this.CurrentPageIndex == (this.Pages.Count - 1);
            }
        }

        public ReadOnlyCollection<ColdWaterTankWizardPageBaseVM> Pages
        {
            get
            {
                // The pages are built on first read. The constructors read this property, so the
                // pages exist from construction onward.
                if (_colPages == null)
                {
                    this.CreatePages();
                }

                return _colPages;
            }
        }
        #endregion

        #region Comando - Cancelar
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand =
                        new RelayCommand(() =>
                        {
                            CancelOrder();
                        });
                }
                return _cancelCommand;
            }
        }

        private void CancelOrder()
        {
            this._objCalc = null;
            // Indica que a janela deve ser fechada.
            this.OnRequestClose();
        }
        #endregion Comando - Cancelar

        #region Comando - Position Anterior
        public ICommand MovePreviousCommand
        {
            get
            {
                if (_movePreviousCommand == null)
                {
                    _movePreviousCommand = new RelayCommand(
                        () => this.MoveToPreviousPage(),
                        () => this.CanMoveToPreviousPage);
                }

                return _movePreviousCommand;
            }
        }

        /// <summary>
        /// Both index -1 (no page) and index 0 (first page) disable Back.
        /// </summary>
        private bool CanMoveToPreviousPage
        {
            get { return 0 < this.CurrentPageIndex; }
        }

        private void MoveToPreviousPage()
        {

            if (this.CanMoveToPreviousPage)
            {
                bool boolSucess = false;
                // From the results page with DIRECT distribution, Back jumps to the
                // distribution-type page, found by display name, matching the forward skip: index
                // 3 goes straight to 0.
                if ((CurrentPage.DisplayName.Equals(ColdWaterTankResultsPageVM.DisplayNameTxt))
                    && (this.ColdWaterTankCalc.DistributionType == ColdWaterTankDistributionType.DIRECT))
                {
                    for (int index = 0; index < this.Pages.Count; index++)
                    {
                        if (this.Pages[index].DisplayName.Equals(ColdWaterTankDistTypePageVM.DisplayNameTxt))
                        {
                            this.CurrentPage = (this.Pages[index]);
                            boolSucess = true;
                            break;
                        }
                    }
                }
                // If no jump happened, Back steps one page back.
                if (!boolSucess)
                {
                    this.CurrentPage = (this.Pages[this.CurrentPageIndex - 1]);
                }
            }
        }
        #endregion Comando - Position Anterior

        #region Comando - Próxima position
        public ICommand MoveNextCommand
        {
            get
            {
                if (_moveNextCommand == null)
                {
                    _moveNextCommand = new RelayCommand(
                        () => this.MoveToNextPage(),
                        () => this.CanMoveToNextPage);
                }

                return _moveNextCommand;
            }
        }
        private bool CanMoveToNextPage
        {
            // Enabled whenever a page is current, including the last page, where Next acts as
            // Finish.
            get { return this.CurrentPage != null; }
        }

        private void MoveToNextPage()
        {
            if (!this.CanMoveToNextPage)
                return;
            // A page that fails validation shows its own message box, and the wizard stays on that
            // page.
            if (this.CurrentPage.CheckMessage() == false)
                return;
            bool boolSucess = false;
            // Only the distribution-type page can skip ahead. With DIRECT it jumps to the results
            // page, from index 0 straight to 3.
            if (CurrentPage.DisplayName.Equals(ColdWaterTankDistTypePageVM.DisplayNameTxt))
            {
                try
                {
                    ColdWaterTankDistTypePageVM objPage = (ColdWaterTankDistTypePageVM)CurrentPage;

                    if (objPage.DistributionType == ColdWaterTankDistributionType.DIRECT)
                    {
                        for (int index = 0; index < this.Pages.Count; index++)
                        {
                            if (this.Pages[index].DisplayName.Equals(ColdWaterTankResultsPageVM.DisplayNameTxt))
                            {
                                this.CurrentPage = (this.Pages[index]);
                                boolSucess = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // A failed cast or lookup falls back to the normal one-step move instead of
                    // throwing.
                    boolSucess = false;
                }
            }

            if (!boolSucess)
            {
                // The last page has no next page, so Next raises RequestClose and leaves the
                // calculation object set, unlike Cancel.
                if (this.CurrentPageIndex < (this.Pages.Count - 1))
                {
                    this.CurrentPage = (this.Pages[this.CurrentPageIndex + 1]);
                }
                else
                {
                    this.OnRequestClose();
                }
            }
        }
        #endregion Comando - Próxima position

        #region RequestClose [event]

        /// <summary>
        /// Raised when this workspace should be removed from the UI.
        /// </summary>
        public event EventHandler RequestClose;

        #endregion // RequestClose [event]

        #region Metodos Privados

        #region CreatePages
        /// <summary>
        /// The order fixes indices 0 to 3, which the step moves and IsOnLastPage rely on. All four
        /// pages share the same calculation object and mode.
        /// </summary>
        private void CreatePages()
        {
            // Cria as paginas
            ColdWaterTankDistTypePageVM pCustomerPage = new ColdWaterTankDistTypePageVM(this._objCalc, this._eMode);
            ColdWaterTankDailyUsePageVM pPaymentPage = new ColdWaterTankDailyUsePageVM(this._objCalc, this._eMode);
            ColdWaterTankReserveTimeTypePageVM pShippingPage = new ColdWaterTankReserveTimeTypePageVM(this._objCalc, this._eMode);
            ColdWaterTankResultsPageVM pSummaryPage = new ColdWaterTankResultsPageVM(this._objCalc, this._eMode);

            List<ColdWaterTankWizardPageBaseVM> lstPages = new List<ColdWaterTankWizardPageBaseVM>();

            lstPages.Add(pCustomerPage);
            lstPages.Add(pPaymentPage);
            lstPages.Add(pShippingPage);
            lstPages.Add(pSummaryPage);

            _colPages = new ReadOnlyCollection<ColdWaterTankWizardPageBaseVM>(lstPages);
        }
        #endregion

        #region CurrentPageIndex
        /// <summary>
        /// Returns the index of the currently selected wizard page.
        /// If the wizard is not being displayed, this will be -1.
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                if (this.CurrentPage == null)
                    return -1;

                // IndexOf finds the current page by searching the four pages in order.
                return this.Pages.IndexOf(this.CurrentPage);
            }
        }
        #endregion

        #region Evento OnRequestClose
        void OnRequestClose()
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            EventHandler handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion

        #endregion Métodos

        #region OnPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Public way for code outside this class to raise a change notice on this view model.
        /// </summary>
        public void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
