/*
 * Adds lookup and sorting to an abstract list of SGVAncestorEntity items held in the base class's
 * _objItemList ArrayList. Find and FindByPartialKey read a named property by reflection from each
 * item and compare it case-insensitively, either as an exact value or as a prefix. Contains and
 * IndexOf match on ID. Sort orders items through SGVComparer, and Copy replaces the contents with
 * a shallow clone of another list.
 */
using System; 
using System.Collections; 
using System.ComponentModel; 

namespace PririNor.SGV.Entities 
{ 
	[Serializable] 
	public abstract class SGVList : PririNor.Collections.GSList 
	{ 
		#region Variables
		private ListSortDirection _objListSortDirection; 
		#endregion

		#region Constructors
		public SGVList() 
		{ 
		} 

		public SGVList(SGVAncestorEntity objOwner) 
		{ 
		} 
		#endregion

		#region Methods
		/// <summary>
		/// Two nulls match, and a single null never matches. Strings and value types compare by
		/// lowercased text, so 5 matches "5" and ABC matches abc; any other reference type throws.
		/// When objData is a string, objSearchValue is cast to string, so a non-string search value
		/// throws.
		/// </summary>
		protected bool Compare(object objData, object objSearchValue) 
		{ 
			if (objData == null || objSearchValue == null) 
			{ 
				return objData == objSearchValue; 
			} 

			bool bIsString = objData is string; 
			if (!objData.GetType().IsValueType && !bIsString) 
			{ 
				throw new ArgumentException("Objects must be a value type!"); 
			} 

			if (bIsString) 
			{ 
				string sData = ((string)objData).ToLower(); 
				string sSearchValue = ((string)objSearchValue).ToLower(); 
				return sData == sSearchValue; 
			} 

			string sDataText = objData.ToString().ToLower(); 
			string sSearchText = objSearchValue.ToString().ToLower(); 
			return sDataText == sSearchText; 
		} 

		/// <summary>
		/// Follows the same rules as Compare but tests whether the search text is a prefix of the
		/// data text, e.g. ABC123 matches abc. A search value longer than the data never matches.
		/// </summary>
		private bool ComparePartialKey(object objData, object objSearchValue) 
		{ 
			if (objData == null || objSearchValue == null) 
			{ 
				return objData == objSearchValue; 
			} 

			bool bIsString = objData is string; 
			if (!objData.GetType().IsValueType && !bIsString) 
			{ 
				throw new ArgumentException("Objects must be a value type!"); 
			} 

			if (bIsString) 
			{ 
				string sData = ((string)objData).ToLower(); 
				string sSearchValue = ((string)objSearchValue).ToLower(); 
				return sSearchValue.Length <= sData.Length && sData.Substring(0, sSearchValue.Length) == sSearchValue; 
			} 

			string sDataText = objData.ToString().ToLower(); 
			string sSearchText = objSearchValue.ToString().ToLower(); 
			return sSearchText.Length <= sDataText.Length && sDataText.Substring(0, sSearchText.Length) == sSearchText; 
		} 

		public virtual bool Contains(int iID) 
		{ 
			return FindByID(iID) != null; 
		} 

		/// <summary>
		/// Linear scan in which the first item with the ID wins; every item must cast to
		/// SGVAncestorEntity.
		/// </summary>
		private SGVAncestorEntity FindByID(int iID) 
		{ 
			for (int iIndex = 0; iIndex < _objItemList.Count; iIndex++) 
			{ 
				SGVAncestorEntity objItem = (SGVAncestorEntity)_objItemList[iIndex]; 
				if (objItem.ID == iID) 
				{ 
					return objItem; 
				} 
			} 
			return null; 
		} 

		public virtual int FindByPartialKey(string sPropertyName, object objKey) 
		{ 
			// The property is looked up on the element type, so for a name that type lacks,
			// GetProperty returns null and the call then throws.
			Type objElementType = GetElementType(); 
			for (int iIndex = 0; iIndex < _objItemList.Count; iIndex++) 
			{ 
				object objItem = _objItemList[iIndex]; 
				if (ComparePartialKey(objElementType.GetProperty(sPropertyName).GetValue(objItem, null), objKey)) 
				{ 
					return _objItemList.IndexOf(objItem); 
				} 
			} 
			return -1; 
		} 

		public override Type GetElementType() 
		{ 
			if (this.Count > 0) 
			{ 
				return this._objItemList[0].GetType(); 
			} 
			// For an empty list, the element type falls back to the base entity type. Subclasses
			// may override this, as BRAVAFENReportItemList does.
			return Type.GetType("PririNor.SGV.Entities.SGVAncestorEntity"); 
		} 

		public virtual int IndexOf(int iID) 
		{ 
			for (int iIndex = 0; iIndex < _objItemList.Count; iIndex++) 
			{ 
				SGVAncestorEntity objItem = (SGVAncestorEntity)_objItemList[iIndex]; 
				if (objItem.ID == iID) 
				{ 
					return iIndex; 
				} 
			} 
			return -1; 
		} 

		public virtual int Find(string sPropertyName, object objKey) 
		{ 
			Type objElementType = GetElementType(); 
			for (int iIndex = 0; iIndex < _objItemList.Count; iIndex++) 
			{ 
				object objItem = _objItemList[iIndex]; 
				if (Compare(objElementType.GetProperty(sPropertyName).GetValue(objItem, null), objKey)) 
				{ 
					return _objItemList.IndexOf(objItem); 
				} 
			} 
			return -1; 
		} 

		public virtual void Sort(string sPropertyName, ListSortDirection objDirection) 
		{ 
			// An empty list is left as it is; a descending sort is the ascending result reversed.
			object objFirst = null; 
			if (this.Count > 0) 
			{ 
				objFirst = _objItemList[0]; 
			} 

			if (objFirst != null) 
			{ 
				_objListSortDirection = objDirection; 
				_objItemList.Sort(new SGVComparer(sPropertyName)); 
				if (objDirection == ListSortDirection.Descending) 
				{ 
					_objItemList.Reverse(); 
				} 
			} 
		} 

		public void Copy(SGVList objSource) 
		{ 
			// The ArrayList is cloned shallowly: the item objects are shared with the source, and
			// only the list itself is new.
			_objItemList = (ArrayList)objSource._objItemList.Clone(); 
		} 

		public void Add(SGVAncestorEntity objNewItem) 
		{ 
			// Appends without checking for duplicates.
			_objItemList.Add(objNewItem); 
		} 
		#endregion

		#region Properties
		public SGVAncestorEntity this[int iIndex] 
		{ 
			get { return (SGVAncestorEntity)_objItemList[iIndex]; } 
			set { _objItemList[iIndex] = value; } 
		} 
		#endregion
	} 
} 
