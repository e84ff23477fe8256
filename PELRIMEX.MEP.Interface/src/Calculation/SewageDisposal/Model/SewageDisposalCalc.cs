using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
                return (FalseBottom == EnFalseBottom.USE) ? 1.2d : _dFilterBedTotalHeight;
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
                return (FalseBottom == EnFalseBottom.USE) ? FilterBedTotalHeight / 2 : FilterBedTotalHeight;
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
                return (FalseBottom == EnFalseBottom.USE) ? NozzleNumber : 8;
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
            get { return 0.025d; }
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
