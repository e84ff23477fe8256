// Define a Conditional Flag
#define _OFCElectricalPanelBus_cs

using System;
using System.ComponentModel;


namespace ZenleRix.MEP.Electrical.Model
{
#if _OFCElectricalPanelBus_cs

    public class OFCElectricalPanelBus : INotifyPropertyChanged
    {
        #region Fields

        private int _iIndex;
        private OFCElectricalPanelSwitch _oMainProtection;
        private OFCElectricalPanelSwitch _oSecondaryProtection;
        private OFCElectricalDistributionVoltage _nVoltage;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalPanelBus()
        {
            _iIndex = -1;
            _nVoltage = OFCElectricalDistributionVoltage.ev127;
            _oMainProtection = new OFCElectricalPanelSwitch(true);
            _oSecondaryProtection = new OFCElectricalPanelSwitch(false);

        }

        /// <summary>
        /// Construtor principal
        /// </summary>
        public OFCElectricalPanelBus(int iIndex, OFCElectricalDistributionVoltage nVoltage)
        {
            _iIndex = iIndex;
            _nVoltage = nVoltage;
            _oMainProtection = new OFCElectricalPanelSwitch(true);
            _oSecondaryProtection = new OFCElectricalPanelSwitch(false);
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
            set 
            { 
                _nVoltage = value;
                OnPropertyChanged("Voltage");
            }
        }

        /// <summary>
        /// DistributionType
        /// </summary>
        public OFCElectricalDistributionType DistributionType
        {
            get
            {
                switch (_nVoltage)
                {
                    case OFCElectricalDistributionVoltage.ev127:
                        return OFCElectricalDistributionType.edtMono;
                    case OFCElectricalDistributionVoltage.ev220:
                        return OFCElectricalDistributionType.edtBi;
                    default:
                        return OFCElectricalDistributionType.edtMono;
                }
            }
        }


        /// <summary>
        /// Poles
        /// </summary>
        public int Poles
        {
            get
            {
                int iResult = 0;
                switch (_nVoltage)
                {
                    case OFCElectricalDistributionVoltage.ev127:
                        iResult = 1;
                        break;
                    case OFCElectricalDistributionVoltage.ev220:
                        iResult = 2;
                        break;
                }
                return iResult;
            }
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index
        {
            get { return _iIndex; }
            set { _iIndex = value; }
        }

        /// <summary>
        /// MainProtection
        /// </summary>
        public OFCElectricalPanelSwitch MainProtection
        {
            get { return _oMainProtection; }
            set { _oMainProtection = value; }
        }

        /// <summary>
        /// SecondaryProtection
        /// </summary>
        public OFCElectricalPanelSwitch SecondaryProtection
        {
            get { return _oSecondaryProtection; }
            set { _oSecondaryProtection = value; }
        }


        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Events

        /// <summary>
        /// OnPropetyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

#endif     // #if _OFCElectricalPanelBus_cs

}
