    /*
     * Price of one option within an option group for a price zone, with a flag telling whether the
     * value is a percentage. Identity is the option, group and zone: Equals and GetHashCode use
     * only these three, so Price and IsPercentage can change without affecting equality or
     * hashing, and Library plays no part.
     */
    using System;
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_OPTION_PRICE : IEDITABLE_OPTION_PRICE
        {
            public PELRIMEX_OPTION_PRICE(ILIBRARY objLibrary, IPRICE_ZONE objPriceZone, IOPTION_GROUP objGroup, IOPTION objOption)
            {
                this.Library = objLibrary;
                this.PriceZone = objPriceZone;
                this.Group = objGroup;
                this.Option = objOption;
            }

            #region IEDITABLE_OPTION_PRICE Members

            /// <summary>
            /// Price and IsPercentage start at 0 and false, since the constructor does not set
            /// them.
            /// </summary>
            public double Price
            {
                get;
                set;
            }

            public bool IsPercentage
            {
                get;
                set;
            }

            #endregion

            #region IOPTION_PRICE Members

            public ILIBRARY Library
            {
                get;
                private set;
            }

            public IPRICE_ZONE PriceZone
            {
                get;
                private set;
            }

            public IOPTION_GROUP Group
            {
                get;
                private set;
            }

            public IOPTION Option
            {
                get;
                private set;
            }

            #endregion

            /// <summary>
            /// Equal when the other object is an option price with equal option, group and zone. A
            /// null member on the compared object raises NullReferenceException, which is caught
            /// and answered with false.
            /// </summary>
            public override bool Equals(object objCompared)
            {
                try
                {
                    if(objCompared == null || !(objCompared is IOPTION_PRICE))
                    {
                        return false;
                    }

                    IOPTION_PRICE objOptionPrice = (IOPTION_PRICE)objCompared;

                    return objOptionPrice.Option.Equals(this.Option) &&
                        objOptionPrice.Group.Equals(this.Group) &&
                        objOptionPrice.PriceZone.Equals(this.PriceZone);
                }
                catch (NullReferenceException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }

            /// <summary>
            /// Hash combines option, group and zone, so objects equal under Equals hash alike in
            /// dictionaries and hash sets.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    // With all three members null the result is ((17 * 31) * 31) * 31 = 506447;
                    // unchecked lets larger values wrap instead of throwing on overflow.
                    int iHash = 17;
                    iHash = iHash * 31 + (this.Option == null ? 0 : this.Option.GetHashCode());
                    iHash = iHash * 31 + (this.Group == null ? 0 : this.Group.GetHashCode());
                    iHash = iHash * 31 + (this.PriceZone == null ? 0 : this.PriceZone.GetHashCode());
                    return iHash;
                }
            }
        }
    }
