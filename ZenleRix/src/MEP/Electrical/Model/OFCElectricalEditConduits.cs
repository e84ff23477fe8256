// Define a Conditional Flag
#define _OFCElectricalEditConduits_cs

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.Visib.Model;
using System.Collections.ObjectModel;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalEditConduits_cs

    public class OFCElectricalEditConduits
    {

        #region Fields

        private bool _bIsAllSelection;

        private Dictionary<string, ObjectIdCollection> _dicAllConduitsByDiameter;
        private Dictionary<string, ObjectIdCollection> _dicConduitsByDiameter;
        private List<OFCElectricalEditConduitsSelectItem> _lstSelectDiameters;

        private Dictionary<string, string> _dicDiameters;
        private string _sSelectedNewDiameter;
        private bool _bApplyVisibility;

        private bool _bApplyNewDiameter;
        private Dictionary<string, double> _dicMinDiameterConduit;


        private ObservableCollection<OFCVisib> _lstVisibs;
        private OFCVisib _oSelectedVisib;

        private const string CONST_S_CONDUCT_ONLINE = "kElecConductOnLine";
        private const string CONST_S_CONDUCT_LEADER = "kElecConductLeader";
        private const string CONST_S_CONDUCT_ANNOTATION = "kElecConductAnnotation";

        private bool _bApplyNewSymbology;
        private Dictionary<string, string> _dicSymbologies;
        private string _sSelectedNewSymbology;

        bool _bClearWire;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalEditConduits(IDictionary<string, ObjectIdCollection> dicConduitsByDiameter, IDictionary<string, double> dicMinDiameterConduit)
        {


            _dicAllConduitsByDiameter = new Dictionary<string, ObjectIdCollection>(dicConduitsByDiameter);
            _dicConduitsByDiameter = new Dictionary<string, ObjectIdCollection>(dicConduitsByDiameter);
            _dicMinDiameterConduit = new Dictionary<string, double>(dicMinDiameterConduit);
            LoadListSelectDiameters(dicConduitsByDiameter);

            _lstVisibs = new ObservableCollection<OFCVisib>();

            _dicSymbologies = new Dictionary<string, string>();
            _dicSymbologies.Add(CONST_S_CONDUCT_ONLINE, Properties.Resources.dlgSymbologyOnLine);
            _dicSymbologies.Add(CONST_S_CONDUCT_LEADER, Properties.Resources.dlgSymbologyLeader);
            _dicSymbologies.Add(CONST_S_CONDUCT_ANNOTATION, Properties.Resources.dlgSymbologyAnnotation);

        }

        #endregion Constructors

        #region private methods


        #endregion private methods


        #region public  methods

        /// <summary>
        /// Recupera a lista de id's atual de acordo com o diametro
        /// </summary>
        public ObjectIdCollection LoadCurrentIDsByDiameter(string sDiameter)
        {
            ObjectIdCollection lstIDs = new ObjectIdCollection();
            if(_dicConduitsByDiameter != null)
                if(_dicConduitsByDiameter.ContainsKey(sDiameter))
                    lstIDs = _dicConduitsByDiameter[sDiameter];
            return lstIDs;
        }

        /// <summary>
        /// Carrega a lista de selecao
        /// </summary>
        public void LoadListSelectDiameters(IDictionary<string, ObjectIdCollection> dicConduitsByDiameter)
        {
            if (_dicConduitsByDiameter != null)
            {
                _dicConduitsByDiameter.Clear();
                _dicConduitsByDiameter = null;
            }
            _dicConduitsByDiameter = new Dictionary<string, ObjectIdCollection>(dicConduitsByDiameter);
            if (_lstSelectDiameters != null)
            {
                _lstSelectDiameters.Clear();
                _lstSelectDiameters = null;
            }
            _lstSelectDiameters = new List<OFCElectricalEditConduitsSelectItem>();
            foreach (KeyValuePair<string, ObjectIdCollection> itemConduit in dicConduitsByDiameter)
                _lstSelectDiameters.Add(new OFCElectricalEditConduitsSelectItem(itemConduit.Key, itemConduit.Value.Count));
        }

        /// <summary>
        /// Carrega a lista de selecao sem os filtros
        /// </summary>
        public void LoadAllListSelectDiameters()
        {
            if (_dicAllConduitsByDiameter != null)
            {
                if (_dicConduitsByDiameter != null)
                {
                    _dicConduitsByDiameter.Clear();
                    _dicConduitsByDiameter = null;
                }
                _dicConduitsByDiameter = new Dictionary<string, ObjectIdCollection>(_dicAllConduitsByDiameter);
                _lstSelectDiameters.Clear();
                _lstSelectDiameters = null;
                _lstSelectDiameters = new List<OFCElectricalEditConduitsSelectItem>();
                foreach (KeyValuePair<string, ObjectIdCollection> itemConduit in _dicAllConduitsByDiameter)
                    _lstSelectDiameters.Add(new OFCElectricalEditConduitsSelectItem(itemConduit.Key, itemConduit.Value.Count));
            }
        }

        #endregion public methods


        #region Properties

        /// <summary>
        /// IsAllSelection
        /// </summary>
        public bool IsAllSelection
        {
            get { return _bIsAllSelection; }
            set { _bIsAllSelection = value; }
        }

        /// <summary>
        /// IsManualSelection
        /// </summary>
        public bool IsManualSelection
        {
            get { return !_bIsAllSelection; }
            set { _bIsAllSelection = !value; }
        }


        /// <summary>
        /// Diameters
        /// </summary>
        public Dictionary<string, string> ConduitDiameters
        {
            get { return _dicDiameters; }
            set { _dicDiameters = value; }
        }

        /// <summary>
        /// SelectedNewDiameter
        /// </summary>
        public string SelectedNewDiameter
        {
            get { return _sSelectedNewDiameter; }
            set { _sSelectedNewDiameter = value; }
        }

        /// <summary>
        /// LstSelectDiameters
        /// </summary>
        public List<OFCElectricalEditConduitsSelectItem> LstSelectDiameters
        {
            get { return _lstSelectDiameters; }
            set { _lstSelectDiameters = value; }
        }

        /// <summary>
        /// AllConduitsByDiameter
        /// </summary>
        public Dictionary<string, ObjectIdCollection> AllConduitsByDiameter
        {
            get { return _dicAllConduitsByDiameter; }
        }

        /// <summary>
        /// ApplyVisibility
        /// </summary>
        public bool ApplyVisibility
        {
            get { return _bApplyVisibility; }
            set { _bApplyVisibility = value; }
        }

        /// <summary>
        /// ApplyNewDiameter
        /// </summary>
        public bool ApplyNewDiameter
        {
            get { return _bApplyNewDiameter; }
            set { _bApplyNewDiameter = value; }
        }

        /// <summary>
        /// Minimum Diameter by conductors
        /// </summary>
        public Dictionary<string, double> MinDiameterConduit
        {
            get { return _dicMinDiameterConduit; }
        }

        /// <summary>
        /// Visibs
        /// </summary>
        public ObservableCollection<OFCVisib> Visibs
        {
            get { return _lstVisibs; }
            set { _lstVisibs = value; }
        }

        /// <summary>
        /// SelectedVisib
        /// </summary>
        public OFCVisib SelectedVisib
        {
            get { return _oSelectedVisib; }
            set { _oSelectedVisib = value; }
        }

        /// <summary>
        /// ClearWire
        /// </summary>
        public bool ClearWire
        {
            get { return _bClearWire; }
            set { _bClearWire = value; }
        }

        /// <summary>
        /// ApplyNewSymbology
        /// </summary>
        public bool ApplyNewSymbology
        {
            get { return _bApplyNewSymbology; }
            set { _bApplyNewSymbology = value; }
        }

        /// <summary>
        /// Symbologies
        /// </summary>
        public Dictionary<string, string> Symbologies
        {
            get { return _dicSymbologies; }
            set { _dicSymbologies = value; }
        }


        /// <summary>
        /// SelectedNewSymbology
        /// </summary>
        public string SelectedNewSymbology
        {
            get { return _sSelectedNewSymbology; }
            set { _sSelectedNewSymbology = value; }
        }

        #endregion
    }

#endif     // #if _OFCElectricalEditConduits_cs

}
