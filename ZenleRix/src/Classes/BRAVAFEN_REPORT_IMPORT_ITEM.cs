/*
 * Represents one imported report line with a quantity, a description and up to twenty
 * finish/property pairs, plus a set of tied items merged by key. The pairs live in two parallel
 * lists, filled by the Finishes string or by the numbered Finishing and FinishingProperty setters,
 * and ItemKey joins them with PartNumber and Group. AddTiedItem stores copies deduplicated by that
 * key. GetItemsList hands the item, followed by its sorted tied items, to
 * BRAVAFENReportItemList.AddItems for totalling.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 

using PririNor.SGV.Entities; 

namespace ZenleRix.Classes 
{ 
	[Serializable] 
	public class BRAVAFEN_REPORT_IMPORT_ITEM : GS_PROPOSAL_IMPORT_ITEM 
	{ 
		#region Variables
		/// <summary>
		/// Maps ItemKey to the stored tied copy, so a repeated key finds and bumps the same object
		/// that _lstTiedItems holds.
		/// </summary>
		private Hashtable _lstAuxiliarList; 
		private BRAVAFENReportItemList _lstTiedItems; 
		private int _iQuantity; 
		private string _sDescription; 

		private string _sFinishes;
		private List<string> _lstFinishes;
		private List<string> _lstFinishProperties;

		#endregion

		#region Constructors
		public BRAVAFEN_REPORT_IMPORT_ITEM() 
		{ 
		} 

		/// <summary>
		/// Clear and the finish accessors dereference these collections, so they are created here.
		/// </summary>
		protected override void InitializeObjects() 
		{ 
			base.InitializeObjects(); 

			_lstAuxiliarList = new Hashtable(); 
			_lstTiedItems = new BRAVAFENReportItemList(); 

			_lstFinishes = new List<string>(20);
			_lstFinishProperties = new List<string>(20);
		} 

		public override void Clear() 
		{ 
			base.Clear();

            _lstAuxiliarList.Clear(); 
			_lstTiedItems.Clear(); 

			// A cleared item counts as one unit, and AddTiedItem keeps that count for the first
			// copy of each key.
			_iQuantity = 1; 
			_sDescription = ""; 

			_sFinishes = ""; 
			_lstFinishes.Clear(); 
			_lstFinishProperties.Clear(); 
		} 

		public BRAVAFEN_REPORT_IMPORT_ITEM Copy() 
		{ 
			BRAVAFEN_REPORT_IMPORT_ITEM objNew = (BRAVAFEN_REPORT_IMPORT_ITEM)base.Copy(); 

			objNew.Quantity = _iQuantity; 
			objNew.Description = _sDescription; 

			// Finishes is assigned first because its setter reparses the string. The lists are
			// then cleared and refilled from this item, so values set through the numbered
			// properties also carry over.
			objNew.Finishes = _sFinishes; 

			objNew._lstFinishes.Clear(); 
			foreach (string item in _lstFinishes) 
			{ 
				objNew._lstFinishes.Add(item); 
			} 

			objNew._lstFinishProperties.Clear(); 
			foreach (string item in _lstFinishProperties)
			{ 
				objNew._lstFinishProperties.Add(item); 
			} 

			return objNew; 
		} 

		/// <summary>
		/// Tied items are sorted by ItemKey first, so insertion order does not change the key, and
		/// each tied key is followed by its quantity. Example: key P1||G with one tied P2||G of
		/// quantity 2 gives P1||G|P2||G2.
		/// </summary>
		public string GetCompleteItemKey() 
		{ 
			string sKey = ItemKey; 

			_lstTiedItems.Sort("ItemKey", System.ComponentModel.ListSortDirection.Ascending); 
			foreach (BRAVAFEN_REPORT_IMPORT_ITEM item in _lstTiedItems) 
			{ 
				sKey = sKey + "|" + item.ItemKey + item.Quantity.ToString(); 
			} 

			return sKey; 
		} 

		/// <summary>
		/// The argument is copied, so later changes to the caller's object leave the stored tie
		/// alone. For an unknown key the Hashtable indexer returns null and the copy is added; a
		/// known key only raises the stored copy's Quantity by one. Example: adding the same part
		/// three times from Quantity 1 leaves one tied entry with Quantity 3.
		/// </summary>
		public void AddTiedItem(BRAVAFEN_REPORT_IMPORT_ITEM objProposalItemImport) 
		{ 
			BRAVAFEN_REPORT_IMPORT_ITEM objItem = objProposalItemImport.Copy(); 
			if (_lstAuxiliarList[objItem.ItemKey] != null) 
			{ 
				((BRAVAFEN_REPORT_IMPORT_ITEM)_lstAuxiliarList[objItem.ItemKey]).Quantity += 1; 
			} 
			else 
			{ 
				_lstAuxiliarList.Add(objItem.ItemKey, objItem); 
				_lstTiedItems.Add(objItem); 
			} 
		} 

		/// <summary>
		/// Returns this item first, then its tied items in ItemKey order.
		/// BRAVAFENReportItemList.AddItems relies on the main item coming first.
		/// </summary>
		public BRAVAFENReportItemList GetItemsList() 
		{ 
			// Copy clones the array shallowly, so the returned list shares the tied item objects;
			// this item is then placed at index 0.
			BRAVAFENReportItemList lstItemsList = new BRAVAFENReportItemList(); 

			_lstTiedItems.Sort("ItemKey", System.ComponentModel.ListSortDirection.Ascending); 

			lstItemsList.Copy(_lstTiedItems); 
			lstItemsList.Insert(0, this); 

			return lstItemsList; 
		} 
		#endregion

		#region Methods
		/// <summary>
		/// Splits on '|' and alternates: even positions are finishes and odd positions are their
		/// properties. Example: A|x|B|y gives finishes A, B and properties x, y, while A|x|B leaves
		/// finish B without a property. A null value throws on Split.
		/// </summary>
		private void SetFinishes(string sValue) 
		{ 
			_lstFinishes.Clear(); 
			_lstFinishProperties.Clear(); 

			string[] sValues = sValue.Split(new char[] { '|' }); 

			int iFinishIndex, iPropertyIndex; 
			iFinishIndex = iPropertyIndex = 0; 
			for (int iArrayIndex = 0; iArrayIndex < sValues.Length; iArrayIndex++) 
			{ 
				if ((iArrayIndex % 2) == 0) 
				{ 
					this.SetFinish(iFinishIndex, sValues[iArrayIndex]); 
					iFinishIndex += 1; 
				} 
				else 
				{ 
					this.SetFinishProperty(iPropertyIndex, sValues[iArrayIndex]); 
					iPropertyIndex += 1; 
				} 
			} 
		} 

		/// <summary>
		/// An index past the end reads as an empty string instead of throwing.
		/// </summary>
		private string GetFinish(int iIndex) 
		{ 
			try 
			{ 
				return _lstFinishes[iIndex]; 
			} 
			catch (ArgumentOutOfRangeException) 
			{ 
				return ""; 
			} 
		}

		/// <summary>
		/// An index past the end pads the list with empty strings up to that index. Example: with
		/// Count 1 and index 3, slots 1 to 3 are added, then slot 3 is written.
		/// </summary>
		private void SetFinish(int iIndex, string sValue) 
		{ 
			try 
			{ 
				_lstFinishes[iIndex] = sValue; 
			} 
			catch (ArgumentOutOfRangeException) 
			{ 
				for (int iItemIndex = _lstFinishes.Count; iItemIndex <= iIndex; iItemIndex++) 
				{ 
					_lstFinishes.Add(""); 
				} 
				_lstFinishes[iIndex] = sValue; 
			} 
		} 

		private string GetFinishProperty(int iIndex) 
		{ 
			try 
			{ 
				return _lstFinishProperties[iIndex]; 
			} 
			catch (ArgumentOutOfRangeException) 
			{ 
				return ""; 
			} 
		} 

		private void SetFinishProperty(int iIndex, string sValue) 
		{ 
			try 
			{ 
				_lstFinishProperties[iIndex] = sValue; 
			} 
			catch (ArgumentOutOfRangeException) 
			{ 
				for (int iItemIndex = _lstFinishProperties.Count; iItemIndex <= iIndex; iItemIndex++) 
				{ 
					_lstFinishProperties.Add(""); 
				} 
				_lstFinishProperties[iIndex] = sValue; 
			} 

		} 
		#endregion

		#region Properties
		public int Quantity 
		{ 
			get { return _iQuantity; } 
			set { _iQuantity = value; } 
		} 

		/// <summary>
		/// Not stored but derived: Quantity times the base Multiplier, e.g. 3 × 1.5 = 4.5. AddItems
		/// uses it for the double total.
		/// </summary>
		public double DQuantity 
		{ 
			get 
			{ 
				return (double)this.Quantity * this.Multiplier; 
			} 
		} 
         
		/// <summary>
		/// Exposes the same tied copies as the tied list, but in Hashtable order rather than
		/// ItemKey order.
		/// </summary>
		public ICollection GetAuxTieldList 
		{ 
			get { return _lstAuxiliarList.Values; } 
		} 

		/// <summary>
		/// Only indices below the finish count are read. A pair contributes only when its finish or
		/// its property is non-blank after trimming, as finish|property with no separator between
		/// pairs. Example: PartNumber P1, Group G, finishes A and B, properties x and y give
		/// P1|A|xB|y|G; no finishes give P1||G.
		/// </summary>
		public string ItemKey 
		{ 
			get 
			{ 
				string sFinish, sProperty;
				string ItemKey = ""; 
				for (int iIndex = 0; iIndex < _lstFinishes.Count; iIndex++) 
				{ 
					sFinish = GetFinish(iIndex).Trim(); 
					sProperty = GetFinishProperty(iIndex).Trim(); 
					if (sFinish.Length > 0 || sProperty.Length > 0) 
					{ 
						ItemKey = ItemKey + sFinish + "|" + sProperty; 
					} 
				} 

				return this.PartNumber + "|" + ItemKey + "|" + this.Group; 
			} 
		} 

		public string Description 
		{ 
			get { return _sDescription; } 
			set { _sDescription = value; } 
		} 

		/// <summary>
		/// Finishing1 to Finishing5 and their property twins write both the base member and the
		/// local slot, but their getters read only the local slot.
		/// </summary>
		public string Finishing1 
		{ 
			get { return GetFinish(0); } 
			set { base.Finishing1 = value; SetFinish(0, value); } 
		} 

		public string FinishingProperty1 
		{ 
			get { return GetFinishProperty(0); } set { base.FinishingProperty1 = value; SetFinishProperty(0, value); } 
		} 

		public string Finishing2 
		{ 
			get { return GetFinish(1); } set { base.Finishing2 = value; SetFinish(1, value); } 
		} 

		public string FinishingProperty2 
		{ 
			get { return GetFinishProperty(1); } set { base.FinishingProperty2 = value; SetFinishProperty(1, value); } 
		} 

		public string Finishing3 
		{ 
			get { return GetFinish(2); } set { base.Finishing3 = value; SetFinish(2, value); } 
		} 

		public string FinishingProperty3 
		{ 
			get { return GetFinishProperty(2); } set { base.FinishingProperty3 = value; SetFinishProperty(2, value); } 
		} 

		public string Finishing4 
		{ 
			get { return GetFinish(3); } set { base.Finishing4 = value; SetFinish(3, value); } 
		} 

		public string FinishingProperty4 
		{ 
			get { return GetFinishProperty(3); } set { base.FinishingProperty4 = value; SetFinishProperty(3, value); } 
		} 

		public string Finishing5 
		{ 
			get { return GetFinish(4); } set { base.Finishing5 = value; SetFinish(4, value); } 
		} 

		public string FinishingProperty5 
		{ 
			get { return GetFinishProperty(4); } set { base.FinishingProperty5 = value; SetFinishProperty(4, value); } 
		} 

		/// <summary>
		/// From Finishing6 upward the values exist only in the local lists.
		/// </summary>
		public string Finishing6 
		{ 
			get { return GetFinish(5); } set { SetFinish(5, value); } 
		} 

		public string FinishingProperty6 
		{ 
			get { return GetFinishProperty(5); } set { SetFinishProperty(5, value); } 
		} 

		public string Finishing7 
		{ 
			get { return GetFinish(6); } set { SetFinish(6, value); } 
		} 

		public string FinishingProperty7 
		{ 
			get { return GetFinishProperty(6); } set { SetFinishProperty(6, value); } 
		} 

		public string Finishing8 
		{ 
			get { return GetFinish(7); } set { SetFinish(7, value); } 
		} 

		public string FinishingProperty8 
		{ 
			get { return GetFinishProperty(7); } set { SetFinishProperty(7, value); } 
		} 

		public string Finishing9 
		{ 
			get { return GetFinish(8); } set { SetFinish(8, value); } 
		} 

		public string FinishingProperty9 
		{ 
			get { return GetFinishProperty(8); } set { SetFinishProperty(8, value); } 
		} 

		public string Finishing10 
		{ 
			get { return GetFinish(9); } set { SetFinish(9, value); } 
		} 

		public string FinishingProperty10 
		{ 
			get { return GetFinishProperty(9); } set { SetFinishProperty(9, value); } 
		} 

		public string Finishing11 
		{ 
			get { return GetFinish(10); } set { SetFinish(10, value); } 
		} 

		public string FinishingProperty11 
		{ 
			get { return GetFinishProperty(10); } set { SetFinishProperty(10, value); } 
		} 

		public string Finishing12 
		{ 
			get { return GetFinish(11); } set { SetFinish(11, value); } 
		} 

		public string FinishingProperty12 
		{ 
			get { return GetFinishProperty(11); } set { SetFinishProperty(11, value); } 
		} 

		public string Finishing13 
		{ 
			get { return GetFinish(12); } set { SetFinish(12, value); } 
		} 

		public string FinishingProperty13 
		{ 
			get { return GetFinishProperty(12); } set { SetFinishProperty(12, value); } 
		} 

		public string Finishing14 
		{ 
			get { return GetFinish(13); } set { SetFinish(13, value); } 
		} 

		public string FinishingProperty14 
		{ 
			get { return GetFinishProperty(13); } set { SetFinishProperty(13, value); } 
		} 

		public string Finishing15 
		{ 
			get { return GetFinish(14); } set { SetFinish(14, value); } 
		} 

		public string FinishingProperty15 
		{ 
			get { return GetFinishProperty(14); } set { SetFinishProperty(14, value); } 
		} 

		public string Finishing16 
		{ 
			get { return GetFinish(15); } set { SetFinish(15, value); } 
		} 

		public string FinishingProperty16 
		{ 
			get { return GetFinishProperty(15); } set { SetFinishProperty(15, value); } 
		} 

		public string Finishing17 
		{ 
			get { return GetFinish(16); } set { SetFinish(16, value); } 
		} 

		public string FinishingProperty17 
		{ 
			get { return GetFinishProperty(16); } set { SetFinishProperty(16, value); } 
		} 

		public string Finishing18 
		{ 
			get { return GetFinish(17); } set { SetFinish(17, value); } 
		} 

		public string FinishingProperty18 
		{ 
			get { return GetFinishProperty(17); } set { SetFinishProperty(17, value); } 
		} 

		public string Finishing19 
		{ 
			get { return GetFinish(18); } set { SetFinish(18, value); } 
		} 

		public string FinishingProperty19 
		{ 
			get { return GetFinishProperty(18); } set { SetFinishProperty(18, value); } 
		} 

		public string Finishing20 
		{ 
			get { return GetFinish(19); } set { SetFinish(19, value); } 
		} 

		public string FinishingProperty20 
		{ 
			get { return GetFinishProperty(19); } set { SetFinishProperty(19, value); } 
		} 

		/// <summary>
		/// The raw string is kept for FinishesFormatted while the lists are rebuilt from it. Later
		/// numbered setters change the lists but not this string.
		/// </summary>
		public string Finishes 
		{ 
			get { return _sFinishes; } 
			set 
			{ 
				_sFinishes = value; 
				SetFinishes(value); 
			} 
		} 

		/// <summary>
		/// Strips every '|' and then every @*@ from the raw Finishes string, e.g. A|x|B|y becomes
		/// AxBy.
		/// </summary>
		public string FinishesFormatted 
		{ 
			get 
			{ 
				string sResult; 

				sResult = _sFinishes.Replace("|", "").Replace("@*@", ""); 

				return sResult; 
			} 
		} 

		public string PartNumberFormatted 
		{ 
			get 
			{ 
				return PartNumber + FinishesFormatted; 
			} 
		} 
		#endregion
	} 
}  
