using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.Interface.MEP.Electrical.EditConduits.ViewModel
{
    /// <summary>
    /// View model for the edit-conduits grid; it wraps one OFCElectricalEditConduits model and
    /// raises "EditConduits" after each change so the whole model rebinds.
    /// </summary>
    public class EditConduitsVM : System.ComponentModel.INotifyPropertyChanged
    {
        #region CONST
        public const string DEFAULT_VISIB_NAME = "Default";
        #endregion

        #region Atributos

        private ZenleRix.MEP.Electrical.Model.OFCElectricalEditConduits _oEditConduits;
        private PELRIMEX.Common.Interface.General.Command.RelayCommand _cmdSelectItems;
        /// <summary>
        /// Tells CleanConduitsByDiameter whether to clear the grid; GetItens sets it false so that
        /// the next clean call is skipped once.
        /// </summary>
        private bool _bClearConduitsByDiameter;

        #endregion


        #region Costrutores

        /// <summary>
        /// Inicia a relação de condules por diametros no Building de Electrical.
        /// </summary>
        /// <param name="dicConduitsByDiameter">Dictionary<string, ObjectIdCollection> .</param>
        /// <param name="dicMinDiameterConduit">Dictionary<string, double> .</param>

        public EditConduitsVM(System.Collections.Generic.IDictionary<string, Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection> dicConduitsByDiameter, System.Collections.Generic.IDictionary<string, double> dicMinDiameterConduit)
        {
            // Starts true so that the first clean call empties the grid list.
            _bClearConduitsByDiameter = true;
            InitializeAttributes(dicConduitsByDiameter, dicMinDiameterConduit);
        }

        #endregion

        #region Métodos Privados e Públicos

        /// <summary>
        /// The order matters: Symbologies and ConduitDiameters must be filled before First() is
        /// called, or First() throws on an empty sequence.
        /// </summary>
        private void InitializeAttributes(IDictionary<string, ObjectIdCollection> dicConduitsByDiameter, IDictionary<string, double> dicMinDiameterConduit)
        {
            //Carrega model EditConduits
            _oEditConduits = new ZenleRix.MEP.Electrical.Model.OFCElectricalEditConduits(dicConduitsByDiameter, dicMinDiameterConduit);

            //Faz Seleção de todos os itens 
            _oEditConduits.IsAllSelection = true;

            //Carrega diametros de conduites
            _oEditConduits.ConduitDiameters = ZenleRix.MEP.Electrical.OFCElectricalService.GetDiametersOfConduit();
            //Seleciona o primeiro items da a lista  de diametros dos conduites
            _oEditConduits.SelectedNewDiameter = _oEditConduits.ConduitDiameters.First().Key;

            //Defini que a alteração de visibilidade esta desmarcada por padrão
            _oEditConduits.ApplyVisibility = false;

            //Define que a opção aplicar novo diametro esta desativado por padrão
            _oEditConduits.ApplyNewDiameter = false;

            //Carrega visibilidades
            loadVisibs();

            //Seleciona o primeiro items da a lista de simbologias dos conduites
            _oEditConduits.SelectedNewSymbology = _oEditConduits.Symbologies.First().Key;

        }

        public void CleanConduitsByDiameter()
        {
            // A false flag is reset to true instead of clearing, so only one clean call is skipped
            // after a selection.
            if (_bClearConduitsByDiameter == true)
            {
                //Limpa a lista conduites por diametro se o usuario fechar o componente
                _oEditConduits.LstSelectDiameters.Clear();
                // A new list instance is assigned after Clear so bindings that compare references
                // see a changed value.
                _oEditConduits.LstSelectDiameters = null;
                _oEditConduits.LstSelectDiameters = new System.Collections.Generic.List<ZenleRix.MEP.Electrical.Model.OFCElectricalEditConduitsSelectItem>();

                OnPropertyChanged("EditConduits");

            }
            else 
            {
                //Se for false volta status   para true, agora sim evita que a lista seja limpa ao clica nos buttions 
                //SelectItemAll ou SelectItem
                _bClearConduitsByDiameter = true;
            }

         }

        /// <summary>
        /// Carrega a lista completa de conduites por DN
        /// </summary>
        public void LoadAllConduitsByDiameter() 
        {
            _oEditConduits.LoadAllListSelectDiameters();
            OnPropertyChanged("EditConduits");
        }

        /// <summary>
        /// Muda as propriedades da Grid dependendo do modo de seleção
        /// </summary>
        private void ChangeSelectionMode() 
        {

            // Only the automatic mode clears IsAllSelection; manual mode re-arms clearing of the
            // previous selection.
            if (!_oEditConduits.IsManualSelection)
            {
                //Isso evita que o botão se mantenha ativado durante a alteração automatica de seleção
                _oEditConduits.IsAllSelection = false;
                // The dotted name is raised as given; bindings listening on "EditConduits" are not
                // notified by it.
                OnPropertyChanged("EditConduits.IsAllSelection");
            }
            else
            {
                //Permite que a lista anterior de diametros selecionados seja limpa
                _bClearConduitsByDiameter =  true;
            }



        }

        /// <summary>
        /// Lista as visibilidades
        /// </summary>
        public void loadVisibs()
        {
            //Define que a coleção de visiblidades devem ser excluidas
            _oEditConduits.Visibs.Clear();

            //Carrega as visibilidades do projeto
            var visibs = ZenleRix.Interface.Visib.OFCVisibCADServices.LoadVisibs();

            //Seleciona a visibilidade que sera considerado o padrão
            var visibDefault = visibs.Where(x => x.Name.Equals(DEFAULT_VISIB_NAME));
            // Null when no visibility is named "Default"; the null is still added as the first
            // entry below.
            _oEditConduits.SelectedVisib = visibDefault
                .FirstOrDefault();

            //Carrega em primeiro lugar a visibilidade padrão
            _oEditConduits.Visibs.Add(_oEditConduits.SelectedVisib);

            //Carrega as Visibilidades do Projeto
            foreach (var oV in visibs) //Mostra menos a visibilidade Default
                if(!oV.Name.Equals(DEFAULT_VISIB_NAME))
                    _oEditConduits.Visibs.Add(oV);

            // Raised once after the whole list is rebuilt, not once per item.
            OnPropertyChanged("EditConduits");

        }


        #endregion

        #region Propriedades

        /// <summary>
        /// Model que define os atributos que devem ser editados ou )não no conduite
        /// </summary>
        public ZenleRix.MEP.Electrical.Model.OFCElectricalEditConduits EditConduits
        {
            get { return _oEditConduits; }
            set
            {
                // Reference comparison, so assigning the same model raises no notification.
                if (_oEditConduits != value)
                {
                    _oEditConduits = value;

                    OnPropertyChanged("EditConduits");

                   
                }
            }
        }


        /// <summary>
        /// Command responsável por executar o processo de seleção de items baseados no diametro
        /// </summary>
        public System.Windows.Input.ICommand SelectItems
        {
            get
            {
                // Created lazily on first binding and reused afterwards.
                if (_cmdSelectItems == null)
                    _cmdSelectItems = new PELRIMEX.Common.Interface.General.Command.RelayCommand(GetItens);

                return _cmdSelectItems;
            }
        }
        #endregion 

        #region Delegate

        /// <summary>
        /// Invoca o méodo que fara a seleção dos items
        /// </summary>
        private void GetItens()
        {
            //Impede que a lista de items selecionados seja limpada
            _bClearConduitsByDiameter = false;

            //define flas de tipos de seleção e dispara um atualização das propriedades da grid
            ChangeSelectionMode();
            
            //Inicia a coleção OBjectIDs
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection oIdsCon =
                new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();

            //Realiza a seleção dos conduites
            ZenleRix.MEP.Electrical.OFCElectricalCADServices.SelectConduits(ref oIdsCon);

            //Verifica se a função esta carregada e se a coleção possui itens          
            if (ZenleRix.MEP.Electrical.OFCElectricalCADServices.DoGetNominalDiameter != null && oIdsCon.Count > 0)
            {
                //Carrega conduites por diametro
                IDictionary<string, ObjectIdCollection> dicConduitsByDiameter = new Dictionary<string, ObjectIdCollection>();

                //Invoca a função responsável por carregar a lista de conduites por DN, dependende do layout das simbologidas
                ZenleRix.MEP.Electrical.OFCElectricalCADServices.DoGetNominalDiameter(oIdsCon, ref dicConduitsByDiameter);

                //Verifica se a lista de conduites por diametro possui itens
                if (dicConduitsByDiameter.Count > 0)
                {
                    //Carrega itens na grid através do model EditConduits
                    _oEditConduits.LoadListSelectDiameters(dicConduitsByDiameter);

                    // Raised only when the nominal-diameter function produced entries; an empty
                    // selection leaves the grid unchanged.
                    OnPropertyChanged("EditConduits");
                }
            }
        }

        /// <summary>
        /// Notificação da model
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notificação da mudança da model
        /// </summary>
        /// <param name="propertyName">Nome da propriedade que foi alterada na model</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Reads the event once, with no local copy; a handler removed on another thread
            // between the check and the call is not guarded against.
            if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        }


        #endregion

    }
}
