using PELRIMEX.Core.Entities;
using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// XML Option Price entity
	/// </summary>
	internal class XmlOptionPrice: IEDITABLE_OPTION_PRICE
	{
		/// <summary>
		/// Creates a not-initialized option price object
		/// </summary>
		/// <param name="objLibrary">The Library</param>
		/// <param name="objPriceZone">The price zone</param>
		/// <param name="objGroup">The group</param>
		/// <param name="objOption">The option</param>
		public XmlOptionPrice(ILIBRARY objLibrary, IPRICE_ZONE objPriceZone, IOPTION_GROUP objGroup, IOPTION objOption)
		{
			Library = objLibrary;

			PriceZone = objPriceZone;

			Group = objGroup;

			Option = objOption;
		}

		/// <see cref="IOPTION_PRICE.Library"/>
		public ILIBRARY Library { get; private set; }

		/// <see cref="IOPTION_PRICE.PriceZone"/>
		public IPRICE_ZONE PriceZone { get; private set; }

		/// <see cref="IOPTION_PRICE.Group"/>
		public IOPTION_GROUP Group { get; private set; }

		/// <see cref="IOPTION_PRICE.Option"/>
		public IOPTION Option { get; private set; }

		/// <see cref="IOPTION_PRICE.Price"/>
		public double Price { get; set; }

		/// <see cref="IOPTION_PRICE.IsPercentage"/>.
		public bool IsPercentage { get; set; }

		/// <summary>
		/// As in <see cref="IIDSEntity"/>, must check that all attributes are equal
		/// </summary>
		/// <param name="objCompared">The compared object</param>
		/// <returns>True if the objects are equals</returns>
		public override bool Equals(object objCompared)
		{
			try
			{
				// Option prices match on option, group and zone only. Library, Price and
				// IsPercentage are ignored.
				if (objCompared != null && objCompared is IOPTION_PRICE)
				{
					IOPTION_PRICE objComparedOption = (IOPTION_PRICE)objCompared;

					return objComparedOption.Option.Equals(this.Option)
						&& objComparedOption.Group.Equals(this.Group)
						&& objComparedOption.PriceZone.Equals(this.PriceZone);
				}
				else
				{
					return false;
				}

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

		/// <see cref="IIDSEntity.GetHashCode"/>
		public override int GetHashCode()
		{
			// The hash is built from option, group and zone, the same attributes used by Equals.
			unchecked
			{
				int iHash = 17;
				iHash = iHash * 31 + (Option != null ? Option.GetHashCode() : 0);
				iHash = iHash * 31 + (Group != null ? Group.GetHashCode() : 0);
				iHash = iHash * 31 + (PriceZone != null ? PriceZone.GetHashCode() : 0);
				return iHash;
			}
		}
	}
}
