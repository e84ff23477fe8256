using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{

    /// <summary>
    /// Base para o calculo de Sistema Unico
    /// </summary>
    public class SewageDisposalCalc : INotifyPropertyChanged
    {
        #region enum

        /// <summary>
        /// Eficiencia minima do tanque de camara unica
        /// </summary>
        public static Double TankTypeSingleEfficiencyMin = 0.3d;

        /// <summary>
        /// Eficiencia maxima do tanque de camara unica
        /// </summary>
        public static Double TankTypeSingleEfficiencyMax = 0.5d;

        /// <summary>
        /// Eficiencia minima do tanque de camaras em serie
        /// </summary>
        public static Double TankTypeSeriesEfficiencyMin = 0.35d;

        /// <summary>
        /// Eficiencia maxima do tanque de camaras em serie
        /// </summary>
        public static Double TankTypeSeriesEfficiencyMax = 0.65d;

        /// <summary>
        /// Eficiencia minima do tratamento complementar
        /// </summary>
        public static Double ComplementEfficiencyMin = 0.6d;

        /// <summary>
        /// Eficiencia maxima do tratamento complementar
        /// </summary>
        public static Double ComplementEfficiencyMax = 0.95d;

        /// <summary>
        /// Temperatura media minima do tratamento complementar
        /// </summary>
        public static Double ComplementAverageTemperaturMin = 15;

        /// <summary>
        /// Temperatura media maxima do tratamento complementar
        /// </summary>
        public static Double ComplementAverageTemperaturMax = 25;

        /// <summary>
        /// Temperatura media minima do tanque
        /// </summary>
        public static Double TankTypeAverageTemperaturMin = 10;

        /// <summary>
        /// Temperatura media maxima do tanque
        /// </summary>
        public static Double TankTypeAverageTemperaturMax = 20;

        #endregion

        #region Variables

        // 1.2 metros para abaixo do revestimento
        private Double _dFilterBedTotalHeight = 1.2d;

        // Declaracao do evento de mudança de propriedade
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Quantidade de pessoas
        /// </summary>
        private Int32 _iNumberOfPersons;

        /// <summary>
        /// Area de contribuição dos despejos
        /// </summary>
        private EvictionsContribution _oEvictionsContribution;

        /// <summary>
        /// Corpo do tanque septico modificado para poder calcular os dados geometricos
        /// </summary>
        private GeometrySewage _oGeometrySewage;

        /// <summary>
        /// Temperatura
        /// </summary>
        private Double _dAverageTemperature;

        /// <summary>
        /// Tipo de tanque
        /// </summary>
        private SepticTankType _eSepticTankType;

        /// <summary>
        /// Eficiencia do tipo de tanque
        /// </summary>
        private Double _dTankTypeEfficiency;

        /// <summary>
        /// Tipo de tratamento complementar
        /// </summary>
        private ComplementOfTreatment _eComplementOfTreatment;

        /// <summary>
        /// Eficiencia do tratamento completar
        /// </summary>
        private Double _dComplementEfficiency;

        /// <summary>
        /// Tipo da disposicao final
        /// </summary>
        private SewageDisposalType _eSewageDisposalType;

        /// <summary>
        /// Frequencia da manutenção
        /// </summary>
        private Int32 _iCleaningInterval;

        /// <summary>
        /// Fundo falso
        /// </summary>
        private EnFalseBottom _eFalseBottom;

        /// <summary>
        /// Altura h1 de acordo com 5.5.3.4 da NBR 7229/93
        /// </summary>
        private Double _dGutterHeight;

        /// <summary>
        /// Altura h2 de acordo com 5.5.3.4 da NBR 7229/93
        /// </summary>
        private Double _dSpareHeight;

        /// <summary>
        /// Tipo da canaleta coletora
        /// </summary>
        private EnGrooveType _eGrooveType;

        /// <summary>
        /// Material filtrante
        /// </summary>
        private EnFilterMaterialEspecification _eFilterMaterialEspecification;

        /// <summary>
        /// Tipo de solo
        /// </summary>
        private EnSoilType _eSoilType;

        /// <summary>
        /// Lista de testes de permeabilidade do solo
        /// </summary>
        private List<Double> _lstTests;

        /// <summary>
        /// Comprimento do fundo da vala
        /// </summary>
        private Double _dTrenchBottomLength;

        /// <summary>
        /// Angulo de inclinação da vala
        /// </summary>
        private Double _dTrenchLateralAngle;

        /// <summary>
        /// Diametro do poço seco
        /// </summary>
        private Double _dSinkDiameter;

        /// <summary>
        /// Quantidade de poços secos
        /// </summary>
        private Double _dSinkQuantity;
        #endregion

        #region constructor
        /// <summary>
        /// Construtor
        /// </summary>
        public SewageDisposalCalc()
        {
            NumberOfPersons = 0;

            // EvictionsContribution is read by L, the volumes and the infiltration area, so it is
            // given a default here rather than left null.
            EvictionsContribution = new ConsumptionEvictionsContribution();
        }
        #endregion

        #region Properties

        #region General

        /// <summary>
        /// Campo que corresponde a area de contribuicao de despejos , ConsumptionEvictions no caso
        /// de um imovel residencial
        /// </summary>
        public EvictionsContribution EvictionsContribution
        {
            get { return _oEvictionsContribution; }
            set { _oEvictionsContribution = value; }
        }

        /// <summary>
        /// Campo que corresponde a geometria do tanque subjacente
        /// </summary>
        public GeometrySewage GeometrySewage
        {
            get { return _oGeometrySewage; }
            set
            {
                // Only this setter raises PropertyChanged. Changing any other input does not
                // notify listeners.
                _oGeometrySewage = value;
                OnPropertyChanged("GeometrySewage");
            }
        }

        /// <summary>
        /// Campo que corresponde ao numero de pessoas
        /// </summary>
        public Int32 NumberOfPersons
        {
            get { return _iNumberOfPersons; }
            set { _iNumberOfPersons = value; }
        }

        /// <summary>
        /// Campo que corresponde a temperatura
        /// </summary>
        public Double AverageTemperature
        {
            get { return _dAverageTemperature; }
            set { _dAverageTemperature = value; }
        }

        /// <summary>
        /// Campo que corresponde ao tipo de tanque septico
        /// </summary>
        public SepticTankType SepticTankType
        {
            get { return _eSepticTankType; }
            set { _eSepticTankType = value; }
        }

        /// <summary>
        /// Campo que corresponde ao tipo de tratamento completar
        /// </summary>
        public ComplementOfTreatment ComplementOfTreatment
        {
            get { return _eComplementOfTreatment; }
            set { _eComplementOfTreatment = value; }
        }

        /// <summary>
        /// Campo que corresponde ao tipo de disposicao final
        /// </summary>
        public SewageDisposalType SewageDisposalType
        {
            get { return _eSewageDisposalType; }
            set { _eSewageDisposalType = value; }
        }
        #endregion

        #region Efficiency

        /// <summary>
        /// Campo que corresponde ao tanque septico
        /// </summary>
        public Double TankTypeEfficiencyMax
        {
            get
            {
                Double dEff = 0;

                // A tank type that is neither single nor series gives 0 for both the minimum and
                // the maximum, so TankTypeEfficiency is then 0.
                if (SepticTankType == SepticTankType.SINGLE_CHAMBER)
                    dEff = TankTypeSingleEfficiencyMax;
                else if (SepticTankType == SepticTankType.SERIES_OF_CHAMBERS)
                    dEff = TankTypeSeriesEfficiencyMax;

                return dEff;
            }
        }

        /// <summary>
        /// Campo que corresponde ao tanque septico
        /// </summary>
        public Double TankTypeEfficiencyMin
        {
            get
            {
                Double dEff = 0;

                if (SepticTankType == SepticTankType.SINGLE_CHAMBER)
                    dEff = TankTypeSingleEfficiencyMin;
                else if (SepticTankType == SepticTankType.SERIES_OF_CHAMBERS)
                    dEff = TankTypeSeriesEfficiencyMin;

                return dEff;
            }
        }

        /// <summary>
        /// Campo que corresponde ao tanque septico
        /// </summary>
        public Double TankTypeEfficiency
        {
            get
            {
                // Starts at the minimum so that a stored value outside the band for the tank type
                // falls back to the minimum rather than being used.
                Double dEff = TankTypeEfficiencyMin;

                // Temperature overrides the stored value. At or below the low limit the minimum
                // always applies, at or above the high limit the maximum always applies, and only
                // in between is the user's value kept, and only if it lies within the band.
                // Example: single chamber at 15 °C with a stored 0.45 gives 0.45, but a stored
                // 0.70 gives 0.30.
                if (AverageTemperature <= TankTypeAverageTemperaturMin)
                    dEff = TankTypeEfficiencyMin;
                else if (AverageTemperature >= TankTypeAverageTemperaturMax)
                    dEff = TankTypeEfficiencyMax;
                else if (_dTankTypeEfficiency >= TankTypeEfficiencyMin 
                    && _dTankTypeEfficiency <= TankTypeEfficiencyMax)
                    dEff = _dTankTypeEfficiency;

                return dEff;
            }
            set
            {
                _dTankTypeEfficiency = value;
            }
        }


        /// <summary>
        /// Campo que corresponde a eficiencia do tratamento complementar
        /// </summary>
        public Double ComplementEfficiency
        {
            get
            {
                // Without an anaerobic filter the complementary efficiency is always 0, so
                // Efficiency falls back to the tank value alone.
                Double dEff = 0;
                if (ComplementOfTreatment == ComplementOfTreatment.ANAEROBIC_FILTER)
                {
                    // The filter band is checked against its own temperature limits, 15 and 25,
                    // not the 10 and 20 used for the tank.
                    dEff = ComplementEfficiencyMin;
                    if (AverageTemperature <= ComplementAverageTemperaturMin)
                        dEff = ComplementEfficiencyMin;
                    else if (AverageTemperature >= ComplementAverageTemperaturMax)
                        dEff = ComplementEfficiencyMax;
                    else if (_dComplementEfficiency >= ComplementEfficiencyMin 
                        && _dComplementEfficiency <= ComplementEfficiencyMax)
                        dEff = _dComplementEfficiency;
                }

                return dEff;
            }
            set
            {
                _dComplementEfficiency = value;
            }
        }

        /// <summary>
        /// Campo que corresponde a eficiencia efetiva
        /// </summary>
        public Double Efficiency
        {
            // The larger of the two values is taken, not their combination. Example: tank 0.40 and
            // filter 0.80 give 0.80; with no filter, a tank value of 0.40 gives 0.40, and
            // IsEfficient is then false.
            get { return Math.Max(ComplementEfficiency, TankTypeEfficiency); }
        }

        /// <summary>
        /// Campo que indica se a eficiencia efetiva e suficiente
        /// </summary>
        public Boolean IsEfficient
        {
            // A value of exactly 0.6 counts as efficient.
            get { return (Efficiency >= 0.6d); }
        }
        #endregion

        #region Operation
        /// <summary>
        /// Campo que corresponde a L
        /// </summary>
        public Double L
        {
            get
            {
                return NumberOfPersons * EvictionsContribution.C;
            }
        }

        /// <summary>
        /// Campo que corresponde a T
        /// </summary>
        public Double TDays
        {
            // Both TDays and THours build a new T from the current L, so they never disagree.
            get { return T._dDays; }
        }

        /// <summary>
        /// Campo que corresponde a T
        /// </summary>
        public Int32 THours
        {
            get { return T._iHours; }
        }

        /// <summary>
        /// Campo que corresponde a T
        /// </summary>
        private T T
        {
            // Retention time T is stepped by the daily contribution L = persons·C. Each band
            // includes its upper limit: L = 3000 gives 0.92 days and 22 hours, L = 3001 gives 0.83
            // days and 20 hours, and anything up to 1500, including 0, keeps 1 day and 24 hours.
            get
            {
                var t = new T();
                t._dDays = 1d;
                t._iHours = 24;

                if (L > 1500 && L <= 3000)
                {
                    t._dDays = 0.92d;
                    t._iHours = 22;
                }
                else if (L > 3000 && L <= 4500)
                {
                    t._dDays = 0.83d;
                    t._iHours = 20;
                }
                else if (L > 4500 && L <= 6000)
                {
                    t._dDays = 0.75d;
                    t._iHours = 18;
                }
                else if (L > 6000 && L <= 7500)
                {
                    t._dDays = 0.67d;
                    t._iHours = 16;
                }
                else if (L > 7500 && L <= 9000)
                {
                    t._dDays = 0.58d;
                    t._iHours = 14;
                }
                else if (L > 9000)
                {
                    t._dDays = 0.5d;
                    t._iHours = 12;
                }

                return t;
            }
        }

        /// <summary>
        /// Campo que corresponde ao intervalo de limpeza
        /// </summary>
        public Int32 CleaningInterval
        {
            get
            {
                // The getter clamps the stored field to 1..5 and writes the clamped value back.
                // After the first read, the field no longer holds what was set. Example: setting 8
                // then reading gives 5 and leaves 5 stored.
                if (_iCleaningInterval < 1)
                {
                    _iCleaningInterval = 1;
                }
                else if (_iCleaningInterval > 5)
                {
                    _iCleaningInterval = 5;
                }

                return _iCleaningInterval;
            }
            set
            {
                _iCleaningInterval = value;
            }
        }

        /// <summary>
        /// Campo que corresponde a K
        /// </summary>
        public Double K
        {
            get
            {
                // The K table has one row per cleaning interval and three temperature bands: ≤10,
                // between 10 and 20, and ≥20. Because CleaningInterval is clamped to 1..5, one of
                // the rows always matches. The starting 57 survives only when no temperature
                // comparison holds, which is the case for NaN.
                Double dK = 57D; 

                // The clamped interval is read once, so every branch sees the same value.
                Int32 iIntervalo = CleaningInterval;

                if (iIntervalo == 1)
                {
                    if (AverageTemperature <= 10)                    
                        dK = 94D;
                    else if ((AverageTemperature > 10) && (AverageTemperature < 20))
                        dK = 65D;
                    else if (AverageTemperature >= 20)
                        dK = 57D;
                }
                else if (iIntervalo == 2)
                {
                    if (AverageTemperature <= 10)
                        dK = 134D;
                    else if ((AverageTemperature > 10) && (AverageTemperature < 20))
                        dK = 105D;
                    else if (AverageTemperature >= 20)
                        dK = 97D;
                }
                else if (iIntervalo == 3)
                {
                    if (AverageTemperature <= 10)
                        dK = 174D;
                    else if ((AverageTemperature > 10) && (AverageTemperature < 20))
                        dK = 145D;
                    else if (AverageTemperature >= 20)
                        dK = 137D;
                }
                else if (iIntervalo == 4)
                {
                    if (AverageTemperature <= 10)
                        dK = 214D;
                    else if ((AverageTemperature > 10) && (AverageTemperature < 20))
                        dK = 185D;
                    else if (AverageTemperature >= 20)
                        dK = 177D;
                }
                else if (iIntervalo == 5)
                {
                    if (AverageTemperature <= 10)
                        dK = 254D;
                    else if ((AverageTemperature > 10) && (AverageTemperature < 20))
                        dK = 225D;
                    else if (AverageTemperature >= 20)
                        dK = 217D;
                }

                return dK;
            }
        }

        #endregion

        #region Calculation

        /// <summary>
        /// Calcula o volume util total
        /// </summary>
        public Double UsefulTotalVolume
        {
            get
            {
                // Useful volume is 1000 + N·(C·T + K·Lf), in litres. Example: 5 persons, C = 100,
                // so L = 500 and T = 1 day; cleaning every year at 15 °C gives K = 65; with Lf = 1
                // that is 1000 + 5·(100 + 65) = 1825 litres. C, Lf and the person count all feed
                // it, so a zero person count still leaves the fixed 1000.
                return 1000 + NumberOfPersons * (EvictionsContribution.C * TDays + K * EvictionsContribution.Lf);
            }
        }

        /// <summary>
        /// Campo do tempo de detenção hidraulico
        /// </summary>
        public Double HydraulicRetentionTime
        {
            get
            {
                Double dHydraulicRetentionTime = 0;

                // The first block gives the retention time for L up to 1500. The L bands below
                // override it. Temperature bands here are <15, 15..25 inclusive and >25, which
                // differ from the ≤10 and ≥20 used by K.
                if (AverageTemperature < 15)
                    dHydraulicRetentionTime = 1.17;
                else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                    dHydraulicRetentionTime = 1;
                else if (AverageTemperature > 25)
                    dHydraulicRetentionTime = 0.92;

                if (L > 1500 && L <= 3000)
                {
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 1.08;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.92;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.83;
                }
                else if (L > 3000 && L <= 4500)
                {
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 1;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.83;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.75;
                }
                else if (L > 4500 && L <= 6000)
                {
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 0.92;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.75;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.67;
                }
                else if (L > 6000 && L <= 7500)
                {
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 0.83;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.67;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.58;
                }
                else if (L > 7500 && L <= 9000)
                {
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 0.75;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.58;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.5;
                }
                else if (L > 9000)
                {
                    // Above 9000 the cold-weather value matches the 7500..9000 band, and the mild
                    // and warm values are equal.
                    if (AverageTemperature < 15)
                        dHydraulicRetentionTime = 0.75;
                    else if ((AverageTemperature >= 15) && (AverageTemperature <= 25))
                        dHydraulicRetentionTime = 0.5;
                    else if (AverageTemperature > 25)
                        dHydraulicRetentionTime = 0.5;
                }

                return dHydraulicRetentionTime;
            }
        }

        /// <summary>
        /// Campo do volume do leito filtrante
        /// </summary>
        public Double FilterBedVolume
        {
            get
            {
                // The filter bed volume is 1.6·persons·C·retention time, in litres, never below
                // 1000. Example: 5 persons, C = 100, L = 500 at 20 °C gives 1.6·500·1 = 800, which
                // is raised to 1000.
                Double dFilterBedVolume = (1.6 * NumberOfPersons * EvictionsContribution.C) * HydraulicRetentionTime;

                if(dFilterBedVolume >= 1000d)
                {
                    return dFilterBedVolume;
                }
                else
                {
                    return 1000d;
                }
            }
        }

        /// <summary>
        /// Campo do fundo falso
        /// </summary>
        public EnFalseBottom FalseBottom
        {
            get { return _eFalseBottom; }
            set { _eFalseBottom = value; }
        }

        /// <summary>
        /// Campo da altura total do leito filtrante
        /// </summary>
        public Double FilterBedTotalHeight
        {
            get
            {
                // Caso o fundo falso tenha sido usado, trabalhar com dimensao padrao
                return (FalseBottom == EnFalseBottom.USED) ? 1.2d : _dFilterBedTotalHeight;
            }
            set
            {
                _dFilterBedTotalHeight = value;
            }
        }

        /// <summary>
        /// Campo da altura do meio filtrante
        /// </summary>
        public Double FilterEnvironmentHeight
        {
            get
            {
                // With a false bottom, half the bed height is filter medium. Example: 1.2 gives
                // 0.6 m.
                return (FalseBottom == EnFalseBottom.USED) ? FilterBedTotalHeight / 2 : FilterBedTotalHeight;
            }
        }

        /// <summary>
        /// Campo da altura da calha coletora
        /// </summary>
        public Double GutterHeight
        {
            get
            {
                return _dGutterHeight;
            }
            set
            {
                _dGutterHeight = value;
            }
        }

        /// <summary>
        /// Campo da altura sobressalente
        /// </summary>
        public Double SpareHeight
        {
            get
            {
                return _dSpareHeight;
            }
            set
            {
                _dSpareHeight = value;
            }
        }

        /// <summary>
        /// Campo da altura total do filtro anaerobico
        /// </summary>
        public Double TotalHeightOfAnaerobicFilter
        {
            get
            {
                // Adds h1 and h2 to the bed height. Both default to 0 until they are set.
                return FilterBedTotalHeight + GutterHeight + SpareHeight;
            }
        }

        /// <summary>
        /// Campo do diametro do filtro
        /// </summary>
        public Double FilterDiameter
        {
            get
            {
                // The diameter of a circle with area FilterArea. Example: 0.833 m² gives
                // 2·√(0.833/π) ≈ 1.03 m.
                return (Math.Sqrt(FilterArea / Math.PI) * 2);
            }
        }

        /// <summary>
        /// Campo da area do filtro
        /// </summary>
        public Double FilterArea
        {
            get
            {
                // Litres become cubic metres (·0.001), and dividing by the bed height in metres
                // gives the plan area in m². Example: 1000 l over 1.2 m gives 0.833 m².
                return FilterBedVolume * 0.001 / FilterBedTotalHeight;
            }
        }

        /// <summary>
        /// Campo da quantidade de bocais de distribuicao
        /// </summary>
        public Int32 NozzleNumber
        {
            get
            {
                // One nozzle per 3 m² started, rounded up. Example: 0.833 m² gives 1 nozzle and
                // 7.5 m² gives 3. The report relies on this when it switches wording at FilterArea
                // = 3.
                return (Int32)Math.Ceiling(FilterArea / 3);
            }
        }

        /// <summary>
        /// Campo do tipo da canaleta coletora
        /// </summary>
        public EnGrooveType GrooveType
        {
            get { return _eGrooveType; }
            set { _eGrooveType = value; }
        }

        /// <summary>
        /// Campo da quantidade de canaletas
        /// </summary>
        public Int32 GrooveNumber
        {
            get
            {
                // With a false bottom there is one groove per nozzle; otherwise the count is fixed
                // at 8.
                return (FalseBottom == EnFalseBottom.USED) ? NozzleNumber : 8;
            }
        }

        /// <summary>
        /// Campo de especificação do material filtrant
        /// </summary>
        public EnFilterMaterialEspecification FilterMaterialEspecification
        {
            get { return _eFilterMaterialEspecification; }
            set { _eFilterMaterialEspecification = value; }
        }

        /// <summary>
        /// Campo do numero de furos
        /// </summary>
        public Int32 HolesNumber
        {
            get
            {
                // o numero de furos foi calculado supondo que o fundo falso possui 1/3 de sua área
                // coberta de furos totalizando 5% da área do filtro
                return (Int32)Math.Ceiling(FilterArea * 0.05 / (Math.PI * Math.Pow(0.0125, 2)));
            }
        }

        /// <summary>
        /// Campo do diametro dos furos no fundo falso
        /// </summary>
        public Double HolesDiameter
        {
            get { return 0.01d; }
        }

        #endregion

        #region Destine for final disposal
        /// <summary>
        /// Campo que contem o tipo de solo
        /// </summary>
        public EnSoilType SoilType
        {
            get { return _eSoilType; }
            set { _eSoilType = value; }
        }

        /// <summary>
        /// Campo que corresponde a lista de testes
        /// </summary>
        public List<double> LstTests
        {
            get
            {
                // The list is created on first read, so the getter never returns null even after
                // null has been assigned through the setter.
                if (_lstTests == null)
                    _lstTests = new List<double>();
                return _lstTests;
            }
            set { _lstTests = value; }
        }

        /// <summary>
        /// Campo de validação de testes de infiltração do solo
        /// </summary>
        public Boolean LstTestsIsValid
        {
            // At least three tests are required. The count is not checked for the values the tests
            // hold.
            get { return (SiteTestNumber >= 3); }
        }

        /// <summary>
        /// Campo que corresponde a quantidade de ensaios realizados
        /// </summary>
        public Int32 SiteTestNumber
        {
            get { return LstTests.Count(); }
        }

        /// <summary>
        /// Campo que corresponde a taxa de percolação do solo media
        /// </summary>
        public Double AveragePercolationRate
        {
            get
            {
                // With no tests the average is 0, and TotalInfiltrationArea then returns 0 through
                // its zero-rate branch.
                if (LstTests.Count < 1)
                    return 0d;

                Double dPercolation = 0d;

                foreach (Double d in LstTests)
                {
                    Double dI = d;
                    Double dRawPermeability = 0;

                    // The raw permeability constant depends only on the soil type. Sandy soil uses
                    // 10, and every other type, including an unset one, uses 30.
                    if (SoilType == EnSoilType.SANDY)
                        dRawPermeability = 10d;
                    else
                        dRawPermeability = 30d;

                    // A zero reading adds 0 but still counts in the divisor below, which pulls the
                    // average down. Example: sandy readings 0.5, 0.25 and 1 give 20, 40 and 10, an
                    // average of 23.33. Readings 0.5, 0 and 1 give (20 + 0 + 10)/3 = 10.
                    dPercolation += dI.Equals(0d) ? 0d : dRawPermeability / dI;
                }

                return dPercolation / LstTests.Count();
            }
        }

        /// <summary>
        /// Campo que corresponde a area total de infiltração
        /// </summary>
        public Double TotalInfiltrationArea
        {
            get
            {
                // 0.024 is the rate for averages above 2400, the last band. It equals the value
                // the 1400..2400 band reaches at 2400, so the curve has no jump there.
                Double dA = 0.024;

                // Each band interpolates the rate linearly between its end points: 0→0, 40→0.20,
                // 80→0.14, 120→0.12, 160→0.10, 200→0.09, 400→0.065, 600→0.053, 1200→0.032 in the
                // formula, 1200→0.037 in the next band, 1400→0.032, 2400→0.024. Each band includes
                // its upper limit.
                if (AveragePercolationRate <= 40d)
                {
                    Double dX = AveragePercolationRate;
                    dA = 0.20 * dX / 40;
                }
                else if ((AveragePercolationRate > 40d) && (AveragePercolationRate <= 80.0d))
                {
                    Double dX = AveragePercolationRate - 40;
                    dA = 0.20 - 0.06 * dX / (80 - 40);
                }
                else if ((AveragePercolationRate > 80.0d) && (AveragePercolationRate <= 120))
                {
                    Double dX = AveragePercolationRate - 80;
                    dA = 0.14 - 0.02 * dX / (120 - 80);
                }
                else if ((AveragePercolationRate > 120) && (AveragePercolationRate <= 160))
                {
                    Double dX = AveragePercolationRate - 120;
                    dA = 0.12 - 0.02 * dX / (160 - 120);
                }
                else if ((AveragePercolationRate > 160) && (AveragePercolationRate <= 200))
                {
                    Double dX = AveragePercolationRate - 160;
                    dA = 0.10 - 0.01 * dX / (200 - 160);
                }
                else if ((AveragePercolationRate > 200) && (AveragePercolationRate <= 400))
                {
                    Double dX = AveragePercolationRate - 200;
                    dA = 0.09 - 0.025 * dX / (400 - 200);
                }
                else if ((AveragePercolationRate > 400) && (AveragePercolationRate <= 600))
                {
                    Double dX = AveragePercolationRate - 400.0;
                    dA = 0.065 - 0.012 * dX / (600 - 400);
                }
                else if ((AveragePercolationRate > 600) && (AveragePercolationRate <= 1200))
                {
                    Double dX = AveragePercolationRate - 600;
                    dA = 0.053 - 0.021 * dX / (1200 - 600);
                }
                else if ((AveragePercolationRate > 1200) && (AveragePercolationRate <= 1400))
                {
                    Double dX = AveragePercolationRate - 1200;
                    dA = 0.037 - 0.005 * dX / (1400 - 1200);
                }
                else if ((AveragePercolationRate > 1400) && (AveragePercolationRate <= 2400))
                {
                    Double dX = AveragePercolationRate - 1400;
                    dA = 0.032 - 0.008 * dX / (2400 - 1400);
                }

                // Daily flow in m³ (C·persons/1000) divided by the rate gives the area in m².
                // Example: average 20 gives 0.10; with 5 persons and C = 100 the result is
                // 0.5/0.10 = 5 m². An average of 0, from no tests or all-zero readings, gives a
                // rate of 0, and the guard returns 0 instead of dividing by it.
                return (dA.Equals(0d)) ? 0d : (EvictionsContribution.C * NumberOfPersons / 1000D / dA);
            }
        }

        /// <summary>
        /// Campo que corresponde ao comprimento do fundo da vala
        /// </summary>
        public Double TrenchBottomLength
        {
            get { return _dTrenchBottomLength; }
            set { _dTrenchBottomLength = value; }
        }

        /// <summary>
        /// Campo que corresponde ao angulo de inclinação da vala
        /// </summary>
        public Double TrenchLateralAngle
        {
            get { return _dTrenchLateralAngle; }
            set { _dTrenchLateralAngle = value; }
        }

        /// <summary>
        /// Campo que corresponde a validação do angulo da vala
        /// </summary>
        public Boolean TrenchLateralAngleIsValid
        {
            get { return (TrenchLateralAngle >= 90.0d); }
        }

        /// <summary>
        /// Campo que corresponde o comprimento dos lados da vala
        /// </summary>
        public Double TrenchLateralLength
        {
            get
            {
                // The side length for a trench 0.3 m deep whose wall leans by (angle − 90)°.
                // Example: 90° gives 0.3 m, and 120° gives 0.3/cos 30° ≈ 0.346 m.
                return (0.3 / Math.Cos((TrenchLateralAngle - 90.0d) * Math.PI / 180.0d));
            }
        }

        /// <summary>
        /// Campo que corresponde ao comprimento total
        /// </summary>
        public Double TotalLength
        {
            get
            {
                // Required area divided by the infiltrating width of one metre of trench, the
                // bottom plus both sides. Example: 5 m² with a 0.5 m bottom and two 0.3 m sides
                // gives 5/1.1 ≈ 4.55 m.
                return TotalInfiltrationArea / (TrenchBottomLength + TrenchLateralLength * 2);
            }
        }

        /// <summary>
        /// Campo que corresponde a quantidade de valas
        /// </summary>
        public Int32 TrenchQuantity
        {
            get
            {
                // Trenches of at most 30 m each, rounded up. Example: 45 m gives 2 trenches, so
                // TrenchEachlength is 22.5 m.
                return (Int32)Math.Ceiling(TotalLength / 30);
            }
        }

        /// <summary>
        /// Campo que corresponde ao comprimento de cada vala
        /// </summary>
        public Double TrenchEachlength
        {
            get
            {
                return TotalLength / TrenchQuantity;
            }
        }

        /// <summary>
        /// Campo que corresponde ao diametro do sumidouro
        /// </summary>
        public Double SinkDiameter
        {
            get { return _dSinkDiameter; }
            set { _dSinkDiameter = value; }
        }

        /// <summary>
        /// Campo que corresponde a quantidade de sumidouros seco
        /// </summary>
        public Double SinkQuantity
        {
            get { return _dSinkQuantity; }
            set { _dSinkQuantity = value; }
        }

        /// <summary>
        /// Campo que corresponde a altura util do sumidouro
        /// </summary>
        public Double UsefulHeight
        {
            get
            {
                // With no required area, the pit height is reported as 0 without using the
                // diameter or the count.
                if (TotalInfiltrationArea.Equals(0d))
                    return 0d;

                // The pit bottom area πD²/4 counts towards the infiltration area, and the
                // remainder must come from the wall, whose area per metre of height is πD.
                // Example: 5 m² and D = 1.5 m give (5 − 1.767)/4.712 ≈ 0.686 m for a single pit,
                // and half that for two.
                Double dH = TotalInfiltrationArea - (Math.PI * (Math.Pow(SinkDiameter, 2) / 4));

                dH = dH / (Math.PI * SinkDiameter);

                // The height is shared evenly among all pits.
                return dH / SinkQuantity;
            }
        }
        #endregion
        #endregion

        #region Document

        private static Double TITLE_FONT_SIZE = 16;
        private static Double BODY_FONT_SIZE = 13.5;

        private static Paragraph CreateTitleParagraph()
        {
            // Headings use KeepWithNext so that a page break does not separate a heading from the
            // block after it.
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = TITLE_FONT_SIZE,
                FontWeight = FontWeights.Bold,
                KeepTogether = true,
                KeepWithNext = true
            };
        }

        private static Paragraph CreateSubTitleParagraph()
        {
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = BODY_FONT_SIZE,
                FontWeight = FontWeights.Bold,
                KeepTogether = true,
                KeepWithNext = true
            };
        }

        private static Paragraph CreateBodyParagraph()
        {
            return new Paragraph
            {
                TextAlignment = TextAlignment.Justify,
                FontFamily = new FontFamily("Arial"),
                FontSize = BODY_FONT_SIZE,
                FontWeight = FontWeights.Normal,
                KeepTogether = true,
                KeepWithNext = false
            };
        }

        private static void AddTitleParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run(text));
            document.Blocks.Add(p);
            // Every heading is followed by an empty body paragraph, which serves as spacing in the
            // report.
            document.Blocks.Add(CreateBodyParagraph());
        }

        private static void AddSubTitleParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateSubTitleParagraph();
            p.Inlines.Add(new Run(text));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());
        }

        private static void AddBodyParagraph(FlowDocument document, String text)
        {
            Paragraph p = CreateBodyParagraph();
            p.Inlines.Add(new Run(text));
            document.Blocks.Add(p);
        }

        /// <summary>
        /// Campo que gera o documento para impressao
        /// </summary>
        public FlowDocument GenerateFinalReport(Boolean bJustifyTitle)
        {
            // Sections are appended in reading order, so reordering the calls reorders the printed
            // numbering. GeometrySewage is read by several sections and is not created in the
            // constructor, so it must be assigned before this is called.
            var document = new FlowDocument();

            AddTitle(bJustifyTitle, document);

            // --------------------------------------------
            // Adiciona 1 Dados do projeto
            // --------------------------------------------
            AddProjectData(document);

            // --------------------------------------------
            // Adiciona 2 Sistema de tratamento
            // --------------------------------------------
            AddTreatmentSystem(document);

            // --------------------------------------------
            // Adiciona 2.1 Tanque septico
            // --------------------------------------------
            AddTreatmentData(document);

            // --------------------------------------------
            // Adiciona Abertura das camaras
            // --------------------------------------------
            if (SepticTankType.SERIES_OF_CHAMBERS == SepticTankType)
            {
                AddOpeningDimensions(document);
            }

            // --------------------------------------------
            // Adiciona Dimensoes dos niveis
            // --------------------------------------------
            AddHighDimensions(document);

            // --------------------------------------------
            // Adiciona 2.2 tratamento complementar
            // --------------------------------------------
            AddComplementarTreatment(document);

            // --------------------------------------------
            // Adiciona 3 Disposicao final
            // --------------------------------------------
            AddFinalDisposal(document);

            return document;
        }

        /// <summary>
        /// Prints both the trench section and the pit section, regardless of SewageDisposalType.
        /// </summary>
        private void AddFinalDisposal(FlowDocument document)
        {
            AddTitleParagraph(document, "3 DISPOSIÇÃO FINAL DOS EFLUENTES DE TANQUE SÉPTICO");

            // --------------------------------------------
            // Adiciona 3.1 Vala de infiltracao
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.1 VALA DE INFILTRAÇÃO");
            AddPitsInfiltration(document);

            // --------------------------------------------
            // Adiciona 3.2 Notas
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.2 NOTAS");
            AddNotes(document);

            // --------------------------------------------
            // Adiciona 3.3 Processo construtivo
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.3 PROCESSO CONSTRUTIVO");
            AddProcess(document);

            // --------------------------------------------
            // Adiciona 3.4 Sumidouro
            // --------------------------------------------
            AddSubTitleParagraph(document, "3.4 SUMIDOURO");
            AddSink(document);
        }

        private void AddPitsInfiltration(FlowDocument document)
        {
            AddBodyParagraph(document, "- Características do solo / Capacidade de percolação do solo:");
            AddBodyParagraph(document, "    - Número de locais de ensaio  deve ser no mínimo 3 pontos, adotar 3 pontos;");
            AddBodyParagraph(document, String.Concat("    - Valor médio da taxa de percolação: ",
                Math.Round(AveragePercolationRate, 2, MidpointRounding.ToEven), " min/m;"));

            AddBodyParagraph(document, String.Concat("- Área total necessária para área de infiltração: ",
                Math.Round(TotalInfiltrationArea, 2, MidpointRounding.ToEven), "m²;"));

            AddBodyParagraph(document, "- Dimensões da vala de infiltração (ver anexo B figura B.19a da NBR 13969:1997):");
            AddBodyParagraph(document, String.Concat("    - Comprimento do fundo da vala S3: ",
                Math.Round(TrenchBottomLength, 2, MidpointRounding.ToEven), "m;"));

            AddBodyParagraph(document, String.Concat("    - Ângulo de inclinação da parede lateral na vala: ",
                Math.Round(TrenchLateralAngle, 2, MidpointRounding.ToEven), "°;"));

            AddBodyParagraph(document, String.Concat("    - Comprimento S1 e S2: ", Math.Round(TrenchLateralLength, 2
                            , MidpointRounding.ToEven), "m;"));
            AddBodyParagraph(document, String.Concat("    - Comprimento de cada vala: ", Math.Round(TrenchEachlength, 2
                            , MidpointRounding.ToEven), "m;"));
            AddBodyParagraph(document, String.Concat("    - Quantidade de valas: ", TrenchQuantity, ";"));                        
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddNotes(FlowDocument document)
        {
            AddBodyParagraph(document, "- Distância mínima do lençol aqüífero: deve ser mantida uma distância mínima vertical entre o fundo da vala de infiltração e o nível máximo da superfície do aqüífero de 1,5m;");
            AddBodyParagraph(document, "- Tubos de distribuição no interior da vala devem ter diâmetro de 100 mm, com cavas laterais de Ø 0,01 m;");
            AddBodyParagraph(document, "- A declividade do tubo deve ser de 0,003 m/m para aplicação por gravidade e contínua;");
            AddBodyParagraph(document, "- Sempre que possível, deve-se optar por conduto forçado, com distribuição de esgoto intermitente, ao invés de distribuição contínua por gravidade. Nesse caso, a declividade do tubo de distribuição pode ser zero;");
            AddBodyParagraph(document, "- O intervalo entre as aplicações não deve ser inferior a 6 h;");
            AddBodyParagraph(document, "- Os materiais de enchimento da vala de infiltração podem ser britas até número quatro ou pedras com características correspondentes, dispostos conforme representado no  anexo B figura B.19a da NBR 13969:1997;");
            AddBodyParagraph(document, "- Distância entre as valas, em planta, dos eixos centrais das valas de infiltração paralelas não deve ser inferior a 2 m;");
            AddBodyParagraph(document, "- Em cada vala de infiltração devem ter dois pontos de ventilação, ver anexo B figura B.19b da NBR 13969:1997;");
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddProcess(FlowDocument document)
        {
            AddBodyParagraph(document, "- O fundo, assim como as paredes laterais da vala de infiltração, não devem sofrer qualquer compactação durante a sua construção;");
            AddBodyParagraph(document, "- As superfícies de percolação, quando houver compactação voluntária ou involuntária, devem ser escarificadas até uma profundidade de 0,10 m a 0,20 m antes da colocação do material de suporte do tubo de distribuição de esgoto;");
            AddBodyParagraph(document, "- Todas as tubulações de transporte de esgoto do sistema devem ser protegidas contra cargas rodantes, para não causar extravasamento ou obstrução do sistema;");
            AddBodyParagraph(document, "- As tubulações de distribuição na vala devem ser instaladas de modo a não causar represamento do esgoto no interior da vala;");
            AddBodyParagraph(document, "- Quando as condições locais forem propícias, deve se optar por distribuição por conduto forçado para favorecer a distribuição uniforme e impedir a obstrução precoce do solo;");
            AddBodyParagraph(document, "- Deve-se prever uma sobrelevação do solo, na ocasião de reaterro da vala, de modo a evitar a erosão do reaterro com a chuva, conforme representado na figura B.20 b);");
            AddBodyParagraph(document, "- Nos locais onde o terreno tem inclinação acentuada, como nas encostas do morro, as valas devem ser instaladas acompanhando as curvas de nível, de modo a manter a declividade das tubulações, conforme alínea d) e anexo B, figura B.20 a);");
            AddBodyParagraph(document, "- No caso da alínea g), o campo de infiltração deve possuir um sistema de drenagem das águas pluviais, de modo a não permitir a erosão da vala ou ingresso das águas nela;");
            AddBodyParagraph(document, "- A camada de brita ou pedra deve ser coberta de material permeável, tal como tela fina, antes do reaterro com solo, para não haver a mistura deste com a pedra e, ao mesmo tempo, permitir a evaporação da umidade;");
            AddBodyParagraph(document, "- Não permitir plantio de árvores próximo às valas, para não danificar as valas devido às raízes das árvores;");
            AddBodyParagraph(document, "- Os detalhes de uma vala de infiltração típica estão representados no anexo B, figura B.19.");
            document.Blocks.Add(CreateBodyParagraph());            
        }

        private void AddSink(FlowDocument document)
        {
            AddBodyParagraph(document, "- Características do solo / Capacidade de percolação do solo:");
            AddBodyParagraph(document, "    - Número de locais de ensaio  deve ser no mínimo 3 pontos, adotar 3 pontos;");
            AddBodyParagraph(document, String.Concat("    - Valor médio da taxa de percolação: ", Math.Round(AveragePercolationRate, 2, MidpointRounding.ToEven), " min/m;"));

            AddBodyParagraph(document, String.Concat("- Área total necessária para área de infiltração: ", Math.Round(TotalInfiltrationArea, 2, MidpointRounding.ToEven), "m²;"));

            AddBodyParagraph(document, "- Dimensões:");
            AddBodyParagraph(document, String.Concat("    - Diâmetro interno: ", Math.Round(SinkDiameter, 2, MidpointRounding.ToEven), "m;"));
            AddBodyParagraph(document, String.Concat("    - Quantidade de Sumidouros: ", Math.Round(SinkQuantity, 2, MidpointRounding.ToEven), "; "));
            AddBodyParagraph(document, String.Concat("    - Altura útil: ", Math.Round(UsefulHeight, 2, MidpointRounding.ToEven), "m;"));

            AddBodyParagraph(document, "- Para região arenosa, com baixo valor de K (menor que 500 min/m), pode-se optar, para não contaminar o aquífero, por alternativas como segue:");
            AddBodyParagraph(document, "    - para garantir a proteção do aqüífero no solo, deve ser prevista uma camada filtrante envolvente do sumidouro com solo, tendo K > 500 min/m;");
            AddBodyParagraph(document, "    - a distância do fundo do sumidouro e o nível máximo do aqüífero deve ser superior a 1,50 m;");
            AddBodyParagraph(document, "    - a espessura da camada protetora não deve ser inferior a 0,3 m, não devendo sofrer compactação;");

            document.Blocks.Add(CreateBodyParagraph());            
        }

        private void AddComplementarTreatment(FlowDocument document)
        {
            document.Blocks.Add(CreateBodyParagraph());
            AddSubTitleParagraph(document, "2.2 TRATAMENTO COMPLEMENTAR DOS EFLUENTES DE TANQUE SÉPTICO");
            // Any value other than NONE is reported as an anaerobic filter.
            if (ComplementOfTreatment == ComplementOfTreatment.NONE)
            {
                AddBodyParagraph(document, "Para esse sistema não será necessário uma unidade de tratamento complementar.");                
            }
            else // Filtro anaerobico
            {
                AddBodyParagraph(document, "O tratamento complementar ao tanque séptico será o Filtro anaeróbio. Seguem os dados:");
                
                AddBodyParagraph(document, String.Concat("- Volume do leito filtrante: ", Math.Round(FilterBedVolume, 2, MidpointRounding.ToEven), " litros;"));

                //Fundo falso
                if (FalseBottom == EnFalseBottom.USED)
                {
                    AddBodyParagraph(document, "- O filtro terá fundo falso sendo a altura do leito filtrante, já incluindo a altura do fundo falso igual a 1,20 m e a altura do fundo falso deve ser limitada a 0,60 m, já incluindo a espessura da laje;");
                }
                else
                {
                    AddBodyParagraph(document, "- O filtro não terá fundo falso e todo o volume do leito será preenchido por meio filtrante. Nesse caso, o esgoto afluente deve ser introduzido até o fundo, a partir do qual é distribuído sobre todo o fundo do filtro através de tubos perfurados;");
                }

                AddBodyParagraph(document, String.Concat("- Altura da calha coletora (h1) igual a ", Math.Round(GutterHeight, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, string.Concat("- Altura sobressalente (h2) igual a ", Math.Round(SpareHeight, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, String.Concat("- A altura total do filtro anaeróbio, é ", Math.Round(TotalHeightOfAnaerobicFilter, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, String.Concat("- Diâmetro do filtro igual a ", Math.Round(FilterDiameter, 2, MidpointRounding.ToEven), "m;"));
                AddBodyParagraph(document, "- A perda de carga hidráulica a ser prevista entre o nível mínimo no tanque séptico e o nível máximo no filtro anaeróbio é de 0,10 m;");

                AddBodyParagraph(document, "- Sistema de distribuição de esgoto no filtro anaeróbio será:");
                // The wording follows the same 3 m² per nozzle limit that NozzleNumber uses.
                if ((FalseBottom == EnFalseBottom.USED) && (FilterArea <= 3))
                {
                    AddBodyParagraph(document, "    - Distribuição através de um tubo vertical com bocal perpendiculares ao fundo plano, com uma distância do fundo de 0,30 m.  Ø 150 mm em PVC.");
                }
                else if ((FalseBottom == EnFalseBottom.USED) && (FilterArea > 3))
                {
                    AddBodyParagraph(document, "    - Distribuição através de tubos verticais com bocais perpendiculares ao fundo plano, com uma distância do fundo de 0,30 m (ver anexo B, figura B.5 da norma NBR 13969:1997); a área do fundo do filtro a ser abrangida por cada bocal de distribuição deve ser inferior a 3,0 m2; Ø 150 mm em PVC.");
                    AddBodyParagraph(document, String.Concat("    - Este filtro possui a quantidade de ", NozzleNumber, " bocais."));
                    AddBodyParagraph(document, "    - No caso de divisão de vazão entre os bocais de um mesmo reator, o dispositivo interno para divisão deve ser conforme representado no anexo B (figura B.8 a) da NBR 13969:1997;");
                    AddBodyParagraph(document, "    - No caso de se dividir a vazão entre os reatores distintos ou quando se quiser dividir a vazão externamente a um reator, o dispositivo deve ser feito conforme representado no anexo B (figura B.8 c) da NBR 13969:1997;");
                }
                else if (FalseBottom == EnFalseBottom.NOTUSE)
                {
                    AddBodyParagraph(document, "    - Distribuição através de tubos perfurados (Ø 150 mm em PVC ou de concreto), instalados sobre o fundo inclinado do filtro com declividade de 1% em direção ao poço de drenagem.");
                }

                var converter = new EnumNameConverter();
                // The groove type text comes from the enum's display name, not from a fixed
                // string.
                AddBodyParagraph(document, "- " + converter.Convert(GrooveType,typeof(EnGrooveType), null, System.Globalization.CultureInfo.CurrentUICulture));

                //Sistema de drenagem
                if (FalseBottom == EnFalseBottom.USED)
                {
                    AddBodyParagraph(document, String.Concat("- A quantidade de canaletas é igual a ", GrooveNumber, ";"));
                }
                else
                {
                    AddBodyParagraph(document, String.Concat("- A quantidade de canaletas é igual a ", GrooveNumber, ";"));
                }

                switch (FilterMaterialEspecification)
                {
                    case EnFilterMaterialEspecification.GRAVEL4:
                        AddBodyParagraph(document, "- Especificações do material filtrante: brita nº4 com dimensões mais uniformes possíveis;");
                        break;
                    case EnFilterMaterialEspecification.GRAVEL5:
                        AddBodyParagraph(document, "- Especificações do material filtrante: brita nº5 com dimensões mais uniformes possíveis;");
                        break;
                    case EnFilterMaterialEspecification.PLASTIC_RINGS:
                        AddBodyParagraph(document, "- Especificações do material filtrante: peças de plástico em anéis;");
                        break;
                    case EnFilterMaterialEspecification.PLASTIC_STRUTURED:
                        AddBodyParagraph(document, "- Especificações do material filtrante: peças de plástico estruturados;");
                        break;
                }

                //Furos no fundo falso
                if (FalseBottom == EnFalseBottom.NOTUSE)
                {
                    AddBodyParagraph(document, "- Furos no fundo falso:");
                    AddBodyParagraph(document, String.Concat("    - Diâmetro de cada furo = ", Math.Round(HolesDiameter, 2, MidpointRounding.ToEven), "m"));
                    AddBodyParagraph(document, String.Concat("    - Número total de furos = ", HolesNumber));
                }
                else
                {
                    AddBodyParagraph(document, "- Diâmetro dos furos dos tubos perfurados: diâmetro de 1,0 cm com a variação admissível de mais ou menos 5%;");
                    AddBodyParagraph(document, "- Os furos devem estar distantes 0,20m um do outro e a disposição dos furos deve seguir conforme anexo B, figura B.4 da norma NBR 13969:1997.");
                }                
            }
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddHighDimensions(FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph pHigh = CreateBodyParagraph();
            pHigh.Inlines.Add(new Run("Altura entre a chegada da tubulação (a partir do centro da tubulação) até o nível do terreno: "));
            // The working height is printed with four decimals, while the other heights use two.
            pHigh.Inlines.Add(new Run(String.Concat(Math.Round(GeometrySewage.WorkingHeight, 4, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(pHigh);

            Paragraph pHigh2 = CreateBodyParagraph();
            pHigh2.Inlines.Add(new Run("Altura total do tanque (fundo até a tampa de inspeção):"));
            pHigh2.Inlines.Add(new Run(String.Concat(Math.Round(GeometrySewage.TotalHeight, 2, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(pHigh2);

            Paragraph pDist = CreateBodyParagraph();
            pDist.Inlines.Add(new Run("Distância entre o nível do líquido e a face inferior do tampão de fechamento: "));
            pDist.Inlines.Add(new Run(String.Concat(Math.Round(GeometrySewage.FirstOpening.Distance, 2, MidpointRounding.ToEven))));
            pDist.Inlines.Add(new Run("m. Como é maior que 0,5m está OK!"));
            document.Blocks.Add(pDist);

            Paragraph pOpen = CreateBodyParagraph();
            pOpen.Inlines.Add(new Run("Abertura de inspeção: O tanque "));
            pOpen.Inlines.Add(new Run("" + converter.Convert(GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            pOpen.Inlines.Add(new Run(" terá "));
            // A count of 1 gets singular wording, and any other count is printed as a number with
            // the plural.
            if (GeometrySewage.NumberOfOpening == 1)
                pOpen.Inlines.Add(new Run("uma única abertura"));
            else
                pOpen.Inlines.Add(new Run(GeometrySewage.NumberOfOpening + " aberturas"));
            pOpen.Inlines.Add(new Run(" ou executados com lajes removíveis"));
            pOpen.Inlines.Add(new Run(" em segmentos, sendo que, as peças removíveis que as substituam tenham área igual ou inferior a 0.50m2;"));
            document.Blocks.Add(pOpen);

            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("Os tanques sépticos devem observar as seguintes distâncias horizontais mínimas que são computadas a partir da face externa mais próxima aos elementos considerados:"));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("    - 1,50 m de construções, limites de terreno, sumidouros, valas de infiltração e ramal predial de água;"));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("    - 3,0 m de árvores e de qualquer ponto de rede pública de abastecimento de água;"));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            p4.Inlines.Add(new Run("    - 15,0 m de poços freáticos e de corpos de água de qualquer natureza."));
            document.Blocks.Add(p4);
        }

        private void AddOpeningDimensions(FlowDocument document)
        {
            Paragraph p = CreateBodyParagraph();
            p.Inlines.Add(new Run("Dimensão das aberturas das câmaras:"));
            document.Blocks.Add(p);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("    - Área da abertura das câmaras: "));
            p2.Inlines.Add(new Run(String.Concat(Math.Round(GeometrySewage.Area, 4, MidpointRounding.ToEven), "m2;")));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("    - Distância vertical mínima da extremidade inferior da abertura à soleira do tanque (g): "));
            p3.Inlines.Add(new Run(String.Concat(Math.Round(GeometrySewage.MinimalVerticalDistanceOfOpeningBetweenChambers, 2, MidpointRounding.ToEven), "m;")));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            p4.Inlines.Add(new Run(string.Concat("    - Quantidade de aberturas (n): ", GeometrySewage.NumberOfOpening, ";")));
            document.Blocks.Add(p4);

            Paragraph p5 = CreateBodyParagraph();
            p5.Inlines.Add(new Run("    - Distância vertical mínima da extremidade ou geratriz superior da abertura ao nível do líquido (e): " + "0,30m;"));
            document.Blocks.Add(p5);

            Paragraph p8 = CreateBodyParagraph();
            p8.Inlines.Add(new Run("    - Altura da abertura (d): "));
            p8.Inlines.Add(new Run(Math.Round(GeometrySewage.IntakeTube, 4, MidpointRounding.ToEven).ToString()));
            p8.Inlines.Add(new Run("m;"));
            document.Blocks.Add(p8);

            Paragraph p9 = CreateBodyParagraph();
            p9.Inlines.Add(new Run("    - Largura de abertura (f): "));
            p9.Inlines.Add(new Run(Math.Round(GeometrySewage.OpeningWidth, 4, MidpointRounding.ToEven).ToString()));
            p9.Inlines.Add(new Run("m;"));
            document.Blocks.Add(p9);            
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddTreatmentData(FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph p2 = CreateSubTitleParagraph();
            p2.Inlines.Add(new Run("2.1 " + converter.Convert(SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p2);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("Seguem os dados: "));
            document.Blocks.Add(p3);

            Paragraph p4 = CreateBodyParagraph();
            p4.Inlines.Add(new Run("- A cada " + CleaningInterval));
            // A one-year interval reads "ano", and every other value reads "anos". The clamped
            // value is used, so the text always shows 1 to 5.
            if (CleaningInterval == 1)
                p4.Inlines.Add(new Run(" ano "));
            else
                p4.Inlines.Add(new Run(" anos "));
            p4.Inlines.Add(new Run("o tanque séptico deverá receber limpezas e manutenções preventivas"));
            document.Blocks.Add(p4);

            Paragraph p5 = CreateBodyParagraph();
            p5.Inlines.Add(new Run("- Volume útil do tanque séptico: " + Math.Round(UsefulTotalVolume, 2, MidpointRounding.ToEven) + " litros"));
            document.Blocks.Add(p5);

            Paragraph p6 = CreateBodyParagraph();
            p6.Inlines.Add(new Run("- O tanque terá formato " + converter.Convert(GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p6);

            // The shape-specific fields are printed only when the geometry object is of the class
            // matching its GeoType. Otherwise this block is skipped without error.
            if (GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
            {
                var sc = GeometrySewage as SepticTankCylindricalGeometry;

                if (sc != null)
                {
                    Paragraph p9 = CreateBodyParagraph();
                    p9.Inlines.Add(new Run("- Diâmetro interno: " + Math.Round(sc.Diameter, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p9);

                    Paragraph p10 = CreateBodyParagraph();
                    p10.Inlines.Add(new Run("- Altura total: " + Math.Round(sc.TotalHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p10);

                    Paragraph p11 = CreateBodyParagraph();
                    p11.Inlines.Add(new Run("- Altura útil (h): " + Math.Round(sc.WorkingHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p11);
                }
            }
            else if (GeometrySewage.GeoType == GeometryType.PRISMATIC)
            {
                var sc = GeometrySewage as SepticTankPrismaticGeometry;

                if (sc != null)
                {
                    Paragraph p9 = CreateBodyParagraph();
                    p9.Inlines.Add(new Run("- Largura: " + Math.Round(sc.Width, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p9);

                    Paragraph p12 = CreateBodyParagraph();
                    p12.Inlines.Add(new Run("- Comprimento: " + Math.Round(sc.Length, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p12);

                    Paragraph p13 = CreateBodyParagraph();
                    p13.Inlines.Add(new Run("- Altura total: " + Math.Round(sc.TotalHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p13);

                    Paragraph p14 = CreateBodyParagraph();
                    p14.Inlines.Add(new Run("- Altura útil (h): " + Math.Round(sc.WorkingHeight, 2, MidpointRounding.ToEven) + "m"));
                    document.Blocks.Add(p14);
                }
            }

            Paragraph p15 = CreateBodyParagraph();
            p15.Inlines.Add(new Run("- a: " + Math.Round(GeometrySewage.MeasureA, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p15);

            Paragraph p16 = CreateBodyParagraph();
            p16.Inlines.Add(new Run("- b: " + Math.Round(GeometrySewage.MeasureB, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p16);

            Paragraph p17 = CreateBodyParagraph();
            p17.Inlines.Add(new Run("- Diametro do tubo de chegada: " + Math.Round(GeometrySewage.IntakeTube, 2, MidpointRounding.ToEven)));
            document.Blocks.Add(p17);

            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p18 = CreateBodyParagraph();
            p18.Inlines.Add(new Run("- Número e volume das câmaras: Tanque "));
            p18.Inlines.Add(new Run(converter.Convert(GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));

            if (SepticTankType.SERIES_OF_CHAMBERS == SepticTankType)
            {
                // The inlet chamber gets half the useful volume and the other two chambers a
                // quarter each, so the three together add up to the whole volume. Example: 1825 l
                // gives 912.5 l and 456.25 l.
                Double dFstChamberVolume = Math.Round((UsefulTotalVolume / 2), 2, MidpointRounding.ToEven);
                Double dSndChamberVolume = Math.Round((UsefulTotalVolume / 4), 2, MidpointRounding.ToEven);

                p18.Inlines.Add(new Run(" com " + GeometrySewage.NumberOfChambers + " "));
                p18.Inlines.Add(new Run(converter.Convert(SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));
                p18.Inlines.Add(new Run(", com os seguintes volumes: câmara de entrada = "));
                p18.Inlines.Add(new Run(Math.Round(dFstChamberVolume, 2, MidpointRounding.ToEven) + "l; câmaras intermediária e de saída = "));
                p18.Inlines.Add(new Run(Math.Round(dSndChamberVolume, 2, MidpointRounding.ToEven) + "l cada."));
            }
            else if (SepticTankType == SepticTankType.SINGLE_CHAMBER)
            {
                p18.Inlines.Add(new Run(" de "));
                p18.Inlines.Add(new Run(converter.Convert(SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture) as string));
                p18.Inlines.Add(new Run(" com volume de "));
                p18.Inlines.Add(new Run(Math.Round(UsefulTotalVolume, 2, MidpointRounding.ToEven) + "l."));
            }
            document.Blocks.Add(p18);
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddTreatmentSystem(FlowDocument document)
        {
            var converter = new EnumNameConverter();

            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run("2 SISTEMA DE TRATAMENTO"));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("A solução coletiva para tratamento e destinação final dos esgotos será compor por:"));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("- Unidade de tratamento: " + converter.Convert(SepticTankType, typeof(SepticTankType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(p2);

            if (ComplementOfTreatment != ComplementOfTreatment.NONE)
            {
                Paragraph pb = CreateBodyParagraph();
                pb.Inlines.Add(new Run("- Unidade complementar: " + converter.Convert(ComplementOfTreatment, typeof(ComplementOfTreatment), null, System.Globalization.CultureInfo.CurrentUICulture)));
                document.Blocks.Add(pb);
            }
            else
            {
                Paragraph pb = CreateBodyParagraph();
                pb.Inlines.Add(new Run("- Não será necessária uma unidade complementar de tratamento"));
                document.Blocks.Add(pb);
            }

            Paragraph pa = CreateBodyParagraph();
            pa.Inlines.Add(new Run("- Unidade de destinação final do efluente: " + converter.Convert(SewageDisposalType, typeof(SewageDisposalType), null, System.Globalization.CultureInfo.CurrentUICulture)));
            document.Blocks.Add(pa);

            Paragraph p3 = CreateBodyParagraph();
            // Efficiency is printed as a percentage. Example: 0.65 prints 65%.
            p3.Inlines.Add(new Run("Eficiência na remoção de DBO é de " + Math.Round(Efficiency * 100, 2, MidpointRounding.ToEven) + "%. Como é maior que 60% está Ok."));
            document.Blocks.Add(p3);
            document.Blocks.Add(CreateBodyParagraph());            
        }

        private void AddProjectData(FlowDocument document)
        {
            Paragraph p = CreateTitleParagraph();
            p.Inlines.Add(new Run("1 DADOS DO PROJETO"));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());

            Paragraph p1 = CreateBodyParagraph();
            p1.Inlines.Add(new Run("- Número de pessoas: " + NumberOfPersons));
            document.Blocks.Add(p1);

            Paragraph p2 = CreateBodyParagraph();
            p2.Inlines.Add(new Run("- Contribuição de despejos: " + EvictionsContribution.C));
            document.Blocks.Add(p2);

            Paragraph p3 = CreateBodyParagraph();
            p3.Inlines.Add(new Run("- Faixas de temperatura média ambiente (do mês mais frio, em graus Celsius): " + AverageTemperature + "°C"));
            document.Blocks.Add(p3);            
            document.Blocks.Add(CreateBodyParagraph());
        }

        private void AddTitle(Boolean bJustifyTitle, FlowDocument document)
        {
            Paragraph p = CreateTitleParagraph();

            if(bJustifyTitle)
            {
                // Overrides the alignment set by CreateTitleParagraph, so that only the main title
                // can be centred.
                p.TextAlignment = TextAlignment.Justify;
            }
            else
            {
                p.TextAlignment = TextAlignment.Center;
            }

            p.Inlines.Add(new Run("MEMÓRIA DE CÁCULO DE SOLUÇÕES COLETIVAS PARA TRATAMENTO E DESTINAÇÃO FINAL DOS ESGOTOS"));
            document.Blocks.Add(p);
            document.Blocks.Add(CreateBodyParagraph());
        }
        #endregion

        #region Listeners

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(String propertyName)
        {
            // The handler is checked before raising, because there are no subscribers until one is
            // added through the event accessors.
            if (_propertyChanged != null)
            {
                // Modificacao de uma propriedade
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Add method
            add { _propertyChanged += value; }

            // Remove method
            remove { _propertyChanged -= value; }
        }
        #endregion
        
    }
}
