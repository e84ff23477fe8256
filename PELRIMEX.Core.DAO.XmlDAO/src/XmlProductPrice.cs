using PELRIMEX.Core.Entities;
using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// XML Product Price entity
	/// </summary>
	internal class XmlProductPrice : IEDITABLE_PRODUCT_PRICE
	{
		/// <summary>
		/// Creates a not-initialized product price object
		/// </summary>
		/// <param name="objLibrary">The Library</param>
		/// <param name="objPriceZone">The price zone</param>
		/// <param name="objProduct">Product</param>
		public XmlProductPrice(ILIBRARY objLibrary, IPRICE_ZONE objPriceZone, IPRODUCT objProduct)
		{
			Library = objLibrary;
			PriceZone = objPriceZone;
			Product = objProduct;
		}

		/// <see cref="IPRODUCT_PRICE.Library"/>
		public ILIBRARY Library { get; private set; }

		/// <see cref="IPRODUCT_PRICE.PriceZone"/>
		public IPRICE_ZONE PriceZone { get; private set; }

		/// <see cref="IPRODUCT_PRICE.Product"/>
		public IPRODUCT Product { get; private set; }

		/// <see cref="IEDITABLE_PRODUCT_PRICE.Price"/>
		public Double Price { get; set; }

		/// <summary>
		/// As in <see cref="IIDSEntity"/>, must check that all attributes are equal
		/// </summary>
		/// <param name="objCompared">The compared object</param>
		/// <returns>True if the objects are equals</returns>
		public override bool Equals(object objCompared)
		{
			try
			{
				// A price matches another price with the same zone and product. Library and Price
				// are not compared.
				if (objCompared != null && objCompared is IPRODUCT_PRICE)
				{
					IPRODUCT_PRICE objComparedPrice = (IPRODUCT_PRICE)objCompared;

					return objComparedPrice.PriceZone.Equals(this.PriceZone)
						&& objComparedPrice.Product.Equals(this.Product);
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
			// The hash is built from zone and product, the attributes Equals compares.
			unchecked
			{
				int iHash = 17;
				iHash = iHash * 31 + (PriceZone != null ? PriceZone.GetHashCode() : 0);
				iHash = iHash * 31 + (Product != null ? Product.GetHashCode() : 0);
				return iHash;
			}
		}
	}
}
