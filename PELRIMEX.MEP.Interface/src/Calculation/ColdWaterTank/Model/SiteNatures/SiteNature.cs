/*
 * Models the kinds of site used to size a cold water tank. Each concrete subclass turns its own
 * input counts into a Capacity figure, and most of them multiply by the per-unit quantity Q held
 * in the abstract base. The base clamps Q into the range MinQ to MaxQ when it is read, but only
 * when AskQ is set, and it writes the clamped value back. SiteNatureFactory returns null for a
 * null or empty name; otherwise it builds the subclass picked by the SiteNatureType and stores the
 * name on it. The Sentence and Element strings are kept next to the numbers but take no part in
 * any Capacity calculation here.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures
{
    /// <summary>
    /// Abstract base for every site kind, holding the state they share: type, name, the Q value and
    /// its bounds, and whether Q is asked for. Subclasses supply only the Capacity override.
    /// </summary>
    public abstract class ISiteNature : IDailyUse
    {
        private SiteNatureType _eSiteNatureType;
        private string _sName;
        private bool _bAskQ;
        private int _iQ;
        private int _iMaxQ;
        private int _iMinQ;

        /// <summary>
        /// Type and AskQ are fixed here and have no setters, so a site cannot change kind later. Q,
        /// MinQ and MaxQ all start at 0, so with AskQ set, Q reads as 0 until a range is given.
        /// </summary>
        public ISiteNature(SiteNatureType eSiteNatureType, bool bAskQ)
        {
            this._eSiteNatureType = eSiteNatureType;
            this._bAskQ           = bAskQ;
            this.Name   = string.Empty;
            this.Q      = 0;
            this.MaxQ   = 0;
            this.MinQ   = 0;
        }

        public SiteNatureType Type
        {
            get { return this._eSiteNatureType; }
        }

        public string Name
        {
            get { return this._sName; }
            set { this._sName = value; }
        }

        /// <summary>
        /// Reading Q can change the stored value, so a later change to MinQ or MaxQ does not
        /// restore an out-of-range value that was already clamped on an earlier read.
        /// </summary>
        public int Q
        {
            get
            {
                // MinQ is checked before MaxQ. For example, with MinQ 100, MaxQ 200 and a stored
                // 250, the read returns 200 and stores 200. If MinQ exceeds MaxQ, a value below
                // MinQ becomes MinQ. When AskQ is false, the raw stored value is returned
                // unchanged.
                if ( (this._iQ < this.MinQ) && (this.AskQ == true) )
                {
                    this._iQ = this.MinQ;
                }
                else if ( (this._iQ > this.MaxQ) && (this.AskQ == true) )
                {
                    this._iQ = this.MaxQ;
                }

                return this._iQ;
            }
            set { this._iQ = value; }
        }

        public int MaxQ
        {
            get { return this._iMaxQ; }
            set { this._iMaxQ = value; }
        }

        public int MinQ
        {
            get { return this._iMinQ; }
            set { this._iMinQ = value; }
        }

        /// <summary>
        /// Every subclass reports the SITE_NATURE calculation mode through this single override.
        /// </summary>
        public override DailyUseCalcMode DailyUseCalcMode
        {
            get { return DailyUseCalcMode.SITE_NATURE; }
        }

        public override bool AskQ
        {
            get { return this._bAskQ; }
        }
    }

    /// <summary>
    /// Capacity for a building of identical apartments, scaled by apartments per floor times floor
    /// count.
    /// </summary>
    public class ApartmentBuilding : ISiteNature
    {
        private bool _bIsLuxury;
        private int _iMaidBedroomsByApartments;
        private int _iBedroomsByApartments;
        private int _iApartmentsByFloor;
        private int _iFloorCount;
        private string _sMaidBedroomsSentence;
        private string _sBedroomsSentence;
        private string _sApartmentsByFloorSentence;
        private string _sFloorCountSentence;

        public ApartmentBuilding(SiteNatureType eSiteNatureType, bool bAskQ) : base(eSiteNatureType, bAskQ)
        {
            this.IsLuxury                    = false;
            this.MaidBedroomsByApartments    = 0;
            this._iBedroomsByApartments      = 0;
            this.ApartmentsByFloor           = 0;
            this.FloorCount                  = 0;
            this.MaidBedroomsSentence        = string.Empty;
            this.BedroomsSentence            = string.Empty;
            this._sApartmentsByFloorSentence = string.Empty;
            this._sFloorCountSentence        = string.Empty;
        }

        public int MaidBedroomsByApartments
        {
            get { return this._iMaidBedroomsByApartments; }
            set { this._iMaidBedroomsByApartments = value; }
        }

        public int BedroomsByApartments
        {
            get { return this._iBedroomsByApartments; }
            set { this._iBedroomsByApartments = value; }
        }

        public int ApartmentsByFloor
        {
            get { return this._iApartmentsByFloor; }
            set { this._iApartmentsByFloor = value; }
        }

        public int FloorCount
        {
            get { return this._iFloorCount; }
            set { this._iFloorCount = value; }
        }

        public bool IsLuxury
        {
            get { return this._bIsLuxury; }
            set { this._bIsLuxury = value; }
        }

        public string MaidBedroomsSentence
        {
            get { return this._sMaidBedroomsSentence; }
            set { this._sMaidBedroomsSentence = value; }
        }

        public string BedroomsSentence
        {
            get { return this._sBedroomsSentence; }
            set { this._sBedroomsSentence = value; }
        }

        public string ApartmentsByFloorSentence
        {
            get { return this._sApartmentsByFloorSentence; }
            set { this._sApartmentsByFloorSentence = value; }
        }

        public string FloorCountSentence
        {
            get { return this._sFloorCountSentence; }
            set { this._sFloorCountSentence = value; }
        }

        /// <summary>
        /// Luxury buildings use Q per bedroom, while other buildings use a fixed 200 per bedroom
        /// doubled and ignore Q. Maid bedrooms always use a fixed 200.
        /// </summary>
        public override double Capacity
        {
            get
            {
                double dCapacity = 0;

                if (this._bIsLuxury == true)
                {
                    // Example: 4 apartments per floor, 5 floors, 3 bedrooms, 1 maid bedroom and Q
                    // of 250 give 20*3*250 + 20*1*200 = 15000 + 4000 = 19000.
                    dCapacity = (this.ApartmentsByFloor * this.FloorCount *
                                 this.BedroomsByApartments * this.Q) + (this.ApartmentsByFloor * this.FloorCount *
                                 this.MaidBedroomsByApartments * 200);
                }
                else
                {
                    // The same inputs without luxury give 2*20*3*200 + 20*1*200 = 24000 + 4000 =
                    // 28000, whatever Q is.
                    dCapacity = (2 * this.ApartmentsByFloor * this.FloorCount *
                                 this.BedroomsByApartments * 200) + (this.ApartmentsByFloor * this.FloorCount *
                                 this.MaidBedroomsByApartments * 200);
                }

                return dCapacity;
            }
        }
    }

    /// <summary>
    /// Capacity for a single dwelling, built from its own bedroom counts.
    /// </summary>
    public class Residence : ISiteNature
    {
        private bool _bIsLuxury;
        private int _iMaidBedrooms;
        private int _iBedrooms;
        private string _sMaidBedroomsSentence;
        private string _sBedroomsSentence;

        public Residence(SiteNatureType eSiteNatureType, bool bAskQ) : base(eSiteNatureType, bAskQ)
        {
            this.IsLuxury               = false;
            this.MaidBedrooms           = 0;
            this.Bedrooms               = 0;
            this.MaidBedroomsSentence   = string.Empty;
            this.BedroomsSentence       = string.Empty;
        }

        public bool IsLuxury
        {
            get { return this._bIsLuxury; }
            set { this._bIsLuxury = value; }
        }

        public int MaidBedrooms
        {
            get { return this._iMaidBedrooms; }
            set { this._iMaidBedrooms = value; }
        }

        public int Bedrooms
        {
            get { return this._iBedrooms; }
            set { this._iBedrooms = value; }
        }

        public string MaidBedroomsSentence
        {
            get { return this._sMaidBedroomsSentence; }
            set { this._sMaidBedroomsSentence = value; }
        }

        public string BedroomsSentence
        {
            get { return this._sBedroomsSentence; }
            set { this._sBedroomsSentence = value; }
        }

        public override double Capacity
        {
            // Each bedroom counts twice and each maid bedroom once, all times Q. Example: 3
            // bedrooms, 1 maid bedroom and Q of 150 give (6 + 1) * 150 = 1050.
            get { return ( (2 * this.Bedrooms) + (this.MaidBedrooms) ) * this.Q; }
        }
    }

    /// <summary>
    /// Capacity from a single decimal quantity P, adjusted by Factor and then scaled by Q.
    /// </summary>
    public class SimpleDouble : ISiteNature
    {
        private double _dP;
        private double _dFactor;
        private string _sPSentence;
        private string _sPElement;
        private bool _bIsFactorReverse;

        public SimpleDouble(SiteNatureType eSiteNatureType, bool bAskQ) : base(eSiteNatureType, bAskQ)
        {
            this._dP               = 0;
            // Factor starts at 1, so until it is set, both branches of Capacity give P times Q.
            this._dFactor          = 1;
            this.PSentence         = string.Empty;
            this.PElement          = string.Empty;
            this.IsFactorReverse   = false;
        }

        public double P
        {
            get { return this._dP; }
            set { this._dP = value; }
        }

        public double Factor
        {
            get { return this._dFactor; }
            set { this._dFactor = value; }
        }

        public string PSentence
        {
            get { return this._sPSentence; }
            set { this._sPSentence = value; }
        }

        public string PElement
        {
            get { return this._sPElement; }
            set { this._sPElement = value; }
        }

        public bool IsFactorReverse
        {
            get { return this._bIsFactorReverse; }
            set { this._bIsFactorReverse = value; }
        }

        public override double Capacity
        {
            get
            {
                double dCapacity = 0;

                // When IsFactorReverse is true, Factor multiplies P; otherwise it divides P.
                // Example with P 500, Factor 10 and Q 2: the reverse branch gives 10000, and the
                // other gives 100.
                if (this.IsFactorReverse == true)
                {
                    dCapacity = this.P * this.Factor * this.Q;
                }
                else
                {
                    dCapacity = this.P / this.Factor * this.Q;
                }
                
                return dCapacity;
            }
        }
    }

    /// <summary>
    /// Capacity from a single whole-number quantity P times Q.
    /// </summary>
    public class SimpleInteger : ISiteNature
    {
        private int _iP;
        private string _sPSentence;
        private string _sPElement;

        public SimpleInteger(SiteNatureType eSiteNatureType, bool bAskQ) : base(eSiteNatureType, bAskQ)
        {
            this.P          = 0;
            this.PSentence  = string.Empty;
            this._sPElement = string.Empty;
        }

        public int P
        {
            get { return this._iP; }
            set { this._iP = value; }
        }

        public string PSentence
        {
            get { return this._sPSentence; }
            set { this._sPSentence = value; }
        }

        public string PElement
        {
            get { return this._sPElement; }
            set { this._sPElement = value; }
        }

        public override double Capacity
        {
            // The product is computed as an int and only then widened to double for the return.
            get { return this.P * this.Q; }
        }
    }

    public class SiteNatureFactory
    {
        /// <summary>
        /// Public entry point. A null or empty name returns null before the type is examined.
        /// </summary>
        public static ISiteNature CreateSiteNature(string sSiteNatureName, bool bAskQ, SiteNatureType eSiteNatureType)
        {
            ISiteNature objSiteNature = null;

            if ( (sSiteNatureName == null) || (sSiteNatureName == string.Empty) )
            {
                return objSiteNature;
            }

            objSiteNature = CreateSiteNature(eSiteNatureType, bAskQ);
            // The name is set after construction because every constructor leaves Name empty.
            objSiteNature.Name = sSiteNatureName;

            return objSiteNature;
        }

        /// <summary>
        /// Maps each handled SiteNatureType to its subclass. Any other value leaves the result
        /// null.
        /// </summary>
        private static ISiteNature CreateSiteNature(SiteNatureType eSiteNatureType, bool bAskQ)
        {
            ISiteNature objSiteNature = null;

            switch (eSiteNatureType)
            {
                case SiteNatureType.SIMPLE_INTEGER:
                    objSiteNature = new SimpleInteger(eSiteNatureType, bAskQ);
                    break;

                case SiteNatureType.SIMPLE_DOUBLE:
                    objSiteNature = new SimpleDouble(eSiteNatureType, bAskQ);
                    break;

                case SiteNatureType.APARTMENT_BUILDING:
                    objSiteNature = new ApartmentBuilding(eSiteNatureType, bAskQ);
                    break;

                case SiteNatureType.RESIDENCE:
                    objSiteNature = new Residence(eSiteNatureType, bAskQ);
                    break;

                case SiteNatureType.SLAUGHTERHOUSE:
                    objSiteNature = new Slaughterhouse(eSiteNatureType, bAskQ);
                    break;

                default:

                    break;
            }

            return objSiteNature;
        }
    }

    /// <summary>
    /// Capacity for a site with large and small animals. It uses fixed per-animal quantities
    /// instead of the base Q.
    /// </summary>
    internal class Slaughterhouse : ISiteNature
    {
        private int     _iLargeAnimal;
        private int     _iSmallAnimal;
        private     string  _sLargeAnimalSentence;
        private     string  _sSmallAnimalSentence;

        public Slaughterhouse(SiteNatureType eSiteNatureType, bool bAskQ) : base(eSiteNatureType, bAskQ)
        {
            this.LargeAnimal       = 0;
            this.SmallAnimal       = 0;
            this.LargeAnimalSentence   = string.Empty;
            this.SmallAnimalSentence   = string.Empty;
        }

        public int LargeAnimal
        {
            get { return this._iLargeAnimal; }
            set { this._iLargeAnimal = value; }
        }

        public int SmallAnimal
        {
            get { return this._iSmallAnimal; }
            set { this._iSmallAnimal = value; }
        }

        public string LargeAnimalSentence
        {
            get { return this._sLargeAnimalSentence; }
            set { this._sLargeAnimalSentence = value; }
        }

        public string SmallAnimalSentence
        {
            get { return this._sSmallAnimalSentence; }
            set { this._sSmallAnimalSentence = value; }
        }

        public int Q1
        {
            // Fixed quantity per large animal. It has no setter, so MinQ, MaxQ and AskQ have no
            // effect on it.
            get { return 300; }
        }

        public int Q2
        {
            get { return 150; }
        }

        public override double Capacity
        {
            // Casting to double before multiplying keeps the arithmetic in floating point.
            // Example: 10 large and 20 small animals give 10*300 + 20*150 = 6000.
            get { return ((double)this.LargeAnimal * this.Q1) + ((double)this.SmallAnimal * this.Q2); }
        }
    }
}
