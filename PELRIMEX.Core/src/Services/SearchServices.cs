/*
 * Runs searches over a catalogue of authors, libraries and products. A static registry of search
 * fields is built once from a DAO factory. Instance methods build or clear per-library search
 * indexes and pass term searches to the search and user-tag DAOs. Graphic-format flags become
 * filter strategies that decide whether a product or result passes and copy the matching graphics
 * onto it. Search overloads merge both DAOs' results through a private adapter keyed by library,
 * entity type and identifier. InitializeSearchServices must run before the static properties,
 * LoadAllFields or Search, since they read the static state it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities.Search;
using System.Collections;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Entities.Search.Types;

namespace PELRIMEX.Core.Services
{
	public class SearchServices
	{
		public const string G_S_INDEX_FILE_VERSION_FORMAT = "ofcindex_version";

		/// <summary>
		/// Null until InitializeSearchServices runs, and that null check is also what makes
		/// initialization happen once; afterwards it holds every field in the order added.
		/// </summary>
		private static IList<ISearchField> _lstFields;
		private static AllFieldsField _objAllFieldsField;
		private static AuthorField _objAuthorField;
		private static LibraryField _objLibraryField;
		private static AllTagsField _objAllTagsField;
		private static AuthorTagsField _objAuthorTagsField;
		private static UserTagsField _objUserTagsField;
		private static ItemIdField _objItemIdField;
		private static ItemDescriptionField _objItemDescriptionField;
		/// <summary>
		/// Has no public property; callers reach this field only through LoadAllFields.
		/// </summary>
		private static FamilyParameterField _objFamilyParameterField;
		private ILOCATION _objLocation;
		private ILibraryDAO _objLibraryDAO;
		private ISearchDAO _objSearchDAO;
		private IUserTagDAO _objUserTagDAO;
		/// <summary>
		/// Shared by all instances; Search passes it to each UserTagLibraryItemLoader, so it must
		/// be set before any Search call.
		/// </summary>
		private static IDAOFactory _objFactory;

		public static AllFieldsField AllFieldsField
		{
			get { return _objAllFieldsField; }
		}

		public static AuthorField AuthorField
		{
			get { return _objAuthorField; }
		}

		public static LibraryField LibraryField
		{
			get { return _objLibraryField; }
		}

		public static AllTagsField AllTagsField
		{
			get { return _objAllTagsField; }
		}

		public static AuthorTagsField AuthorTagsField
		{
			get { return _objAuthorTagsField; }
		}

		public static UserTagsField UserTagsField
		{
			get { return _objUserTagsField; }
		}

		public static ItemIdField ItemIdField
		{
			get { return _objItemIdField; }
		}

		public static ItemDescriptionField ItemDescriptionField
		{
			get { return _objItemDescriptionField; }
		}

		/// <summary>
		/// Returns the same instance as AllFieldsField.
		/// </summary>
		public static ISearchField DefaultField
		{
			get { return _objAllFieldsField; }
		}

		/// <summary>
		/// First criterion offered by the all-fields field's criteria type; FirstOrDefault yields
		/// null if that type lists none. Needs InitializeSearchServices to have run first.
		/// </summary>
		public static ISearchCriteria DefaultCriteria
		{
			get { return _objAllFieldsField.CriteriaType.AvaliableCriterias.FirstOrDefault(); }
		}

		/// <summary>
		/// Only the first call has an effect; later calls, even with a different factory, leave the
		/// first factory and field instances in place.
		/// </summary>
		internal static void InitializeSearchServices(IDAOFactory objFactory)
		{
			if (_lstFields == null)
			{
				_lstFields = new List<ISearchField>();
				_objAllFieldsField = new AllFieldsField(objFactory);
				_objAuthorField = new AuthorField(objFactory);
				_objLibraryField = new LibraryField(objFactory);
				_objAllTagsField = new AllTagsField(objFactory);
				_objAuthorTagsField = new AuthorTagsField(objFactory);
				_objUserTagsField = new UserTagsField(objFactory);
				_objItemIdField = new ItemIdField(objFactory);
				_objItemDescriptionField = new ItemDescriptionField(objFactory);
				_objFamilyParameterField = new FamilyParameterField(objFactory);
				// This order is the order LoadAllFields hands out, so the all-fields field always
				// comes first.
				_lstFields.Add(_objAllFieldsField);
				_lstFields.Add(_objAuthorField);
				_lstFields.Add(_objLibraryField);
				_lstFields.Add(_objAllTagsField);
				_lstFields.Add(_objAuthorTagsField);
				_lstFields.Add(_objUserTagsField);
				_lstFields.Add(_objItemIdField);
				_lstFields.Add(_objItemDescriptionField);
				_lstFields.Add(_objFamilyParameterField);


				_objFactory = objFactory;
			}
		}

		/// <summary>
		/// Appends to the caller's list without clearing it, so calling twice on the same list
		/// duplicates every field. Must follow InitializeSearchServices, because the loop reads
		/// _lstFields.
		/// </summary>
		public static void LoadAllFields(IList<ISearchField> lstFields)
		{
			foreach (ISearchField objField in _lstFields)
			{
				lstFields.Add(objField);
			}
		}

		/// <summary>
		/// Returns null, not an exception, when the criterion is not part of the field's criteria
		/// type or the term is not valid for that type; callers must check for null. The criterion
		/// is checked first, so IsValid only sees terms for a supported criterion.
		/// </summary>
		public static SearchCondition CreateNewCondition(
			object objTerm,
			ISearchField objField,
			ISearchCriteria objCriteria
			)
		{
			ISearchCriteriaType objType = objField.CriteriaType;
			if (objType.ContainsCriteria(objCriteria))
			{
				if (objType.IsValid(objTerm))
				{
					return new SearchCondition(objTerm, objField, objCriteria);
				}
			}
			return null;
		}

		/// <summary>
		/// Numbers of libraries whose index check is running, compared case-insensitively, so "L01"
		/// and "l01" count as one library.
		/// </summary>
		private HashSet<string> _lstIndexBuilingStatusByLibrary = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Stores only the per-instance DAOs and location; the factory and field registry stay
		/// static and come from InitializeSearchServices.
		/// </summary>
		internal SearchServices(ILOCATION objLocation, 
			ILibraryDAO objLibraryDAO, 
			IUserTagDAO objUserTagDAO,
			ISearchDAO objSearchDAO)
		{
			_objLocation = objLocation;
			_objLibraryDAO = objLibraryDAO;
			_objSearchDAO = objSearchDAO;
			_objUserTagDAO = objUserTagDAO;
		}

		#region Index data

		/// <summary>
		/// Walks each author and each of that author's libraries, and builds an index only where
		/// IsIndexBuilt reports none. A fresh list is made per author because LoadLibraries fills
		/// the list it is given.
		/// </summary>
		public void GenerateMissingIndexes()
		{
			List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
			_objLibraryDAO.LoadAuthors(lstAuthors);
			foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
			{
				List<IEDITABLE_LIBRARY> lstLibraries = new List<IEDITABLE_LIBRARY>();
				_objLibraryDAO.LoadLibraries(lstLibraries, objAuthor);
				foreach (IEDITABLE_LIBRARY objLibrary in lstLibraries)
				{
					if (!_objSearchDAO.IsIndexBuilt(objLibrary))
					{
						GenerateSearchIndex(objLibrary);
					}
				}
			}
		}

		/// <summary>
		/// Same author/library walk as GenerateMissingIndexes, but runs the index check for every
		/// library whether or not it is already built.
		/// </summary>
		public void GenerateSearchIndex()
		{
			List<IEDITABLE_AUTHOR> lstAuthors = new List<IEDITABLE_AUTHOR>();
			_objLibraryDAO.LoadAuthors(lstAuthors);
			foreach (IEDITABLE_AUTHOR objAuthor in lstAuthors)
			{
				List<IEDITABLE_LIBRARY> lstLibraries = new List<IEDITABLE_LIBRARY>();
				_objLibraryDAO.LoadLibraries(lstLibraries, objAuthor);
				foreach (ILIBRARY objLibrary in lstLibraries)
				{
					GenerateSearchIndex(objLibrary);
				}
			}
		}

		/// <summary>
		/// The number is added before CheckIndex and removed after, so a second call for the same
		/// library while one is running does nothing. If CheckIndex throws, the Remove is not
		/// reached and later calls for that library also do nothing.
		/// </summary>
		public void GenerateSearchIndex(ILIBRARY objLibrary)
		{
			if (!_lstIndexBuilingStatusByLibrary.Contains(objLibrary.Number))
			{
				_lstIndexBuilingStatusByLibrary.Add(objLibrary.Number);
				_objSearchDAO.CheckIndex(objLibrary);
				_lstIndexBuilingStatusByLibrary.Remove(objLibrary.Number);
			}
		}

		public void ClearSearchIndex(ILIBRARY objLibrary)
		{
			_objSearchDAO.ClearIndex(objLibrary);
		}

		public void ClearSearchIndexAndLocks(ILIBRARY objLibrary)
		{
			_objSearchDAO.ClearIndexAndLocks(objLibrary);
		}

		#endregion Index data

		#region Search data

		/// <summary>
		/// Queries only the search DAO and writes straight into the caller's collection, with no
		/// user-tag results and no merging of duplicates.
		/// </summary>
		public void SearchProducts(string sTerm, IList<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			this._objSearchDAO.SearchTerm(sTerm, lstResults, GetFilterStrategy(objFilter));
		}

		public void SearchProducts(string sTerm, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			this._objSearchDAO.SearchTerm(sTerm, objLibrary, lstResults, GetFilterStrategy(objFilter));
		}

		public void SearchProducts(string sTerm, IAUTHOR objAuthor, ICollection<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			this._objSearchDAO.SearchTerm(sTerm, objAuthor, lstResults, GetFilterStrategy(objFilter));
		}

		/// <summary>
		/// The user-tag DAO runs first with a string-contains criterion, then the search DAO, both
		/// into one adapter. A product found by both ends up once, with the lower Relevancy; on
		/// equal Relevancy the earlier user-tag result is kept.
		/// </summary>
		public void Search(string sTerm, IList<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			DictionaryListAdapter objLstAdapter = new DictionaryListAdapter(lstResults);
			UserTagLibraryItemLoader objUserTagLibraryItemLoader = new UserTagLibraryItemLoader(this._objLocation, _objFactory);
			IFilterStrategy objFilterStrategy = GetFilterStrategy(objFilter);
			StringContainsCriteria objCriteria = new StringContainsCriteria(new StringFieldType());
			this._objUserTagDAO.SearchTerm(sTerm, objLstAdapter, objCriteria, objFilterStrategy, objUserTagLibraryItemLoader);
			this._objSearchDAO.SearchTerm(sTerm, objLstAdapter, objFilterStrategy);

		}

		/// <summary>
		/// Same two-DAO merge as the unscoped Search, limited to one library.
		/// </summary>
		public void Search(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			DictionaryListAdapter objLstAdapter = new DictionaryListAdapter(lstResults);
			UserTagLibraryItemLoader objUserTagLibraryItemLoader = new UserTagLibraryItemLoader(this._objLocation, _objFactory);
			IFilterStrategy objFilterStrategy = GetFilterStrategy(objFilter);
			StringContainsCriteria objCriteria = new StringContainsCriteria(new StringFieldType());
			this._objUserTagDAO.SearchTerm(sTerm, objLibrary, objLstAdapter, objCriteria, objFilterStrategy, objUserTagLibraryItemLoader);
			this._objSearchDAO.SearchTerm(sTerm, objLibrary, objLstAdapter, objFilterStrategy);
		}

		/// <summary>
		/// Same two-DAO merge as the unscoped Search, limited to one author's libraries.
		/// </summary>
		public void Search(string sTerm, IAUTHOR objAuthor, IList<ISearchResult> lstResults, SearchGraphicFilter objFilter)
		{
			DictionaryListAdapter objLstAdapter = new DictionaryListAdapter(lstResults);
			UserTagLibraryItemLoader objUserTagLibraryItemLoader = new UserTagLibraryItemLoader(this._objLocation, _objFactory);
			IFilterStrategy objFilterStrategy = GetFilterStrategy(objFilter);
			StringContainsCriteria objCriteria = new StringContainsCriteria(new StringFieldType());
			this._objUserTagDAO.SearchTerm(sTerm, objAuthor, objLstAdapter, objCriteria, objFilterStrategy, objUserTagLibraryItemLoader);
			this._objSearchDAO.SearchTerm(sTerm, objAuthor, objLstAdapter,objFilterStrategy);
		}

		public string GetLibraryIndexPath(string sAuthorNumber, string sLibraryNumber)
		{
			return this._objSearchDAO.GetLocationIndexFile(sAuthorNumber, sLibraryNumber);
		}

		/// <summary>
		/// RefreshResults runs before returning, so the returned search already holds results for
		/// this location.
		/// </summary>
		public ISearch SearchAllConditions(IList<SearchCondition> lstConditions, SearchGraphicFilter objFilter)
		{
			IFilterStrategy objFilterStrategy = GetFilterStrategy(objFilter);
			AllConditionsSearch objSearch = new AllConditionsSearch(lstConditions, objFilterStrategy);
			objSearch.RefreshResults(this._objLocation);
			return objSearch;
		}

		#endregion Search data

		#region Filter by graphics status

		/// <summary>
		/// Zero, or a value with every bit of Any set, means no filtering. Otherwise at most one
		/// DWG step is chosen, in this priority: pair, both 2D and 3D, 2D only, 3D only. RFA and
		/// RVT each add their own step. Example: DWG3D|RFA gives [3D, RFA], and a product with an
		/// RFA but no 3D DWG passes. A nonzero value with none of these bits gives an empty array,
		/// which FilterStrategy rejects for everything.
		/// </summary>
		public static IFilterStrategy GetFilterStrategy(SearchGraphicFilter objFilter)
		{
			if ((objFilter == 0) || ((objFilter & SearchGraphicFilter.Any) == SearchGraphicFilter.Any))
			{
				return new NoFilterStrategy();
			}
			else
			{
				List<IFilterStepStrategy> lstFilterStrategies = new List<IFilterStepStrategy>();
				if ((objFilter & SearchGraphicFilter.DWG2D3DPAIR) == SearchGraphicFilter.DWG2D3DPAIR)
				{
					lstFilterStrategies.Add(new FilterStepPAIR2D3DDWGStrategy());
				}
				else if ((objFilter & SearchGraphicFilter.DWG2D) == SearchGraphicFilter.DWG2D
						&& (objFilter & SearchGraphicFilter.DWG3D) == SearchGraphicFilter.DWG3D)
				{
					lstFilterStrategies.Add(new FilterStep2Dor3DDWGStrategy());
				}
				else if ((objFilter & SearchGraphicFilter.DWG2D) == SearchGraphicFilter.DWG2D)
				{
					lstFilterStrategies.Add(new FilterStep2DDWGStrategy());
				}
				else if ((objFilter & SearchGraphicFilter.DWG3D) == SearchGraphicFilter.DWG3D)
				{
					lstFilterStrategies.Add(new FilterStep3DDWGStrategy());
				}
				if ((objFilter & SearchGraphicFilter.RFA) == SearchGraphicFilter.RFA)
				{
					lstFilterStrategies.Add(new FilterStepRFAStrategy());
				}
				if ((objFilter & SearchGraphicFilter.RVT) == SearchGraphicFilter.RVT)
				{
					lstFilterStrategies.Add(new FilterStepRVTStrategy());
				}
				// Steps are combined as "any step matches" by FilterStrategy.
				return new FilterStrategy(lstFilterStrategies.ToArray());
			}
		}

		/// <summary>
		/// Wraps the caller's list and keeps a key map beside it so duplicates are merged. Insert
		/// and the indexer setter throw NotSupportedException so list and map stay in step. The map
		/// starts empty, so items already in the caller's list are not checked against new ones.
		/// </summary>
		private class DictionaryListAdapter : IList<ISearchResult>
		{
			private Dictionary<string, ISearchResult> _mapResultsByKey;
			private IList<ISearchResult> _lstResults;

			public DictionaryListAdapter(IList<ISearchResult> lstResults)
			{
				_mapResultsByKey = new Dictionary<string, ISearchResult>();
				_lstResults = lstResults;
			}

			private string GetKey(ISearchResult objResult)
			{
				// Parts are joined with underscores; if they render as A, P and 7 the key is
				// "A_P_7".
				return objResult.Item.Library + "_" + objResult.Item.EntityType + "_" + objResult.Item.Identifier;
			}

			#region IList<ISearchResult> Members

			public int IndexOf(ISearchResult item)
			{
				return this._lstResults.IndexOf(item);
			}

			public void Insert(int index, ISearchResult item)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Reads the item before removing it so its key can also be dropped from the map.
			/// </summary>
			public void RemoveAt(int index)
			{
				ISearchResult objItem = this._lstResults[index];
				this._lstResults.RemoveAt(index);
				this._mapResultsByKey.Remove(GetKey(objItem));
			}

			public ISearchResult this[int index]
			{
				get
				{
					return this._lstResults[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			#endregion

			#region ICollection<ISearchResult> Members

			/// <summary>
			/// A new key is appended. For an existing key, the new item replaces the stored one
			/// only when its Relevancy is strictly lower. Example: stored 5, new 3 replaces it; new
			/// 5 or 8 is ignored. A replacement is removed from its old position and appended at
			/// the end, so list order changes.
			/// </summary>
			public void Add(ISearchResult item)
			{
				ISearchResult objResultWithSameKey;
				string sKey = GetKey(item);
				if (!this._mapResultsByKey.ContainsKey(sKey))
				{
					this._mapResultsByKey[sKey] = item;
					this._lstResults.Add(item);
				}
				else if (item.Relevancy < (objResultWithSameKey = this._mapResultsByKey[sKey]).Relevancy)
				{
					this._lstResults.Remove(objResultWithSameKey);
					this._mapResultsByKey[sKey] = item;
					this._lstResults.Add(item);
				}
			}

			public void Clear()
			{
				this._lstResults.Clear();
				this._mapResultsByKey.Clear();
			}

			/// <summary>
			/// Matches by key, not by reference, so a different object with the same library, type
			/// and identifier counts as contained.
			/// </summary>
			public bool Contains(ISearchResult item)
			{
				string sKey = GetKey(item);
				return this._mapResultsByKey.ContainsKey(sKey);
			}

			public void CopyTo(ISearchResult[] array, int arrayIndex)
			{
				this._lstResults.CopyTo(array, arrayIndex);
			}

			public int Count
			{
				get { return this._lstResults.Count; }
			}

			public bool IsReadOnly
			{
				get { return this._lstResults.IsReadOnly; }
			}

			/// <summary>
			/// The map entry is found by key, but the list removal uses the list's own equality,
			/// and the return value comes from that list removal.
			/// </summary>
			public bool Remove(ISearchResult item)
			{
				string sKey = this.GetKey(item);
				if (this._mapResultsByKey.ContainsKey(sKey))
				{
					this._mapResultsByKey.Remove(sKey);
					return this._lstResults.Remove(item);
				}
				else
				{
					return false;
				}
			}

			#endregion

			#region IEnumerable<ISearchResult> Members

			public IEnumerator<ISearchResult> GetEnumerator()
			{
				return this._lstResults.GetEnumerator();
			}

			#endregion

			#region IEnumerable Members

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this._lstResults.GetEnumerator();
			}

			#endregion

		}

		/// <summary>
		/// Lets every product and result through; the result overload copies all four graphics,
		/// null ones included.
		/// </summary>
		private class NoFilterStrategy : IFilterStrategy
		{
			public bool Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				//Add always the graphics in all formats				
				objResult.RFAGraphic = objGraphicsInfo.RFA;
				objResult.RVTGraphic = objGraphicsInfo.RVT;
				objResult.DWG2DGraphic = objGraphicsInfo.DWG2D;
				objResult.DWG3DGraphic = objGraphicsInfo.DWG3D;
				return true;
			}
			/// <summary>
			/// Accepts every product unconditionally.
			/// </summary>
			public bool Filter(IPRODUCT objProduct)
			{
				return true;
			}
		}

		/// <summary>
		/// Every step runs with no early exit, so each matching step copies its graphics onto the
		/// result. The result passes when the summed count is above zero, meaning at least one step
		/// matched.
		/// </summary>
		private class FilterStrategy : IFilterStrategy
		{
			private IFilterStepStrategy[] _arrFilters;

			public FilterStrategy(IFilterStepStrategy[] arrFilters)
			{
				_arrFilters = arrFilters;
			}

			public bool Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				// Example: steps [2D, RFA] on a result with only an RFA graphic give 0 + 1 = 1, so
				// it passes with RFAGraphic set.
				int iCount = 0;
				foreach (IFilterStepStrategy objFilter in _arrFilters)
				{
					iCount += objFilter.Filter(objResult, objGraphicsInfo);
				}
				return iCount > 0;

			}
			public bool Filter(IPRODUCT objProduct)
			{
				int iCount = 0;
				foreach (IFilterStepStrategy objFilter in _arrFilters)
				{
					iCount += objFilter.Filter(objProduct);
				}
				return iCount > 0;
			}
		}

		/// <summary>
		/// Each step returns how many formats matched, with 0 meaning no match; FilterStrategy only
		/// compares the total with zero.
		/// </summary>
		private interface IFilterStepStrategy
		{
			int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo);
			int Filter(IPRODUCT objProduct);
		}

		/// <summary>
		/// Needs both DWG2D and DWG3D; then it copies both and returns 2, otherwise it copies
		/// nothing and returns 0.
		/// </summary>
		private class FilterStepPAIR2D3DDWGStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.DWG2D != null && objGraphicsInfo.DWG3D != null)
				{
					objResult.DWG2DGraphic = objGraphicsInfo.DWG2D;
					objResult.DWG3DGraphic = objGraphicsInfo.DWG3D;
					return 2;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if ((objProduct.DWG2D != null) && (objProduct.DWG3D != null)) return 2;
				return 0;
			}
		}

		/// <summary>
		/// Needs either DWG graphic. It copies both, so a missing one is written as null, and
		/// returns 1 when one is present or 2 when both are.
		/// </summary>
		private class FilterStep2Dor3DDWGStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.DWG2D != null || objGraphicsInfo.DWG3D != null)
				{
					objResult.DWG2DGraphic = objGraphicsInfo.DWG2D;
					objResult.DWG3DGraphic = objGraphicsInfo.DWG3D;
					if (objGraphicsInfo.DWG2D == null || objGraphicsInfo.DWG3D == null)
					{
						return 1;
					}
					else return 2;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if ((objProduct.DWG2D != null) || (objProduct.DWG3D != null))
				{
					if ((objProduct.DWG2D == null) || (objProduct.DWG3D == null)) return 1;
					return 2;
				}
				return 0;
			}
		}

		/// <summary>
		/// Matches only on DWG2D and copies only that graphic.
		/// </summary>
		private class FilterStep2DDWGStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.DWG2D != null)
				{
					objResult.DWG2DGraphic = objGraphicsInfo.DWG2D;
					return 1;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if (objProduct.DWG2D != null) return 1;
				return 0;
			}
		}

		/// <summary>
		/// Matches only on DWG3D. The product check returns 2 and the result check returns 1; both
		/// count as a match because only the total's sign matters.
		/// </summary>
		private class FilterStep3DDWGStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.DWG3D != null)
				{
					objResult.DWG3DGraphic = objGraphicsInfo.DWG3D;
					return 1;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if (objProduct.DWG3D != null) return 2;
				return 0;
			}
		}

		/// <summary>
		/// Matches only on an RFA graphic and copies just that one.
		/// </summary>
		private class FilterStepRFAStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.RFA != null)
				{
					objResult.RFAGraphic = objGraphicsInfo.RFA;
					return 1;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if (objProduct.RFA != null) return 1;
				return 0;
			}
		}

		/// <summary>
		/// Matches only on an RVT graphic and copies just that one.
		/// </summary>
		private class FilterStepRVTStrategy : IFilterStepStrategy
		{
			public int Filter(ProductSearchResult objResult, ProductSearchResultGraphics objGraphicsInfo)
			{
				if (objGraphicsInfo.RVT != null)
				{
					objResult.RVTGraphic = objGraphicsInfo.RVT;
					return 1;
				}
				return 0;
			}

			public int Filter(IPRODUCT objProduct)
			{
				if (objProduct.RVT != null) return 1;
				return 0;
			}
		}

		#endregion
	}
}
