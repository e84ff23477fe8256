using PELRIMEX.Core.Entities;
using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// XML Price zone entity
	/// </summary>
	internal class XmlPriceZone: IEDITABLE_PRICE_ZONE
	{
		/// <summary>
		/// Creates a new XML Price zone
		/// </summary>
		/// <param name="objLibrary">The Library</param>
		/// <param name="sNumber">Number</param>
		internal XmlPriceZone(ILIBRARY objLibrary, string sNumber)
		{
			Library = objLibrary;
			Number = sNumber;
			// Name starts as an empty string, never null, until the caller sets it.
			Name = String.Empty;
		}

		/// <see cref="IPRICE_ZONE.Library"/>
		public ILIBRARY Library { get; private set; }

		/// <see cref="IPRICE_ZONE.Number"/>
		public string Number { get; set; }

		/// <see cref="IPRICE_ZONE.Name"/>
		public string Name { get; set; }

		/// <summary>
		/// As in <see cref="IIDSEntity"/>, must check that all attributes are equal
		/// </summary>
		/// <param name="objCompared">The compared object</param>
		/// <returns>True if the objects are equals</returns>
		public override bool Equals(object objCompared)
		{
			try
			{
				// This matches any IPRICE_ZONE, including the hollow zone, by Number with case
				// ignored. For example, "pz1" equals "PZ1".
				if (objCompared != null && objCompared is IPRICE_ZONE)
				{
					IPRICE_ZONE objPriceZone = (IPRICE_ZONE)objCompared;

					return objPriceZone.Number.Equals(this.Number, StringComparison.InvariantCultureIgnoreCase);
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
			// The hash follows Number with case ignored, so zones that are Equals hash alike.
			return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
		}
	}
}
