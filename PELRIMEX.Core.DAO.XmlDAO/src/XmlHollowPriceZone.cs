using PELRIMEX.Core.Entities;
using System;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// XML Price zone entity, loading the real price zone on first access
	/// </summary>
	internal class XmlHollowPriceZone: IEDITABLE_PRICE_ZONE
	{
		private IEDITABLE_PRICE_ZONE _objRealObject;
		private GetPriceZoneHandler _evGetPriceZone;
		/// <summary>
		/// This delegate starts as the loader and is swapped to a plain getter after the first
		/// call, so the handler runs at most once.
		/// </summary>
		private Func<IEDITABLE_PRICE_ZONE> _fnGetRealObject;

		/// <summary>
		/// Creates a new XML Price zone
		/// </summary>
		/// <param name="objLibrary">The Library</param>
		/// <param name="sNumber">Number</param>
		/// <param name="evGetPriceZone">The event to get price zone</param>
		internal XmlHollowPriceZone(ILIBRARY objLibrary, string sNumber, GetPriceZoneHandler evGetPriceZone)
		{
			Library = objLibrary;
			// Library and Number are held here, so reading them never triggers the load. Only Name
			// does.
			Number = sNumber;
			_objRealObject = null;
			_evGetPriceZone = evGetPriceZone;
			_fnGetRealObject = NotInitializedGet;
		}

		/// <see cref="IPRICE_ZONE.Library"/>
		public ILIBRARY Library { get; private set; }

		/// <see cref="IPRICE_ZONE.Number"/>
		public string Number { get; set; }

		/// <see cref="IPRICE_ZONE.Name"/>
		public string Name
		{
			get
			{
				// The first read or write of Name calls the handler. If the handler returns null,
				// this line throws.
				return _fnGetRealObject().Name;
			}
			set
			{
				_fnGetRealObject().Name = value;
			}
		}

		/// <summary>
		/// As in <see cref="IIDSEntity"/>, must check that all attributes are equal
		/// </summary>
		/// <param name="objCompared">The compared object</param>
		/// <returns>True if the objects are equals</returns>
		public override bool Equals(object objCompared)
		{
			try
			{
				if (objCompared != null && objCompared is IPRICE_ZONE)
				{
					IPRICE_ZONE objPriceZone = (IPRICE_ZONE)objCompared;

					// Equality compares only the Number, so comparing zones never triggers the
					// load.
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
			return Number == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Number);
		}

		#region Private Methods

		private IEDITABLE_PRICE_ZONE NotInitializedGet()
		{
			// The handler receives this zone's Library and Number. Whatever it returns is cached,
			// including null, and it is not called again.
			_objRealObject = _evGetPriceZone.Invoke(Library, Number);
			// The swap happens only after the handler returns. If the handler throws, the next
			// access tries the load again.
			_fnGetRealObject = InitializedGet;
			return _objRealObject;
		}

		private IEDITABLE_PRICE_ZONE InitializedGet()
		{
			return _objRealObject;
		}
		#endregion
	}
}
