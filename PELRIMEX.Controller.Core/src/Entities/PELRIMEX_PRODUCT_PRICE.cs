    /*
     * Price of a product in one price zone of a library. Equality and hashing use only the zone
     * and product, so two objects for the same zone and product count as one in a set or
     * dictionary, and Price can be edited without changing that.
     */
    using System;
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_PRODUCT_PRICE : IEDITABLE_PRODUCT_PRICE
        {
            #region Constructors

            /// <summary>
            /// This constructor leaves Price at 0 until it is set.
            /// </summary>
            public PELRIMEX_PRODUCT_PRICE(ILIBRARY objLibrary, IPRICE_ZONE objPriceZone, IPRODUCT objProduct)
            {
                Library = objLibrary;
                PriceZone = objPriceZone;
                Product = objProduct;
            }

            public PELRIMEX_PRODUCT_PRICE(ILIBRARY objLibrary, IPRICE_ZONE objPriceZone, IPRODUCT objProduct, double dPrice)
            {
                Library = objLibrary;
                PriceZone = objPriceZone;
                Product = objProduct;
                Price = dPrice;
            }

            #endregion
             
            #region IPRODUCT_PRICE Members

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

            public IPRODUCT Product
            {
                get;
                private set;
            }

            #endregion

            #region IEDITABLE_PRODUCT_PRICE Members

            public double Price
            {
                get;
                set;
            }

            #endregion

            /// <summary>
            /// Zone comparison goes through the zone's own Equals, which for PELRIMEX_PRICE_ZONE
            /// matches numbers ignoring case; Library and Price are ignored. A null zone or product
            /// on the compared object raises NullReferenceException, caught and answered with
            /// false.
            /// </summary>
            public override bool Equals(object objCompared)
            {
                try
                {
                    if (objCompared == null || !(objCompared is IPRODUCT_PRICE))
                    {
                        return false;
                    }

                    IPRODUCT_PRICE objProductPrice = (IPRODUCT_PRICE)objCompared;

                    return objProductPrice.PriceZone.Equals(this.PriceZone) && objProductPrice.Product.Equals(this.Product);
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
            /// Hash combines zone and product, so prices equal under Equals hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    // With both members null the result is (17 * 31) * 31 = 16337; unchecked lets
                    // larger values wrap instead of throwing on overflow.
                    int iHash = 17;
                    iHash = iHash * 31 + (this.PriceZone == null ? 0 : this.PriceZone.GetHashCode());
                    iHash = iHash * 31 + (this.Product == null ? 0 : this.Product.GetHashCode());
                    return iHash;
                }
            }
        }
    }
