/*
 * Supplies sewage contribution parameters for each building type through a static table. The table
 * maps each EvictionsContributionType to a unit, an occupation, a C value and an Lf value, using
 * switch statements. Two concrete contributions build on it. The consumption-based one derives C
 * from a percentage of clean water consumption and fixes Lf at 1. The construction-based one looks
 * up C, Lf, Occupation and Unit in the table every time they are read, using its stored type.
 * Changing Type therefore updates all four at once.
 */
using System;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public static class EvictionsContributionTable
    {
        /// <summary>
        /// Restaurants count per MEAL, cinemas per PLACE, public bathrooms per SANITARY_BASIN, and
        /// the other listed types per PERSON. A value not in the switch falls through to PERSON.
        /// </summary>
        public static EvictionsContributionUnit Unit(EvictionsContributionType eType)
        {
            switch (eType)
            {
                case EvictionsContributionType.HIGH_STANDARD_RESIDENCE:
                case EvictionsContributionType.MEAN_STANDARD_RESIDENCE:
                case EvictionsContributionType.LOW_STANDARD_RESIDENCE:
                case EvictionsContributionType.HOTEL:
                case EvictionsContributionType.ACCOMMODATION:
                case EvictionsContributionType.FACTORY:
                case EvictionsContributionType.OFFICE:
                case EvictionsContributionType.PUBLIC_BUILDING:
                case EvictionsContributionType.SCHOOL:
                case EvictionsContributionType.BAR:
                    {
                        return EvictionsContributionUnit.PERSON;
                    }
                case EvictionsContributionType.RESTAURANT:
                    {
                        return EvictionsContributionUnit.MEAL;
                    }
                case EvictionsContributionType.CINEMA:
                    {
                        return EvictionsContributionUnit.PLACE;
                    }
                case EvictionsContributionType.PUBLIC_BATHROOM:
                    {
                        return EvictionsContributionUnit.SANITARY_BASIN;
                    }
            }
            return EvictionsContributionUnit.PERSON;
        }

        /// <summary>
        /// Residences, hotels and accommodation are PERMANENT, and the remaining listed types are
        /// TEMPORARY. An unlisted value falls through to PERMANENT.
        /// </summary>
        public static OccupationType Occupation(EvictionsContributionType eType)
        {
            switch (eType)
            {
                case EvictionsContributionType.HIGH_STANDARD_RESIDENCE:
                case EvictionsContributionType.MEAN_STANDARD_RESIDENCE:
                case EvictionsContributionType.LOW_STANDARD_RESIDENCE:
                case EvictionsContributionType.HOTEL:
                case EvictionsContributionType.ACCOMMODATION:
                    {
                        return OccupationType.PERMANENT;
                    }
                case EvictionsContributionType.FACTORY:
                case EvictionsContributionType.OFFICE:
                case EvictionsContributionType.PUBLIC_BUILDING:
                case EvictionsContributionType.SCHOOL:
                case EvictionsContributionType.BAR:
                case EvictionsContributionType.RESTAURANT:
                case EvictionsContributionType.CINEMA:
                case EvictionsContributionType.PUBLIC_BATHROOM:
                    {
                        return OccupationType.TEMPORARY;
                    }
            }
            return OccupationType.PERMANENT;
        }

        /// <summary>
        /// Several types share a value, for example LOW_STANDARD_RESIDENCE and HOTEL both give
        /// 100.0. A type missing from the switch keeps the initial 0.0.
        /// </summary>
        public static double C(EvictionsContributionType eType)
        {
            double dRet = 0.0;
            switch (eType)
            {
                case EvictionsContributionType.HIGH_STANDARD_RESIDENCE:
                    dRet = 160.0;
                    break;
                case EvictionsContributionType.MEAN_STANDARD_RESIDENCE:
                    dRet = 130.0;
                    break;
                case EvictionsContributionType.LOW_STANDARD_RESIDENCE:
                case EvictionsContributionType.HOTEL:
                    dRet = 100.0;
                    break;
                case EvictionsContributionType.ACCOMMODATION:
                    dRet = 80.0;
                    break;
                case EvictionsContributionType.FACTORY:
                    dRet = 70.0;
                    break;
                case EvictionsContributionType.OFFICE:
                case EvictionsContributionType.PUBLIC_BUILDING:
                case EvictionsContributionType.SCHOOL:
                    dRet = 50.0;
                    break;
                case EvictionsContributionType.BAR:
                    dRet = 6.0;
                    break;
                case EvictionsContributionType.RESTAURANT:
                    dRet = 25.0;
                    break;
                case EvictionsContributionType.CINEMA:
                    dRet = 2.0;
                    break;
                case EvictionsContributionType.PUBLIC_BATHROOM:
                    dRet = 480.0;
                    break;
            }
            return dRet;
        }

        /// <summary>
        /// Residential types give 1.0, and PUBLIC_BATHROOM gives 4.0. An unlisted type returns 0.0,
        /// like C.
        /// </summary>
        public static double Lf(EvictionsContributionType eType)
        {
            double dRet = 0.0;
            switch (eType)
            {
                case EvictionsContributionType.HIGH_STANDARD_RESIDENCE:
                case EvictionsContributionType.MEAN_STANDARD_RESIDENCE:
                case EvictionsContributionType.LOW_STANDARD_RESIDENCE:
                case EvictionsContributionType.HOTEL:
                case EvictionsContributionType.ACCOMMODATION:
                    dRet = 1.0;
                    break;
                case EvictionsContributionType.FACTORY:
                    dRet = 0.3;
                    break;
                case EvictionsContributionType.OFFICE:
                case EvictionsContributionType.PUBLIC_BUILDING:
                case EvictionsContributionType.SCHOOL:
                    dRet = 0.2;
                    break;
                case EvictionsContributionType.BAR:
                case EvictionsContributionType.RESTAURANT:
                    dRet = 0.1;
                    break;
                case EvictionsContributionType.CINEMA:
                    dRet = 0.02;
                    break;
                case EvictionsContributionType.PUBLIC_BATHROOM:
                    dRet = 4.0;
                    break;
            }
            return dRet;
        }
    }

    /// <summary>
    /// Contribution whose C comes from measured clean water consumption instead of the
    /// building-type table.
    /// </summary>
    public class ConsumptionEvictionsContribution: EvictionsContribution
    {
        private double _dEvictionsContributionPercentage;
        private double _dCleanWaterConsumption;
        private string _sJustification;

        public ConsumptionEvictionsContribution(): base(EvictionsContributionModel.DAILY_CONSUMPTION)
        {
            // Defaults the percentage to 0.8, which falls inside the window where Justification
            // reads as empty.
            _dEvictionsContributionPercentage = 0.8;
            _dCleanWaterConsumption = 0.0;
        }

        public double EvictionsContributionPercentage
        {
            get { return _dEvictionsContributionPercentage; }
            set { _dEvictionsContributionPercentage = value; }
        }
        public double CleanWaterConsumption
        {
            get { return _dCleanWaterConsumption; }
            set { _dCleanWaterConsumption = value; }
        }
        public string Justification
        {
            get { 
                string sRet = string.Empty;
                // The stored justification is returned only when the percentage is at or below
                // 0.79 or at or above 0.81. With 0.8 the getter gives an empty string. With 0.75
                // it gives whatever was set, which may be null.
                if (_dEvictionsContributionPercentage <= 0.79 || _dEvictionsContributionPercentage >= 0.81)
                { 
                    sRet = _sJustification;
                }
                return sRet;
            }
            set { _sJustification = value; }
        }

        public override double C
        {
            // For example, 0.8 × 200 clean water consumption gives C = 160.
            get { return EvictionsContributionPercentage * CleanWaterConsumption; }
        }
        public override double Lf
        {
            // Always 1.0, whatever the consumption values.
            get { return 1.0; }
        }
    }
    /// <summary>
    /// Contribution whose C, Lf, Occupation and Unit all come from EvictionsContributionTable for
    /// its stored type.
    /// </summary>
    public class ConstructionEvictionsContribution : EvictionsContribution
    {
        private EvictionsContributionType _eType;

        /// <summary>
        /// Leaves _eType at the enum's default value until Type is set.
        /// </summary>
        public ConstructionEvictionsContribution() : base(EvictionsContributionModel.CONSTRUCTION)
        {
        }
        public ConstructionEvictionsContribution(EvictionsContributionType eType)
            : base(EvictionsContributionModel.CONSTRUCTION)
        {
            _eType = eType;
        }

        public override double C
        {
            // Table lookup on every read, so setting Type changes C, Lf, Occupation and Unit
            // together.
            get { return EvictionsContributionTable.C(_eType); }
        }
        public override double Lf
        {
            get { return EvictionsContributionTable.Lf(_eType); }
        }
        public EvictionsContributionType Type
        {
            get { return _eType; }
            set { _eType = value; }
        }
        public OccupationType Occupation
        {
            get { return EvictionsContributionTable.Occupation(_eType); }
        }
        public EvictionsContributionUnit Unit
        {
            get { return EvictionsContributionTable.Unit(_eType); }
        }
    }
}
