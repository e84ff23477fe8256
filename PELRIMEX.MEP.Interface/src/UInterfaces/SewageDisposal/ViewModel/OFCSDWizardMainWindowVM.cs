/*
 * Runs a six-page wizard over one shared SewageDisposalCalc. The pages are built the first time
 * Pages is read, each is given the same calc object, and the first page becomes current. The Next
 * and Previous commands move CurrentPage by its index in that list and skip the
 * complementary-treatment page when the calc has NO_COMPLEMENT. Next first asks the current page
 * to validate, and on the last page it raises RequestClose instead of moving. Cancel drops the
 * calc and then raises RequestClose as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using PELRIMEX.Common.Interface.General.Command;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    public class OFCSDWizardMainWindowVM : INotifyPropertyChanged
    {
        #region Fields

        RelayCommand _cancelCommand;
        RelayCommand _moveNextCommand;
        RelayCommand _movePreviousCommand;
        /// <summary>
        /// The one calculation object behind every page; CreatePages passes this same reference to
        /// all six page view models, so an edit on one page is seen by the others.
        /// </summary>
        SewageDisposalCalc _objCalc;

        ReadOnlyCollection<SewageDisposalPageBaseVM> _colPages;
        SewageDisposalPageBaseVM _currentPage;

        #endregion // Fields
        
        #region Constructor
        public OFCSDWizardMainWindowVM()
        {
            _objCalc = new SewageDisposalCalc();
        }
        /// <summary>
        /// Wraps an existing calculation. No pages are built here, so CurrentPage stays null and
        /// Next stays disabled until something reads Pages.
        /// </summary>
        public OFCSDWizardMainWindowVM(SewageDisposalCalc objCalc)
        {
            _objCalc = objCalc;
        }
        #endregion Constructor

        #region Properties
        public SewageDisposalCalc SewageDisposalCalc
        {
            get
            {
                return _objCalc;
            }
        }

        public SewageDisposalPageBaseVM CurrentPage
        {
            get
            {
                return _currentPage;
            }

            // Clears IsCurrentPage on the old page before setting it on the new one, so only the
            // new page keeps the flag. Assigning the page that is already current returns early
            // and raises nothing.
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

        public string NextBtnContent
        {
            get
            {
                if(this.IsOnLastPage)
                {
                    return "Finalizar";
                }
                else 
                { 
                    return "Próximo"; 
                }
            }
        }
   

        public bool IsOnLastPage
        {
            get
            {
                // CurrentPageIndex is -1 while no page is current, so this is false before the
                // pages exist. With six pages the last index is 5, so only index 5 gives
                // Finalizar. Reading this builds the pages through Pages.
                return CurrentPageIndex == (this.Pages.Count - 1);
            }
        }
        

        /// <summary>
        /// Returns a read-only list of all pages in the wizard.
        /// </summary>
        public ReadOnlyCollection<SewageDisposalPageBaseVM> Pages
        {
            get
            {
                if (_colPages == null)
                    CreatePages();

                return _colPages;
            }
        }

        #endregion // Properties

        #region Commands
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(
                        () => this.CancelOrder());
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Drops the calculation before closing, so afterwards the SewageDisposalCalc property
        /// returns null. Closing through Finalizar keeps the calc, which is how the two endings
        /// differ.
        /// </summary>
        private void CancelOrder()
        {
            _objCalc = null;
            this.OnRequestClose();
        }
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

        bool CanMoveToPreviousPage
        {
            get { return 0 < this.CurrentPageIndex; }
        }

        /// <summary>
        /// Matches the complementary-treatment page by its DisplayName against the base-class
        /// constant. Example: going back from index 4 lands on 3, and with NO_COMPLEMENT a second
        /// step goes on to 2; the index check stops that second step from going below 0.
        /// </summary>
        private void MoveToPreviousPage()
        {
            if (this.CanMoveToPreviousPage)
            {
                this.CurrentPage = this.Pages[this.CurrentPageIndex - 1];

                //Se for a pagina de "Tratamento Complementar" e o parâmetro combo Tratamento = NO_COMPLEMENT, então volta à página anterior
                if ((SewageDisposalPageBaseVM.DISPLAY_NAME_COMPLEMENTAR).Equals(this.CurrentPage.DisplayName) && _objCalc.ComplementOfTreatment == Calculation.SewageDisposal.Model.ComplementOfTreatment.NO_COMPLEMENT && CurrentPageIndex - 1 >= 0)
                {
                    this.CurrentPage = this.Pages[this.CurrentPageIndex - 1];
                }
            }
        }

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

        bool CanMoveToNextPage
        {
            // Only a current page is needed. Next stays enabled on the last page, because there it
            // finishes the wizard instead of moving.
            get { return this.CurrentPage != null; }
        }

        void MoveToNextPage()
        {

            if (!this.CanMoveToNextPage)
                return;

            // The page's own CheckMessage decides whether it may be left; when it returns false
            // the warning is shown and the current page does not change.
            if (!this.CurrentPage.CheckMessage())
            {
                MessageBox.Show("Os valores marcados com uma \"exclamação\" não são aceitáveis, pare o mouse sobre a \"exclamação\" para ver o que está errado e então corrija-os para poder continuar.", "Valores não aceitáveis", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (CurrentPageIndex < (this.Pages.Count - 1))
            {
                // Example: from index 2 to 3; if 3 is the complementary page and NO_COMPLEMENT is
                // set, the next line goes on to 4. The skipped page is briefly current, so its
                // IsCurrentPage and the change notifications fire for it too.
                this.CurrentPage = this.Pages[this.CurrentPageIndex + 1];

                //Se for a pagina de "Tratamento Complementar" e o parâmetro combo Tratamento = NO_COMPLEMENT, então avança para a próxima página
                if ((SewageDisposalPageBaseVM.DISPLAY_NAME_COMPLEMENTAR).Equals(this.CurrentPage.DisplayName) && _objCalc.ComplementOfTreatment == Calculation.SewageDisposal.Model.ComplementOfTreatment.NO_COMPLEMENT && CurrentPageIndex + 1 < this.Pages.Count)
                {
                    this.CurrentPage = this.Pages[this.CurrentPageIndex + 1];
                }
            }
            else
            {
                // Reached only on the last page after CheckMessage has passed; the calc is kept
                // here, unlike in CancelOrder.
                OnRequestClose();
            }
        }
        #endregion // Commands

        #region RequestClose [event]

        /// <summary>
        /// Raised when this workspace should be removed from the UI.
        /// </summary>
        public event EventHandler RequestClose;

        void OnRequestClose()
        {
            EventHandler handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion // RequestClose [event]

        #region Private Helpers

        /// <summary>
        /// The order of the Add calls is the wizard order, since navigation moves by index in this
        /// list. All pages share _objCalc, and the project-data page's constructor gives the calc a
        /// default contribution when it has none.
        /// </summary>
        void CreatePages()
        {
            // Cria as páginas
            SewageDisposalProjectDataPageVM objDadosProjetoPageVM = new SewageDisposalProjectDataPageVM(_objCalc);
            SewageDisposalGeometryPageVM objGeometriaPageVM = new SewageDisposalGeometryPageVM(_objCalc);
            SewageDisposalInspectionOpeningPageVM objAberturaInspecaoPageVM = new SewageDisposalInspectionOpeningPageVM(_objCalc);
            SewageDisposalComplementaryTreatmentVM objTratamentoComplementarPageVM = new SewageDisposalComplementaryTreatmentVM(_objCalc);
            SewageDisposalFinalDisposalVM objDisposicaoFinalPageVM = new SewageDisposalFinalDisposalVM(_objCalc);
            SewageDisposalFinalPageVM objFinalPageVM = new SewageDisposalFinalPageVM(_objCalc);
            //Preenche a coleção
            List<SewageDisposalPageBaseVM> colPages = new List<SewageDisposalPageBaseVM>();
            colPages.Add(objDadosProjetoPageVM);
            colPages.Add(objGeometriaPageVM);
            colPages.Add(objAberturaInspecaoPageVM);
            colPages.Add(objTratamentoComplementarPageVM);
            colPages.Add(objDisposicaoFinalPageVM);
            colPages.Add(objFinalPageVM);

            // Cria a interface que expoe os dados
            _colPages = new ReadOnlyCollection<SewageDisposalPageBaseVM>(colPages);

            // Mostra a primeira página ao usuario
            this.CurrentPage = _colPages[0];
        }
       
        int CurrentPageIndex
        {
            get
            {
                if (this.CurrentPage == null)
                    return -1;

                return this.Pages.IndexOf(this.CurrentPage);
            }
        }
        #endregion // Private Helpers
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Adicionado pois não sei direito como raise um evento manualmente em outro objeto
        /// </summary>
        /// <param name="propertyName"></param>
        public void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
