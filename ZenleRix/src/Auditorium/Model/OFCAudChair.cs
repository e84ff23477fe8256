/*
 * Models one auditorium seat as three cascading selections, library then model then accessory,
 * each kept as a list plus an index into it, and derives from them the seat's width, description,
 * size text and the ordered blocks to insert. Setting a library reloads its models and selects the
 * first one, which in turn loads that model's accessories, trying to keep an accessory of the same
 * name. Width and block list depend on whether the model is simple (accessory blocks alone form
 * the seat) or composite (chair block plus accessory blocks), on IsIndividual and on ConfigType.
 * Bound properties raise PropertyChanged, while per-block lighting/identification settings and
 * numbering texts are only stored.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.ObjectModel;
using ZenleRix.Auditorium.Controler;

namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Classe de poltronas
    /// Armazena os parâmetros de informações para apoiar os cálculos de poltronas
    /// </summary>
    public class OFCAudChair : INotifyPropertyChanged
    {
        /// <summary>
        /// Lista das bibliotecas
        /// </summary>
        private ObservableCollection<OFCAudLibrary> _lstSourceLibrary;

        /// <summary>
        /// Index da biblioteca selecionada
        /// </summary>
        private int _iIndexLibrary;

        /// <summary>
        /// Lista dos modelos de cadeira selecionados
        /// </summary>
        private ObservableCollection<OFCAudModel> _lstSourceModel;

        /// <summary>
        /// Index do modelo de cadeira selecionado
        /// </summary>
        private int _iIndexModel;

        /// <summary>
        /// Lista de acessórios de poltronas ou balcões de duplo bloco
        /// </summary>
        private ObservableCollection<OFCAudAccessory> _lstSourceAccessory;

        /// <summary>
        /// Index do acessório selecionado
        /// </summary>
        private int _iIndexAccessory;

        /// <summary>
        /// Propriedade Is Individual (apenas usado na poltrona single)
        /// <para>Determina se esta poltrona terá braço (caso singlebloco)</para>
        /// <para>Ou determina cada inserção na poltrona (caso bloco triplo)</para>
        /// </summary>
        private bool _bIsIndividual;

        /// <summary>
        /// Determina se esta poltrona está selecionada, para fácil de visualização
        /// </summary>
        private bool _bIsSelected;

        /// <summary>
        /// Indica se esta poltrona é de início, meio ou final. 
        /// Ou seja, entrará os itens do acessório na inicio e final.
        /// </summary>
        private ConfigPosition _eConfigType;

        /// <summary>
        /// Referente as configurações de Is Individual do Left Acessory
        /// </summary>
        private ConfigBlock _enConfIluIdLeft;

        /// <summary>
        /// Referente as configurações de Is Individual do Center Acessory
        /// </summary>
        private ConfigBlock _enConfIluIdCenter;

        /// <summary>
        /// Referente as configurações de Is Individual do Right Acessory
        /// </summary>
        private ConfigBlock _enConfIluIdRight;

        /// <summary>
        /// Referente as configurações de Is Individual da poltrona
        /// </summary>
        private ConfigBlock _enConfIluIdChair;

        /// <summary>
        /// Texto numerador do bloco Left
        /// </summary>
        private string _sNumbIdLeft;

        /// <summary>
        /// Texto numerador do bloco Center
        /// </summary>
        private string _sNumbIdCenter;

        /// <summary>
        /// Texto numerador do bloco Right
        /// </summary>
        private string _sNumbIdRight;

        /// <summary>
        /// Texto numerador do bloco chair
        /// </summary>
        private string _sNumbIdChair;

        /// <summary>
        /// Mantenho seu id colection, caso haja futuramente um rebuild
        /// </summary>
        private ObjectIdCollection _objIdColl;

        /// <summary>
        /// Construtor default
        /// </summary>
        public OFCAudChair()
        {
            // The lists are created empty before SourceLibrary is assigned because the
            // SourceAccessory setter reads the current list's Count; an empty list makes the first
            // accessory list be taken as is, with no previous name to read.
            _lstSourceLibrary = new ObservableCollection<OFCAudLibrary>();
            _lstSourceModel = new ObservableCollection<OFCAudModel>();
            _lstSourceAccessory = new ObservableCollection<OFCAudAccessory>();
            _objIdColl = new ObjectIdCollection();

            _enConfIluIdLeft = ConfigBlock.None;
            _enConfIluIdCenter = ConfigBlock.None;
            _enConfIluIdRight = ConfigBlock.None;
            _enConfIluIdChair = ConfigBlock.None;

            _sNumbIdLeft = "";
            _sNumbIdCenter = "";
            _sNumbIdRight = "";
            _sNumbIdChair = "";

            // Assigning SourceLibrary already cascades: its setter sets IndexLibrary to 0, which
            // loads that library's models, whose setter sets IndexModel to 0 and loads the first
            // model's accessories. The shared library list must therefore hold at least one
            // library whose first model exists, or the indexers throw.
            SourceLibrary = BRAVAFENAudService.ListAuditoriumLibrary;
            IndexLibrary = 0;
            IndexModel = 0;
            IndexAccessory = 0;
        }

        /// <summary>
        /// Construtor com parametros
        /// </summary>
        public OFCAudChair(OFCAudModel objModel)
        {
            // Same empty start as the default constructor, for the same reason: the first
            // accessory load must find an empty list.
            _lstSourceLibrary = new ObservableCollection<OFCAudLibrary>();
            _lstSourceModel = new ObservableCollection<OFCAudModel>();
            _lstSourceAccessory = new ObservableCollection<OFCAudAccessory>();
            _objIdColl = new ObjectIdCollection();

            _enConfIluIdLeft = ConfigBlock.None;
            _enConfIluIdCenter = ConfigBlock.None;
            _enConfIluIdRight = ConfigBlock.None;
            _enConfIluIdChair = ConfigBlock.None;

            _sNumbIdLeft = "";
            _sNumbIdCenter = "";
            _sNumbIdRight = "";
            _sNumbIdChair = "";

            // First selects library 0 and its first model; SelectedLibrary then switches to the
            // model's parent (found with IndexOf, so it should be in the shared list) and
            // SelectedModel finds objModel in that library's models. The accessory list is then no
            // longer empty, so the switch keeps a same-named accessory where one exists.
            SourceLibrary = BRAVAFENAudService.ListAuditoriumLibrary;
            SelectedLibrary = objModel.LibraryParent;
            SelectedModel = objModel;
            // Resets the accessory to the first one whatever the name matching chose above.
            IndexAccessory = 0;
        }

        /// <summary>
        /// Clonando o o objeto atual para outra cadeira
        /// </summary>
        public OFCAudChair Clone()
        {
            // Built through the model constructor so the copy gets its own selection state over
            // the same library and model objects. Flags, block settings and numbering texts are
            // then copied one by one. A fresh ObjIdColl keeps the copy from sharing the original's
            // drawn entity ids.
            OFCAudChair objNewChair = new OFCAudChair(SelectedModel);
            {
                objNewChair.IsSelected = _bIsSelected;
                objNewChair.IsIndividual = _bIsIndividual;
                objNewChair.ConfigType = _eConfigType;
                objNewChair.ConfIluIdLeft = _enConfIluIdLeft;
                objNewChair.ConfIluIdCenter = _enConfIluIdCenter;
                objNewChair.ConfIluIdRight = _enConfIluIdRight;
                objNewChair.ConfIluIdChair = _enConfIluIdChair;
                objNewChair.NumbIdLeft = _sNumbIdLeft;
                objNewChair.NumbIdCenter = _sNumbIdCenter;
                objNewChair.NumbIdRight = _sNumbIdRight;
                objNewChair.NumbIdChair = _sNumbIdChair;
                objNewChair.ObjIdColl = new ObjectIdCollection();
                // Set last, overriding the reset to index 0 done by the constructor. It is found
                // with IndexOf in the copy's list, which is the model's ListAcessories; a null
                // accessory gives -1, so the copy has none selected either.
                objNewChair.SelectedAccessory = SelectedAccessory;
            }
            return objNewChair;
        }

        /// <summary>
        /// Validando e retornando configuração do bloco
        /// </summary>
        public ConfigBlock GetBlockConfig(TypeBlock enTypeBlock)
        {
            // In a simple model the central accessory block is the seat itself, so Chair reports
            // the center setting; a composite model has its own chair setting. Any other TypeBlock
            // value yields None, and SelectedModel must not be null.
            if (SelectedModel.IsSimpleModel == true)
            {
                switch (enTypeBlock)
                {
                    case TypeBlock.AccessoryLeft: return _enConfIluIdLeft;
                    case TypeBlock.AccessoryRight: return _enConfIluIdRight;
                    case TypeBlock.AccessoryCentral: return _enConfIluIdCenter;
                    case TypeBlock.Chair: return _enConfIluIdCenter;
                }
            }
            else
            {
                switch (enTypeBlock)
                {
                    case TypeBlock.AccessoryLeft: return _enConfIluIdLeft;
                    case TypeBlock.AccessoryRight: return _enConfIluIdRight;
                    case TypeBlock.AccessoryCentral: return _enConfIluIdCenter;
                    case TypeBlock.Chair: return _enConfIluIdChair;
                }
            }

            return ConfigBlock.None;
        }

        /// <summary>
        /// Get Width Chair by Configuration Chair
        /// </summary>
        public double GetWidthConfig(ConfigPosition eConfigType)
        {
            // Same rules as ConfigWidth, but for a position passed in rather than the stored
            // ConfigType. Example for a composite, non-individual seat with left 60, central 50,
            // right 60 and chair 500: Left gives 560, Central 550, Right 610 and Single 620. A
            // simple model at Single matches no case and returns 0.
            if (SelectedAccessory == null)
                return SelectedModel.ModelWidth;

            double dWidth = 0;
            if (SelectedModel.IsSimpleModel == true)
            {
                switch (eConfigType)
                {
                    case ConfigPosition.Left:
                        dWidth = SelectedAccessory.BlockLeft.Width;
                        break;
                    case ConfigPosition.Central:
                        dWidth = SelectedAccessory.BlockCentral.Width;
                        break;
                    case ConfigPosition.Right:
                        dWidth = SelectedAccessory.BlockRight.Width;
                        break;
                }
            }
            else
            {
                if (IsIndividual == true)
                {
                    // IsIndividual overrides the position: every seat carries both side blocks, as
                    // in the Single case.
                    dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                }
                else
                {
                    switch (eConfigType)
                    {
                        case ConfigPosition.Left:
                            dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth;
                            break;
                        case ConfigPosition.Central:
                            dWidth = SelectedAccessory.BlockCentral.Width + ChairWidth;
                            break;
                        case ConfigPosition.Right:
                            dWidth = SelectedAccessory.BlockCentral.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                            break;
                        case ConfigPosition.Single:
                            dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                            break;
                    }
                }
            }

            return dWidth;
        }

        #region Propriedade-Bind

        /// <summary>
        /// The product number comes from the central accessory block for simple models (so an
        /// accessory must be selected) and from the chair block otherwise. The cache key is the
        /// model's ProductID, not the PN. The same shared dictionary is used by OFCAudInsertion
        /// with keys of the form "PN=… Lib=…".
        /// </summary>
        public string Description
        {
            get
            {
                if (SelectedModel == null)
                    return string.Empty;

                string sPN = string.Empty;
                if (SelectedModel.IsSimpleModel == true)
                {
                    sPN = SelectedAccessory.BlockCentral.PN;
                }
                else
                {
                    sPN = SelectedModel.ChairBlock.PN;
                }

                string sBagKeyProduct = SelectedModel.ProductID;

                if (BRAVAFENAudService.BagLoadedModelProduct.ContainsKey(sBagKeyProduct) == true)
                {
                    return BRAVAFENAudService.BagLoadedModelProduct[sBagKeyProduct].Description;
                }
                else
                {
                    // On a miss the product is searched by library GUID and PN and stored under
                    // ProductID, so later reads for any chair of that model skip the search.
                    PELRIMEX.Common.Interface.Models.ModelProduct objProd = PELRIMEX.Common.Interface.Services.ServiceCache.SearchProduct(SelectedLibrary.GUID, sPN);
                    BRAVAFENAudService.BagLoadedModelProduct.Add(sBagKeyProduct, objProd);
                    return objProd.Description;
                }
            }
        }

        /// <summary>
        /// Gives text such as "Width/Depth: 520x450", with the width taken the same way as
        /// ChairWidth.
        /// </summary>
        public string Size
        {
            get
            {
                if (SelectedModel == null)
                    return string.Empty;

                if (SelectedModel.IsSimpleModel == true)
                {
                    return "Width/Depth: " + SelectedAccessory.BlockCentral.Width + "x" + SelectedModel.Depth;
                }

                return "Width/Depth: " + ChairWidth + "x" + SelectedModel.Depth;
            }
        }

        /// <summary>
        /// Simple models have no separate chair block; the central accessory block is the seat, so
        /// an accessory must then be selected.
        /// </summary>
        public double ChairWidth
        {
            get
            {
                if (SelectedModel == null)
                    return 0;

                if (SelectedModel.IsSimpleModel == true)
                {
                    return SelectedAccessory.BlockCentral.Width;
                }

                return SelectedModel.ChairBlock.Width;
            }
        }

        /// <summary>
        /// Summed per chair by OFCAudPath.GetTotalWidth and GetTotalStartEndWidth. Without an
        /// accessory the model's own ModelWidth is used; otherwise the result is the sum of the
        /// widths of the blocks BlockList returns for the same configuration (ChairWidth being the
        /// chair block's width for composite models).
        /// </summary>
        public double ConfigWidth
        {
            get
            {
                if (SelectedModel == null)
                    return 0;

                if (SelectedAccessory == null)
                    return SelectedModel.ModelWidth;

                double dWidth = 0;

                if (SelectedModel.IsSimpleModel == true)
                {
                    switch (_eConfigType)
                    {
                        case ConfigPosition.Left:
                            dWidth = SelectedAccessory.BlockLeft.Width;
                            break;
                        case ConfigPosition.Central:
                            dWidth = SelectedAccessory.BlockCentral.Width;
                            break;
                        case ConfigPosition.Right:
                            dWidth = SelectedAccessory.BlockRight.Width;
                            break;
                    }
                }
                else
                {
                    if (IsIndividual == true)
                    {
                        dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                    }
                    else
                    {
                        switch (_eConfigType)
                        {
                            case ConfigPosition.Left:
                                dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth;
                                break;
                            case ConfigPosition.Central:
                                dWidth = SelectedAccessory.BlockCentral.Width + ChairWidth;
                                break;
                            case ConfigPosition.Right:
                                dWidth = +SelectedAccessory.BlockCentral.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                                break;
                            case ConfigPosition.Single:
                                dWidth = SelectedAccessory.BlockLeft.Width + ChairWidth + SelectedAccessory.BlockRight.Width;
                                break;
                        }
                    }
                }

                return dWidth;
            }
        }

        /// <summary>
        /// Retornará a lista de blocos resultantes na configuração atual
        /// </summary>
        public List<OFCAudBlock> BlockList
        {
            // Blocks are listed in insertion order along the row. For a composite, non-individual
            // row of three seats at Left, Central and Right the lists are [left, chair], [central,
            // chair], [central, chair, right], giving left, chair, central, chair, central, chair,
            // right. A simple model at Single returns an empty list.
            get
            {
                List<OFCAudBlock> lstBlocks = new List<OFCAudBlock>();

                if (SelectedModel == null)
                    return lstBlocks;

                // Without an accessory only the chair block is placed, matching ConfigWidth, which
                // then uses ModelWidth.
                if (SelectedAccessory == null)
                {
                    lstBlocks.Add(SelectedModel.ChairBlock);
                    return lstBlocks;
                }

                if (SelectedModel.IsSimpleModel == true)
                {
                    switch (_eConfigType)
                    {
                        case ConfigPosition.Left:
                            lstBlocks.Add(SelectedAccessory.BlockLeft);
                            break;
                        case ConfigPosition.Central:
                            lstBlocks.Add(SelectedAccessory.BlockCentral);
                            break;
                        case ConfigPosition.Right:
                            lstBlocks.Add(SelectedAccessory.BlockRight);
                            break;
                    }

                    return lstBlocks;
                }

                if (IsIndividual == true)
                {
                    lstBlocks.Add(SelectedAccessory.BlockLeft);
                    lstBlocks.Add(SelectedModel.ChairBlock);
                    lstBlocks.Add(SelectedAccessory.BlockRight);
                }
                else
                {
                    switch (_eConfigType)
                    {
                        case ConfigPosition.Left:
                            lstBlocks.Add(SelectedAccessory.BlockLeft);
                            lstBlocks.Add(SelectedModel.ChairBlock);
                            break;
                        case ConfigPosition.Central:
                            lstBlocks.Add(SelectedAccessory.BlockCentral);
                            lstBlocks.Add(SelectedModel.ChairBlock);
                            break;
                        case ConfigPosition.Right:
                            lstBlocks.Add(SelectedAccessory.BlockCentral);
                            lstBlocks.Add(SelectedModel.ChairBlock);
                            lstBlocks.Add(SelectedAccessory.BlockRight);
                            break;
                        case ConfigPosition.Single:
                            lstBlocks.Add(SelectedAccessory.BlockLeft);
                            lstBlocks.Add(SelectedModel.ChairBlock);
                            lstBlocks.Add(SelectedAccessory.BlockRight);
                            break;
                    }
                }

                return lstBlocks;
            }
        }

        /// <summary>
        /// Indicação para qual posição se encontra a poltrona no percurso
        /// </summary>
        public ConfigPosition ConfigType
        {
            // Setting the position raises no change notification.
            get { return _eConfigType; }
            set { _eConfigType = value; }
        }

        /// <summary>
        /// Property Iluminate or Identification in Left Acessory
        /// </summary>
        public ConfigBlock ConfIluIdLeft
        {
            get { return _enConfIluIdLeft; }
            set { _enConfIluIdLeft = value; }
        }

        /// <summary>
        /// Property Iluminate or Identification in Center Acessory
        /// </summary>
        public ConfigBlock ConfIluIdCenter
        {
            get { return _enConfIluIdCenter; }
            set { _enConfIluIdCenter = value; }
        }

        /// <summary>
        /// Property Iluminate or Identification in Right Acessory
        /// </summary>
        public ConfigBlock ConfIluIdRight
        {
            get { return _enConfIluIdRight; }
            set { _enConfIluIdRight = value; }
        }

        /// <summary>
        /// Property Iluminate or Identification in Chair
        /// </summary>
        public ConfigBlock ConfIluIdChair
        {
            get { return _enConfIluIdChair; }
            set { _enConfIluIdChair = value; }
        }

        /// <summary>
        /// Property ObjectIdCollection
        /// </summary>
        public ObjectIdCollection ObjIdColl
        {
            get { return _objIdColl; }
            set { _objIdColl = value; }
        }

        /// <summary>
        /// Property Numeration for Left
        /// </summary>
        public string NumbIdLeft
        {
            get { return _sNumbIdLeft; }
            set { _sNumbIdLeft = value; }
        }

        /// <summary>
        /// Property Numeration for Center
        /// </summary>
        public string NumbIdCenter
        {
            get { return _sNumbIdCenter; }
            set { _sNumbIdCenter = value; }
        }

        /// <summary>
        /// Property Numeration for Right
        /// </summary>
        public string NumbIdRight
        {
            get { return _sNumbIdRight; }
            set { _sNumbIdRight = value; }
        }

        /// <summary>
        /// Property Numeration for Chair
        /// </summary>
        public string NumbIdChair
        {
            get { return _sNumbIdChair; }
            set { _sNumbIdChair = value; }
        }

        /// <summary>
        /// Property Is Individual
        /// </summary>
        public bool IsIndividual
        {
            get { return _bIsIndividual; }
            set { _bIsIndividual = value; FirePropertyChanged("IsIndividual"); }
        }

        /// <summary>
        /// Determina se esta poltrona está selecionada
        /// </summary>
        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; FirePropertyChanged("IsSelected"); }
        }

        public ObservableCollection<OFCAudLibrary> SourceLibrary
        {
            get { return _lstSourceLibrary; }
            set
            {
                // Selecting index 0 right away keeps the library index valid for the new list and
                // reloads the dependent models and accessories.
                _lstSourceLibrary = value;
                FirePropertyChanged("SourceLibrary");
                IndexLibrary = 0;
            }
        }

        public int IndexLibrary
        {
            get { return _iIndexLibrary; }
            set
            {
                // No range check is made: SelectedLibrary indexes the list directly, so the value
                // must be a valid index. ConfigWidth is raised because a new library brings a new
                // model.
                _iIndexLibrary = value;
                FirePropertyChanged("IndexLibrary");
                FirePropertyChanged("ConfigWidth");

                SourceModel = SelectedLibrary.ListModels;
            }
        }

        public OFCAudLibrary SelectedLibrary
        {
            get { return _lstSourceLibrary[_iIndexLibrary]; }
            set
            {
                // Found by IndexOf; a library not in the list leaves the index at -1, yet its
                // models are still loaded.
                _iIndexLibrary = _lstSourceLibrary.IndexOf(value);
                FirePropertyChanged("IndexLibrary");
                FirePropertyChanged("ConfigWidth");
                SourceModel = value.ListModels;
            }
        }

        public ObservableCollection<OFCAudModel> SourceModel
        {
            get { return _lstSourceModel; }
            set
            {
                _lstSourceModel = value;
                FirePropertyChanged("SourceModel");
                // Resetting to the first model also reloads the accessories through IndexModel.
                IndexModel = 0;
            }
        }

        public int IndexModel
        {
            get { return _iIndexModel; }
            set
            {
                _iIndexModel = value;

                // An index of -1 leaves the accessory list untouched and makes SelectedModel null;
                // Description, Size, ChairWidth, ConfigWidth and BlockList then return their empty
                // values.
                if (_iIndexModel > -1)
                {
                    SourceAccessory = SelectedModel.ListAcessories;
                }

                FirePropertyChanged("IndexModel");
                FirePropertyChanged("ConfigWidth");
                FirePropertyChanged("Description");
            }
        }

        public OFCAudModel SelectedModel
        {
            get
            {
                if (_iIndexModel > -1)
                {
                    return _lstSourceModel[_iIndexModel];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A model not in the list gives -1, but its accessories are still loaded, so value
                // must not be null.
                _iIndexModel = _lstSourceModel.IndexOf(value);

                SourceAccessory = value.ListAcessories;

                FirePropertyChanged("IndexModel");
                FirePropertyChanged("ConfigWidth");
                FirePropertyChanged("Description");
            }
        }

        public ObservableCollection<OFCAudAccessory> SourceAccessory
        {
            get { return _lstSourceAccessory; }
            set 
            {
                // On the first load, or after a model without accessories, there is no previous
                // accessory to keep, so the list is taken as is with its first accessory selected
                // and no change is raised.
                if (_lstSourceAccessory.Count == 0)
                {
                    _lstSourceAccessory = value;
                    _iIndexAccessory = 0;
                    return;
                }

                //Save old accessory and if Probably existing in the next accessory, keep selected
                string sOldAccess = SelectedAccessory.Name;
                // The old name is read before the list is replaced; it needs a selected accessory,
                // since SelectedAccessory is null at index -1.
                _lstSourceAccessory = value;

                // Matching is by Name. If the old accessory's name is at index 2 of the new list,
                // index 2 is chosen. Otherwise the first is chosen, and for an empty list
                // FirstOrDefault gives null, IndexOf(null) gives -1 and no accessory is selected,
                // so the next load again takes the empty-list path.
                var vObj = _lstSourceAccessory.Where(objTag => objTag.Name.Equals(sOldAccess));

                if (vObj.Count() > 0)
                {
                    SelectedAccessory = vObj.First();
                }
                else
                    SelectedAccessory = _lstSourceAccessory.FirstOrDefault();

                // Raised only on this path; the first-load path returns without notifying.
                FirePropertyChanged("SourceAccessory");
            }
        }

        public int IndexAccessory
        {
            get { return _iIndexAccessory; }
            set
            {
                // A -1 is ignored and the previous index kept, yet the change is still raised so
                // bindings re-read the kept index.
                if (value != -1)
                {
                    _iIndexAccessory = value;
                }

                FirePropertyChanged("IndexAccessory");
            }
        }

        public OFCAudAccessory SelectedAccessory
        {
            get
            {
                // Returns null at index -1 or with an empty list; callers such as Description and
                // ChairWidth only check for null when deciding on ModelWidth.
                if (_iIndexAccessory > -1 && _lstSourceAccessory.Count > 0)
                {
                    return _lstSourceAccessory[_iIndexAccessory];
                }
                return null;
            }
            set
            {
                // A value not in the list, null included, gives -1, so the getter then returns
                // null.
                _iIndexAccessory = _lstSourceAccessory.IndexOf(value);

                FirePropertyChanged("IndexAccessory");
            }
        }

        #endregion Propriedade-Bind

        #region Componentes do FirePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing while no handler is attached, as on a freshly built or cloned chair.
        /// </summary>
        protected void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion Componentes do FirePropertyChanged

    }
}
