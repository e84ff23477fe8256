/*
 * Accumulates report items into a list while keeping two running totals of their quantities, one
 * integer and one double. AddItems takes an item's GetItemsList output, where the main item comes
 * first, and scales each following tied item by the main item's quantity.
 */
using System; 

namespace ZenleRix.Classes 
{ 
	[Serializable] 
	public class BRAVAFENReportItemList : PririNor.SGV.Entities.SGVList 
	{ 
		#region Variables
		private int _iTotalQuantity; 
		private double _dTotalQuantity; 
		#endregion

		#region Constructors
		public BRAVAFENReportItemList() 
		{ 
			_iTotalQuantity = 0; 
			_dTotalQuantity = 0.0; 
		} 
		#endregion

		#region Methods
		public override void Sort(string sPropertyName, System.ComponentModel.ListSortDirection objDirection) 
		{ 
			base.Sort(sPropertyName, objDirection); 
		} 

		public override Type GetElementType() 
		{ 
			return typeof(BRAVAFEN_REPORT_IMPORT_ITEM); 
		}

		/// <summary>
		/// Until a nonzero Quantity is seen, each item counts once and becomes the multiplier;
		/// later items count Quantity times it. Example: main Quantity 2 and tied Quantity 3 add 2
		/// + 6 = 8 to TotalQuantity.
		/// </summary>
		public void AddItems(BRAVAFEN_REPORT_IMPORT_ITEM objItem) 
		{ 
			int iQty; 
			double dQty; 

			iQty = 0; 
			dQty = 0.0; 

			foreach (BRAVAFEN_REPORT_IMPORT_ITEM item in objItem.GetItemsList()) 
			{ 
				if (iQty == 0) 
				{ 
					iQty = item.Quantity; 
					dQty = item.DQuantity; 
					this.TotalQuantity += item.Quantity; 
					this.DTotalQuantity += item.DQuantity; 
				} 
				else 
				{ 
					this.TotalQuantity += item.Quantity * iQty; 
					this.DTotalQuantity += item.DQuantity * dQty; 
				} 
				this.Add(item); 
			} 
		}

		#endregion
		#region Properties
		public new BRAVAFEN_REPORT_IMPORT_ITEM this[int iIndex] 
		{ 
			get { return (BRAVAFEN_REPORT_IMPORT_ITEM)base[iIndex]; } 
			set { base[iIndex] = value; } 
		} 

		public int TotalQuantity 
		{ 
			get { return _iTotalQuantity; } 
			set { _iTotalQuantity = value; } 
		} 

		public double DTotalQuantity 
		{ 
			get 
			{ 
				return _dTotalQuantity; 
			} 
			set { _dTotalQuantity = value; } 
		} 
		#endregion
	} 
}
