// Define a Conditional Flag
#define _OFCElectricalComponent_cs

using Autodesk.AutoCAD.DatabaseServices;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalComponent_cs

    /// <summary>
    /// Classe responsavel em armazenar dados de um componente eletrico
    /// </summary>   
    public class OFCElectricalComponent
    {

        #region Fields

        private string _sName;
        private string _sCircuitName;

        private double _dApparentPower;

        private ObjectId _oId;
        private ObjectId _oIdCircuit;

        #endregion Fields



        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalComponent(string sName, ObjectId oId, string sCircuitName, double dApparentPower, ObjectId oIdCircuit)
        {
            InitializeAttributes(sName, oId, sCircuitName, dApparentPower, oIdCircuit);
        }


        #endregion Constructors




        #region private methods

        /// <summary>
        /// Rotina que incializa o Model
        /// </summary>
        private void InitializeAttributes(string sName, ObjectId oId, string sCircuitName, double dApparentPower, ObjectId oIdCircuit)
        {
            _sName = sName;
            _oId = oId;
            _sCircuitName = sCircuitName;
            _dApparentPower = dApparentPower;
            _oIdCircuit = oIdCircuit;
        }

        #endregion private methods

        #region public  methods

        #endregion public methods

        #region Properties

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        /// <summary>
        /// CircuitName
        /// </summary>
        public string CircuitName
        {
            get { return _sCircuitName; }
        }

        /// <summary>
        /// ApparentPower
        /// </summary>
        public double ApparentPower
        {
            get { return _dApparentPower; }
        }

        /// <summary>
        /// Id
        /// </summary>
        public ObjectId Id
        {
            get { return _oId; }
        }

        /// <summary>
        /// CircuitId
        /// </summary>
        public ObjectId CircuitId
        {
            get { return _oIdCircuit; }
        }
        #endregion
    }

#endif     // #if _OFCElectricalComponent_cs

}
