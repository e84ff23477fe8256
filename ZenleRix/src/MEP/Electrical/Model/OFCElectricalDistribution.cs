// Define a Conditional Flag
#define _OFCElectricalDistribution_cs

using System;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalDistribution_cs
    /// <summary>
    /// Classe que armazena as informações de alimentação elétrica
    /// </summary>
    public class OFCElectricalDistribution
    {

        #region Fields

        //Tensão de alimentação
        private OFCElectricalDistributionVoltage _nVoltage;

        //Método de alimentação - Monofásico, Bifásico, Trifásico 
        private OFCElectricalDistributionType _nType;

        //Indica se é um Sistema Estrela, em caso de Trifásico
        private bool _bStarSystem;


        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalDistribution()
        {
            _nVoltage = OFCElectricalDistributionVoltage.ev127;
            _nType = OFCElectricalDistributionType.edtMono;
            _bStarSystem = true;
        }
        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalDistribution(OFCElectricalDistributionVoltage nVoltage, bool bStarSystem)
        {
            _nVoltage = nVoltage;
            _bStarSystem = bStarSystem;
        }

        #endregion Constructors

        #region public  methods

        #endregion public methods

        #region Properties
        /// <summary>
        /// Voltage
        /// </summary>
        public OFCElectricalDistributionVoltage Voltage
        {
            get { return _nVoltage; }
            set { _nVoltage = value; }
        }

        /// <summary>
        /// Type
        /// </summary>
        public OFCElectricalDistributionType Type
        {
            get { return _nType; }
            set { _nType = value; }
        }
        /// <summary>
        /// StarSystem
        /// </summary>
        public bool IsStarSystem
        {
            get { return _bStarSystem; }
            set { _bStarSystem = value; }
        }

        /// <summary>
        /// TriangleSystem
        /// </summary>
        public bool IsTriangleSystem
        {
            get { return !_bStarSystem; }
            set { _bStarSystem = !value; }
        }

        #endregion

    }

#endif     // #if _OFCElectricalDistribution_cs

}
