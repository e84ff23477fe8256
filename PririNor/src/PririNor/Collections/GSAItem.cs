using System;
using System.Collections;

namespace PririNor.Collections
{
	/// <summary>
	/// Base of the items that GSDatabaseManager loads and saves: an ID, a copy, the loading state
	/// and the optional properties that the XML mapping names but the item does not declare.
	/// </summary>
	[Serializable]
	public abstract class GSAItem
	{
		private int _iID;
		private Hashtable _htOptionalProperties;

		public virtual int ID
		{
			get{return _iID;}
			set{_iID = value;}
		}

		/// <summary>
		/// A new item of the runtime type, made by its parameterless constructor, with this item's ID
		/// and a copy of its optional properties; each subclass copies its own fields on top.
		/// </summary>
		public virtual GSAItem Copy()
		{
			GSAItem objCopy = (GSAItem) Activator.CreateInstance(GetType(), true);
			objCopy._iID = _iID;
			if (_htOptionalProperties != null)
				objCopy._htOptionalProperties = (Hashtable) _htOptionalProperties.Clone();
			return objCopy;
		}

		public virtual void StartLoading()
		{
		}

		public virtual void StopLoading()
		{
		}

		public virtual void SetOptionalProperty(string sPropertyName, object objValue)
		{
			if (_htOptionalProperties == null)
				_htOptionalProperties = new Hashtable();
			_htOptionalProperties[sPropertyName] = objValue;
		}

		/// <summary>
		/// Null when the property was never set.
		/// </summary>
		public virtual object GetOptionalProperty(string sPropertyName)
		{
			if (_htOptionalProperties == null)
				return null;
			return _htOptionalProperties[sPropertyName];
		}
	}
}
