    /*
     * Price zone of a library, identified by its number and carrying a display name that starts
     * empty.
     */
    using System;
    using PELRIMEX.Core.Entities;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_PRICE_ZONE : IEDITABLE_PRICE_ZONE
        {
            public PELRIMEX_PRICE_ZONE(ILIBRARY objLibrary, string sNumber)
            {
                Library = objLibrary;
                Number = sNumber;
                Name = string.Empty;
            }

            #region IEDITABLE_PRICE_ZONE Members

            public ILIBRARY Library
            {
                get;
                private set;
            }

            /// <summary>
            /// Settable, and Equals and GetHashCode depend on it, so changing it while the zone is
            /// a dictionary key or set member leaves it in the wrong hash bucket.
            /// </summary>
            public string Number
            {
                get;
                set;
            }

            public string Name
            {
                get;
                set;
            }

            #endregion

            /// <summary>
            /// Zones match on number alone, ignoring case, so "Z1" equals "z1" whatever their names
            /// or libraries; a null number on the compared zone raises NullReferenceException,
            /// caught and answered with false.
            /// </summary>
            public override bool Equals(object objCompared)
            {
                try
                {
                    if (objCompared == null || !(objCompared is IPRICE_ZONE))
                    {
                        return false;
                    }

                    IPRICE_ZONE objPriceZone = (IPRICE_ZONE)objCompared;

                    return objPriceZone.Number.Equals(this.Number,
                        StringComparison.InvariantCultureIgnoreCase);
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
            /// Hash of the number ignoring case, so zones equal under Equals share a hash bucket.
            /// </summary>
            public override int GetHashCode()
            {
                return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
            }
        }
    }
