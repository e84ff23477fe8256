using System;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    /// <summary>
    /// Implementa a classe de calculo de bomba.
    /// </summary>
    public class OFCHydraulicPumpCalc
    {
        #region [ Atributos ]

        /// <summary>
        /// Consumo diario.
        /// </summary>
        private double _dDailyConsumption;

        /// <summary>
        /// Regime de operação.
        /// </summary>
        private double _dOperationRegime;

        /// <summary>
        /// Diâmetro interno de Sucção.
        /// </summary>
        private double _dSuctionInternalDiameter;

        /// <summary>
        /// Diâmetro interno de Recalque.
        /// </summary>
        private double _dRepressionInternalDiameter;

        /// <summary>
        /// Indica se a funcionalidade é continua.
        /// </summary>
        private bool _bIsContinuous;

        /// <summary>
        /// Instancia de perda total na sucção.
        /// </summary>
        private HeadLossSuction _oHeadLossSuction;

        /// <summary>
        /// Instancia de perda total no recalque.
        /// </summary>
        private HeadLossRepression _oHeadLossRepression;

        /// <summary>
        /// Material na sucção.
        /// </summary>
        private OFCMaterial _oSuctionMaterial;

        /// <summary>
        /// Material na recalque.
        /// </summary>
        private OFCMaterial _oRepressionMaterial;

        /// <summary>
        /// Classe do material.
        /// </summary>
        private OFCMaterialClass _oSuctionMaterialClass;

        /// <summary>
        /// Classe do material.
        /// </summary>
        private OFCMaterialClass _oRepressionMaterialClass;

        /// <summary>
        /// Indica se a sucção é negativa.
        /// </summary>
        private bool _bIsNegativeSuction;

        /// <summary>
        /// Hr.
        /// </summary>
        private double _dHr;

        /// <summary>
        /// Hs.
        /// </summary>
        private double _dHs;


        #endregion

        #region [ Construtor ]

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        public OFCHydraulicPumpCalc()
        {
            InitializeAttributes();
        }

        #endregion

        #region [ Métodos privados ]

        /// <summary>
        /// Serve para inicializar os atributos.
        /// </summary>
        private void InitializeAttributes()
        {
            _dDailyConsumption = 0.00;
            // A default of 24 h makes the discontinuous formulas and the power flow match the
            // continuous case until a regime is set.
            _dOperationRegime = 24.00;
            _bIsContinuous = true;
            // The head-loss objects receive this calculator instance at construction. They must
            // exist before TotalSystemLoss, Hm or the report are read.
            _oHeadLossSuction = new HeadLossSuction(this);
            _oHeadLossRepression = new HeadLossRepression(this);
            _bIsNegativeSuction = false;
            _dHr = 0.00;
            _dHs = 0.00;
        }

        #endregion

        #region [ Propriedades ]

        /// <summary>
        /// Consumo diario.
        /// </summary>
        public double DailyConsumption
        {
            get
            {
                return _dDailyConsumption;
            }
            set
            {
                // Negative consumption is clamped to 0 rather than rejected. All derived flows,
                // diameters and powers then become 0.
                if (value < 0)
                {
                    _dDailyConsumption = 0;
                }
                else
                {
                    _dDailyConsumption = value;
                }
            }
        }

        /// <summary>
        /// Indica se a funcionalidade é contínua.
        /// </summary>
        public bool IsContinuous
        {
            get
            {
                return _bIsContinuous;
            }
            set
            {
                _bIsContinuous = value;
            }
        }

        /// <summary>
        /// Regime de operação
        /// </summary>
        public double OperationRegime
        {
            get
            {
                return _dOperationRegime;
            }
            set
            {
                // The regime is clamped to 0..24 h, one day. At 0 every Q = CD/(Tb·3600) divides
                // by zero, and the guarded results fall back to 0.
                if (value < 0.00)
                {
                    _dOperationRegime = 0.00;
                }
                else
                {
                    if (value > 24.00)
                    {
                        _dOperationRegime = 24.00;
                    }
                    else
                    {
                        _dOperationRegime = value;
                    }
                }
            }
        }

        /// <summary>
        /// Diâmetro comercial da tubulação de sucção.
        /// </summary>
        public double SuctionDiameter
        {
            get
            {
                double dDiameter = 0.00; // Define o diâmetro da medida calculada
                // Picks the suction pipe one commercial size above the discharge pipe. It reads
                // RepressionInternalDiameter, which is only set as a side effect of the
                // RepressionDiameter getter, so RepressionDiameter must be evaluated first or this
                // search runs against a stale or zero value. Find returns the first match in list
                // order, so this is the next size up only if the list is ascending. If nothing
                // matches it returns 0.
                SuctionInternalDiameter = SuctionMaterialClass.InternalDiameters.Find(x => x > RepressionInternalDiameter);

                // Reading RepressionDiameter here recomputes the discharge size and may update
                // RepressionInternalDiameter again. That happens after the internal-diameter
                // search above has already used the old value.
                dDiameter = SuctionMaterialClass.NominalDiameters.Find(x => x > RepressionDiameter);
                // If no larger nominal size exists, Find gives 0 and the suction size falls back
                // to the discharge size rather than reporting 0.
                if (dDiameter <= 0) { dDiameter = RepressionDiameter; }
                // If no larger internal size exists, the nominal value stands in as the internal
                // diameter. The Hazen-Williams line in the report then divides it by 1000 as if it
                // were in millimetres.
                if (SuctionInternalDiameter <= 0) { SuctionInternalDiameter = dDiameter; }
                return dDiameter;
            }
        }



        /// <summary>
        /// Diâmetro comercial da tubulação de recalque.
        /// </summary>
        public double RepressionDiameter
        {
            get
            {
                double dDiameter = 0.00; // Define o diâmetro da medida calculada
                double dInternalDiameter = 0.00;

                if (IsContinuous)
                {
                    // A tubulação tem o funcionamento contínuo.
                    dInternalDiameter = CalcContinuousRepressionDiameter();
                }
                else
                {
                    // A tubulação não tem o funcionamento contínuo.
                    dInternalDiameter = CalcDiscontinuousRepressionDiameter();
                }

                // Rounds the calculated diameter up to the first tabulated internal diameter
                // strictly greater than it, so an exact match still moves to the next entry. With
                // no larger entry, Find returns 0.
                dDiameter = RepressionMaterialClass.InternalDiameters.Find(x => x > dInternalDiameter);
                // Diameters is keyed by internal diameter and yields the nominal size. A 0 from
                // Find is normally not a key, which sends execution to the fallback branch.
                if (RepressionMaterialClass.Diameters.ContainsKey(dDiameter))
                {
                    // This getter has a side effect: RepressionInternalDiameter is set only when a
                    // commercial size is found. SuctionDiameter and the discharge head-loss text
                    // depend on it, so read this property before either of them.
                    RepressionInternalDiameter = dDiameter;
                    dDiameter = RepressionMaterialClass.Diameters[dDiameter];
                }
                else
                {
                    // When no commercial size fits, the raw calculated diameter is returned and
                    // RepressionInternalDiameter keeps whatever it held before.
                    dDiameter = dInternalDiameter; // Manter o calculado(comercial não encontrado)
                }

                return dDiameter;
            }
        }

        /// <summary>
        /// Diâmetro interno da tubulação de sucção.
        /// </summary>
        public double SuctionInternalDiameter
        {
            get
            {
                return _dSuctionInternalDiameter;
            }
            set
            {
                _dSuctionInternalDiameter = value;
            }
        }

        /// <summary>
        /// Diâmetro interno da tubulação de recalque.
        /// </summary>
        public double RepressionInternalDiameter
        {
            get
            {
                return _dRepressionInternalDiameter;
            }
            set
            {
                _dRepressionInternalDiameter = value;
            }
        }

        /// <summary>
        /// Material da tubulação.
        /// </summary>
        public OFCMaterial SuctionMaterial
        {
            get
            {
                return _oSuctionMaterial;
            }
            set
            {
                _oSuctionMaterial = value;
            }
        }

        /// <summary>
        /// Material da tubulação.
        /// </summary>
        public OFCMaterial RepressionMaterial
        {
            get
            {
                return _oRepressionMaterial;
            }
            set
            {
                _oRepressionMaterial = value;
            }
        }

        /// <summary>
        /// Instancia de perda de carga na sucção.
        /// </summary>
        public HeadLossSuction HeadLossSuction
        {
            get
            {
                return _oHeadLossSuction;
            }
            set
            {
                _oHeadLossSuction = value;
            }
        }

        /// <summary>
        /// Instancia de perda de carga no recalque.
        /// </summary>
        public HeadLossRepression HeadLossRepression
        {
            get
            {
                return _oHeadLossRepression;
            }
            set
            {
                _oHeadLossRepression = value;
            }
        }

        /// <summary>
        /// Total de perda na sucção e recalque.
        /// </summary>
        public double TotalSystemLoss
        {
            get
            {
                // Dereferences both head-loss objects. They are created in InitializeAttributes,
                // but the public setters allow null, which would throw here.
                return HeadLossRepression.Delta + HeadLossSuction.Delta;
            }
        }

        /// <summary>
        /// Atributo da classe de material.
        /// </summary>
        public OFCMaterialClass SuctionMaterialClass
        {
            get
            {
                return _oSuctionMaterialClass;
            }
            set
            {
                _oSuctionMaterialClass = value;
            }
        }

        /// <summary>
        /// Atributo da classe de material.
        /// </summary>
        public OFCMaterialClass RepressionMaterialClass
        {
            get
            {
                return _oRepressionMaterialClass;
            }
            set
            {
                _oRepressionMaterialClass = value;
            }
        }

        /// <summary>
        /// Indica se a sucção é negativa.
        /// </summary>
        public bool IsNegativeSuction
        {
            get
            {
                return _bIsNegativeSuction;
            }
            set
            {
                _bIsNegativeSuction = value;
            }
        }

        /// <summary>
        /// Indica se a sucção é positiva.
        /// </summary>
        public bool IsPositiveSuction
        {
            get
            {
                return !IsNegativeSuction;
            }
            set
            {
                // Stored only as the negation of IsNegativeSuction, so the two flags can never
                // disagree.
                IsNegativeSuction = !value;
            }
        }

        /// <summary>
        /// Hr.
        /// </summary>
        public double Hr
        {
            get
            {
                return _dHr;
            }
            set
            {
                _dHr = value;
            }
        }

        /// <summary>
        /// Hs.
        /// </summary>
        public double Hs
        {
            get
            {
                return _dHs;
            }
            set
            {
                _dHs = value;
            }
        }

        /// <summary>
        /// Hg.
        /// </summary>
        public double Hg
        {
            get
            {
                double dHs = 0.00;

                if (IsNegativeSuction)
                {
                    // With negative suction the suction height Hs is subtracted from Hr, and with
                    // positive suction it is added. Example: Hr = 15 and Hs = 3 give Hg = 12 for
                    // negative suction and 18 for positive.
                    dHs = Hr - Hs;
                }
                else
                {
                    dHs = Hr + Hs;
                }

                return dHs;
            }
        }

        /// <summary>
        /// Hm.
        /// </summary>
        public double Hm
        {
            get
            {
                // Total manometric head is the geometric height plus the suction and discharge
                // losses. Each read recomputes the losses from the head-loss objects.
                return Hg + this.TotalSystemLoss;
            }
        }

        /// <summary>
        /// Potência Hidráulica (Watts)
        /// </summary>
        public double PhW
        {
            get
            {
                // Flow in m³/s from the daily volume spread over the operating hours. At the
                // default of 24 h this equals the continuous-operation flow, daily volume / 86400.
                double dQ = this.DailyConsumption / (this.OperationRegime * 60.00 * 60.00); // Q = CD/(Tb*60*60)
                // Ph = γ·Q·Hm with γ = 9806 N/m³. Example: Q ≈ 0.0001157 m³/s and Hm = 20 m give ≈
                // 22.7 W.
                double dResult = 9806.00 * dQ * this.Hm;
                double dReturn = 0.00;

                // An OperationRegime of 0 makes Q infinite or NaN. The power is then reported as 0
                // instead of propagating into the report.
                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dReturn = dResult;
                }

                return dReturn;
            }
        }

        /// <summary>
        /// Potência Hidráulica (cv)
        /// </summary>
        public double PhCv
        {
            get
            {
                double dQ = this.DailyConsumption / (this.OperationRegime * 60.00 * 60.00); // Q = CD/(Tb*60*60)
                // Power in cv uses γ = 1000 kgf/m³ divided by 75. Example: Q ≈ 0.0001157 m³/s and
                // Hm = 20 m give 1000 × 0.0001157 × 20 / 75 ≈ 0.0309 cv.
                double dResult = (1000.00 * dQ * this.Hm) / 75.00;
                double dReturn = 0.00;

                // Same guard as PhW: a zero operating regime yields 0 cv.
                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dReturn = dResult;
                }

                return dReturn;
            }
        }

        #endregion

        #region [ Funções ]

        /// <summary>
        /// Calcula o diâmetro de recalque da tubulação. Baseado na NBR5626 - ABNT(1/1.2).
        /// </summary>
        /// <returns>Diâmetro.(mm)</returns>
        private double CalcContinuousRepressionDiameter()
        {
            double dK = 1.20;
            // Continuous operation always divides by 24 h of seconds (86400), ignoring
            // OperationRegime. Example: 10 m³/day gives Q = 10/86400 ≈ 0.0001157 m³/s.
            double dQ = this.DailyConsumption / (24.00 * 60.00 * 60.00);
            // D = K·√Q in metres, times 1000 for millimetres. Example: 1000 × 1.2 × √0.0001157 ≈
            // 1000 × 1.2 × 0.010758 ≈ 12.9 mm.
            double dResult = 1000.00 * dK * System.Math.Sqrt(dQ);
            double dReturn = 0.00;

            // Only Q is checked, not the result. DailyConsumption is clamped to be non-negative,
            // so the square root cannot produce NaN here.
            if (!double.IsNaN(dQ) && !double.IsNegativeInfinity(dQ) && !double.IsInfinity(dQ) && !double.IsPositiveInfinity(dQ))
            {
                dReturn = dResult;
            }

            return dReturn;
        }

        /// <summary>
        /// Calcula o diâmetro de recalque da tubulação. Baseado na NBR5626 - ABNT(1/1.2).
        /// </summary>
        /// <returns>Diâmetro.(mm)</returns>
        private double CalcDiscontinuousRepressionDiameter()
        {
            // With OperationRegime 0, Q becomes infinity, or NaN for 0/0, and the guard below
            // returns 0. Example: 10 m³/day over 8 h gives Q = 10/28800 ≈ 0.0003472 m³/s.
            double dQ = this.DailyConsumption / (this.OperationRegime * 60.00 * 60.00); // Q = CD/(Tb*60*60)
            // D = 586 · Tb^0.25 · √Q, in millimetres, with Tb in hours. Example: 586 × 8^0.25
            // (≈1.6818) × √0.0003472 (≈0.018634) ≈ 18.4 mm.
            double dResult = 586.00 * System.Math.Pow(OperationRegime, 0.25) * System.Math.Sqrt(dQ);
            double dReturn = 0.00;

            if (!double.IsNaN(dQ) && !double.IsNegativeInfinity(dQ) && !double.IsInfinity(dQ) && !double.IsPositiveInfinity(dQ))
            {
                dReturn = dResult;
            }

            return dReturn;
        }


        #endregion
    }
}
