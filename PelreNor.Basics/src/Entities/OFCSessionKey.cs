/*
 * Base for session keys that entity and list Load and Post pass to their hooks and checks;
 * subclasses supply validity, key generation, owner ID and last access.
 */
using System;

namespace PelreNor.Basics.Entities
{
	public abstract class OFCSessionKey
	{
		private string _sKey;

		public OFCSessionKey()
		{}

		public OFCSessionKey(string sKey)
		{
			this._sKey = sKey;
		}
		public abstract bool IsValid(bool bCheckSessionExpiration);
		public abstract void GenerateKey();
		public abstract int GetIDOwner();
		public abstract DateTime GetCurrentAccess();

		public string Key
		{
			get
			{
				return this._sKey;
			}
			set
			{
				this._sKey = value;
			}
		}
	}
}
