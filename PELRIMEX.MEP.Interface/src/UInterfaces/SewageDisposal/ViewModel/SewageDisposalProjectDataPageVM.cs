/*
 * Binds the project-data inputs and derived results of the shared SewageDisposalCalc for the first
 * wizard page. Each edit is written straight into the calc, and the setter then raises
 * PropertyChanged for every derived value that bindings must re-read. The contribution model
 * switches the calc's EvictionsContribution between two cached objects, one per model, so values
 * entered for one model survive switching away and back. The efficiency and
 * contribution-percentage properties show the calc's fractions as percentages: getters round to
 * four decimals and multiply by 100, and setters round to two decimals and divide by 100. Leaving
 * the page requires the calc to report itself efficient.
 */
using System;
using System.Windows;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using PELRIMEX.Common.Interface.General.Command;
using System.Globalization;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    public class SewageDisposalProjectDataPageVM : SewageDisposalPageBaseVM
    {
        /// <summary>
        /// Each cached object is created, or taken from the calc, on first read and then kept for
        /// the life of this view model.
        /// </summary>
        private ConstructionEvictionsContribution _oConstructionEvictionsContribution;
        private ConsumptionEvictionsContribution _oConsumptionEvictionsContribution;

        /// <summary>
        /// ContributionModel and C read EvictionsContribution without a null check, so a calc that
        /// has none gets the consumption object here, before any binding reads them.
        /// </summary>
        public SewageDisposalProjectDataPageVM(SewageDisposalCalc objCalc)
            : base(objCalc)
        {
            if (_objCalc.EvictionsContribution == null)
            {
                _objCalc.EvictionsContribution = this.ConsumptionEvictionsContribution;
            }
        }

        #region Membros ContributionModel

        public EvictionsContributionModel ContributionModel
        {
            get
            {
                return _objCalc.EvictionsContribution.Model;
            }
            // Only a real change swaps the object: DAILY_CONSUMPTION selects the consumption
            // object and CONSTRUCTION the construction one. Any other value leaves the
            // contribution as it is but still raises the notifications. C and the volume are
            // notified because they come from whichever object the calc now holds.
            set
            {
                if (_objCalc.EvictionsContribution.Model != value)
                {
                    if (value == EvictionsContributionModel.DAILY_CONSUMPTION)
                    {
                        _objCalc.EvictionsContribution = this.ConsumptionEvictionsContribution;
                    }
                    else if (value == EvictionsContributionModel.CONSTRUCTION)
                    {
                        _objCalc.EvictionsContribution = this.ConstructionEvictionsContribution;
                    }
                    OnPropertyChanged("ContributionModel");
                    OnPropertyChanged("C");
                    OnPropertyChanged("UsefulTotalVolume");
                }
            }
        }

        public double C
        {
            get
            {
                // Banker's rounding to two decimals: 1.125 becomes 1.12 and 1.375 becomes 1.38.
                return Math.Round(_objCalc.EvictionsContribution.C, 2, MidpointRounding.ToEven);
            }
        }
        #endregion Membros ContributionModel

        #region Membros ConstructionEvictionsContribution
        public int NumberOfPersons
        {
            get
            {
                return _objCalc.NumberOfPersons;
            }
            // The count is stored on the calc, not on either contribution object, so it applies
            // under both models. Every name raised below is a derived value that bindings re-read
            // after the change.
            set
            {
                _objCalc.NumberOfPersons = value;
                OnPropertyChanged("C");
                OnPropertyChanged("UsefulTotalVolume");
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("PromptComplementEfficiency");
                OnPropertyChanged("PromptTankTypeEfficiency");
                OnPropertyChanged("TankTypeEfficiencyMin");
                OnPropertyChanged("TankTypeEfficiencyMax");
            }
        }

        public ConstructionEvictionsContribution ConstructionEvictionsContribution
        {
            get
            {
                // Reuses the calc's current contribution when it is already of this type, and the
                // is test also rules out null. Otherwise a new object is made, and it reaches the
                // calc only when ContributionModel selects CONSTRUCTION.
                if (_oConstructionEvictionsContribution == null)
                {
                    if (_objCalc.EvictionsContribution is ConstructionEvictionsContribution && _objCalc.EvictionsContribution != null)
                    {
                        _oConstructionEvictionsContribution = (_objCalc.EvictionsContribution as ConstructionEvictionsContribution);
                    }
                    else
                    {
                        _oConstructionEvictionsContribution = new ConstructionEvictionsContribution();
                    }
                }
                return _oConstructionEvictionsContribution;
            }
        }
        #endregion Membros ConstructionEvictionsContribution

        #region Membros ConsumptionEvictionsContribution
        public ConsumptionEvictionsContribution ConsumptionEvictionsContribution
        {
            get
            {
                // Same rule as the construction getter, applied to the consumption object that
                // DAILY_CONSUMPTION selects.
                if (_oConsumptionEvictionsContribution == null)
                {
                    if(_objCalc.EvictionsContribution is ConsumptionEvictionsContribution && _objCalc.EvictionsContribution != null)
                    {
                        _oConsumptionEvictionsContribution = (_objCalc.EvictionsContribution as ConsumptionEvictionsContribution);
                    }
                    else
                    {
                        _oConsumptionEvictionsContribution = new ConsumptionEvictionsContribution();
                    }
                }
                return _oConsumptionEvictionsContribution;
            }
        }

        public string CleanWaterConsumption
        {
            get
            {
                // Shown with two decimals in the UI culture, the same culture the setter parses
                // with.
                return this.ConsumptionEvictionsContribution.CleanWaterConsumption.ToString("F2", System.Globalization.CultureInfo.CurrentUICulture);
            }
            set
            {
                double dValue = 0;

                // Parsed in the UI culture with thousands separators allowed, so under pt-BR the
                // text 1.234,5 gives 1234.5. Text that does not parse leaves the stored value
                // unchanged, but C and the volume are still notified.
                if (Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out dValue))
                {
                    this.ConsumptionEvictionsContribution.CleanWaterConsumption = dValue;
                }

                OnPropertyChanged("C"); 
                OnPropertyChanged("UsefulTotalVolume");
            }
        }

        public string Justification
        {
            get
            {
                return this.ConsumptionEvictionsContribution.Justification;
            }
            set
            {
                this.ConsumptionEvictionsContribution.Justification = value;
            }
        }

        public bool NeedJustification
        {
            get
            {
                // False only while the stored fraction lies strictly between 0.79 and 0.81, so a
                // stored 0.80 needs no justification while 0.75 or 0.85 does.
                return (this.ConsumptionEvictionsContribution.EvictionsContributionPercentage > 0.79 && this.ConsumptionEvictionsContribution.EvictionsContributionPercentage < 0.81) ? false : true;
            }
        }


        public double EvictionsContributionPercentage
        {
            get
            {
                // The fraction is rounded to four decimals before it is scaled: 0.123456 becomes
                // 0.1235 and shows as about 12.35.
                return Math.Round(this.ConsumptionEvictionsContribution.EvictionsContributionPercentage, 4, MidpointRounding.ToEven) * 100;
            }
            set
            {
                // The entered percentage is rounded to two decimals and stored as a fraction, so
                // 80.456 becomes 80.46 and is stored as 0.8046. NeedJustification and
                // Justification are notified because the justification check reads this value.
                double dPercentage = Math.Round(value, 2, MidpointRounding.ToEven);
                this.ConsumptionEvictionsContribution.EvictionsContributionPercentage = dPercentage / 100;
                OnPropertyChanged("C");
                OnPropertyChanged("UsefulTotalVolume");
                OnPropertyChanged("NeedJustification");
                OnPropertyChanged("Justification");
            }
        }
        #endregion Membros ConsumptionEvictionsContribution

        #region Membros ConstructionEvictionsContribution

        public EvictionsContributionType ConstructionBuildingType
        {
            get
            {
                return this.ConstructionEvictionsContribution.Type;
            }
            set
            {
                // Written to the cached construction object even while the consumption model is
                // active, because C reads only the object the calc currently holds.
                ConstructionEvictionsContribution.Type = value;
                OnPropertyChanged("C");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }
        #endregion Membros ConstructionEvictionsContribution

       

        public double AverageTemperature
        {
            get
            {
                return Math.Round(_objCalc.AverageTemperature, 2, System.MidpointRounding.ToEven);
            }
            set
            {
                // The getter rounds to two decimals, but the value is stored as entered, so the
                // prompt checks below compare the unrounded temperature.
                _objCalc.AverageTemperature = value;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("PromptComplementEfficiency");
                OnPropertyChanged("PromptTankTypeEfficiency");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }

        public SepticTankType SepticTankType
        {
            get
            {
                return _objCalc.SepticTankType;
            }
            set
            {
                _objCalc.SepticTankType = value;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("PromptComplementEfficiency");
                OnPropertyChanged("PromptTankTypeEfficiency");
                OnPropertyChanged("TankTypeEfficiencyMin");
                OnPropertyChanged("TankTypeEfficiencyMax");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }
        public ComplementOfTreatment ComplementOfTreatment
        {
            get
            {
                return _objCalc.ComplementOfTreatment;
            }
            set
            {
                // Besides the efficiency values, this choice decides PromptComplementEfficiency.
                // With NO_COMPLEMENT, it also makes the wizard skip the complementary-treatment
                // page.
                _objCalc.ComplementOfTreatment = value;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("PromptComplementEfficiency"); 
                OnPropertyChanged("PromptTankTypeEfficiency");
                OnPropertyChanged("ComplementEfficiencyMin");
                OnPropertyChanged("ComplementEfficiencyMax");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }
        public SewageDisposalType SewageDisposalType
        {
            get
            {
                return _objCalc.SewageDisposalType;
            }
            set
            {
                _objCalc.SewageDisposalType = value;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("PromptComplementEfficiency");
                OnPropertyChanged("PromptTankTypeEfficiency");
            }
        }
        public double SystemEfficiency
        {
            get
            {
                // Banker's rounding at four decimals, then scaled: an efficiency of 0.712345
                // becomes 0.7123 and shows as about 71.23.
                return Math.Round(_objCalc.Efficiency, 4, MidpointRounding.ToEven) * 100;
            }
        }

        public double ComplementEfficiency
        {
            get
            {
                return Math.Round(_objCalc.ComplementEfficiency, 4, MidpointRounding.ToEven) * 100;
            }
            set
            {
                // Same conversion as EvictionsContributionPercentage: an entry of 72.5 is stored
                // as 0.725.
                double dPercentage = Math.Round(value, 2, MidpointRounding.ToEven);
                _objCalc.ComplementEfficiency = dPercentage / 100;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }

        public double TankTypeEfficiency
        {
            get
            {
                return Math.Round(_objCalc.TankTypeEfficiency, 4, MidpointRounding.ToEven) * 100;
            }
            set
            {
                double dPercentage = Math.Round(value, 2, MidpointRounding.ToEven);
                _objCalc.TankTypeEfficiency = dPercentage / 100;
                OnPropertyChanged("SystemEfficiency");
                OnPropertyChanged("EfficiencyVisib");
                OnPropertyChanged("UsefulTotalVolume");
            }
        }
        
        public bool PromptComplementEfficiency
        {
            get
            {
                // Both temperature bounds are exclusive, so a value equal to either limit gives
                // false, and the anaerobic filter must also be the chosen complement.
                return _objCalc.AverageTemperature > SewageDisposalCalc.ComplementAverageTemperaturMin &&
                       _objCalc.AverageTemperature < SewageDisposalCalc.ComplementAverageTemperaturMax &&
                       _objCalc.ComplementOfTreatment == ComplementOfTreatment.ANAEROBIC_FILTER;
            }
        }
        

        public bool PromptTankTypeEfficiency
        {
            get
            {
                // Exclusive bounds here as well, with no condition on which tank type is chosen.
                return (_objCalc.AverageTemperature > SewageDisposalCalc.TankTypeAverageTemperaturMin &&
                        _objCalc.AverageTemperature < SewageDisposalCalc.TankTypeAverageTemperaturMax);
            }
        }

        public double TankTypeEfficiencyMin
        {
            get
            {
                // Unlike the efficiency getters, the fraction is scaled first and then rounded to
                // two decimals, so 0.4 gives 40.
                return Math.Round((_objCalc.TankTypeEfficiencyMin * 100),2,System.MidpointRounding.ToEven);
            }
        }

        public double TankTypeEfficiencyMax
        {
            get
            {
                return Math.Round((_objCalc.TankTypeEfficiencyMax * 100), 2, System.MidpointRounding.ToEven);
            }
        }

        public double ComplementEfficiencyMin
        {
            get
            {
                // Read from static members of the calc class, so these bounds do not depend on the
                // calc instance.
                return Math.Round((SewageDisposalCalc.ComplementEfficiencyMin * 100), 2, System.MidpointRounding.ToEven);
            }
        }

        public double ComplementEfficiencyMax
        {
            get
            {
                return Math.Round((SewageDisposalCalc.ComplementEfficiencyMax * 100), 2, System.MidpointRounding.ToEven);
            }
        }
     

        public Visibility EfficiencyVisib
        {
            get
            {
                // Visible when the calc is not efficient; Hidden, unlike Collapsed, keeps the
                // element's layout space while it is not shown.
                return (!_objCalc.IsEfficient ? Visibility.Visible : Visibility.Hidden);
            }
        }

        #region Membros Dimensoes - 4.2
        /// <summary>
        /// The dimension results in this region are read-only. They are rounded to two decimals,
        /// except THours, which is passed through as an integer.
        /// </summary>
        public double L
        {
            get
            {
                return Math.Round(_objCalc.L, 2, System.MidpointRounding.ToEven);
            }
        }

        public double TDays
        {
            get
            {
                return Math.Round(_objCalc.TDays, 2, System.MidpointRounding.ToEven);
            }
        }

        public int THours
        {
            get
            {
                return _objCalc.THours;
            }
        }
        public int CleaningInterval
        {
            get
            {
                return _objCalc.CleaningInterval;
            }
            set
            {
                _objCalc.CleaningInterval = value;
                OnPropertyChanged("UsefulTotalVolume");
            }
        }

        public double K
        {
            get
            {
                return Math.Round(_objCalc.K, 2, System.MidpointRounding.ToEven);
            }
        }

        public double UsefulTotalVolume
        {
            get
            {
                return Math.Round(_objCalc.UsefulTotalVolume, 2, System.MidpointRounding.ToEven);
            }
        }
        #endregion Membros Dimensoes - 4.2
        #region Membros vista

        public override string DisplayName
        {
            get{ return "Dados do Projeto";}
        }
        #endregion Membros vista

        internal override bool CheckMessage()
        {
            // The wizard calls this before leaving the page. It returns the calc's IsEfficient, so
            // Next is blocked with the warning box whenever the calc is not efficient, the same
            // condition that makes the EfficiencyVisib element visible.
            return this._objCalc.IsEfficient;
        }
        
    }
}
