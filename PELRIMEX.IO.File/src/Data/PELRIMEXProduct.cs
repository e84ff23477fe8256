using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using PELRIMEX.IO.File.Data.Drawing;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.IO.File.Data {
	/// <summary>
	/// A product placed in a project. Layer, phase, group, view and room are stored by name only
	/// and resolved through the project on each read. Sub-products form a tree that follows this
	/// product's project.
	/// </summary>
	public class PELRIMEXProduct : IProjectItem, INotifyPropertyChanged {
		private PELRIMEXProject _objProject;
		private string _sId;
		private string _sHandle;
		private string _sLibraryId;
		private string _sAuthorId;
		private string _sDescription = "";
		private string _sLayer;
		private string _sPhaseCreated;
		private string _sPhaseDemolished;
		private string _sGroup;
		private string _sOptionsNumber = "";
		private string _sOptionsDescription = "";
		private string _sView;
		private string _sRoom;
		private bool _bIs3D;
		private double[] _arrTransform;
		private Dictionary<string, PELRIMEXProductProperty> _mapProperties;
		private PELRIMEXDrawing _objDrawing;
		private HashSet<PELRIMEXProduct> _lstSubProducts;
		private Category _objCategory;

		public static PELRIMEXProduct Clone(PELRIMEXProduct objProduct) {
			// Keeps the source product's handle.
			return Clone(objProduct, (objProduct != null) ? objProduct.Handle : null);
		}

		public static PELRIMEXProduct Clone(PELRIMEXProduct objProduct, string sHandle) {
			if (objProduct == null) {
				return null;
			}
			// The project is copied before the sub-products are added. That way AddSubProduct runs
			// the project's check and gives each clone the same project.
			PELRIMEXProduct objCloned = new PELRIMEXProduct(objProduct.Id, sHandle, objProduct.LibraryId, objProduct.AuthorId) {
				_sDescription = objProduct._sDescription,
				_objProject = objProduct._objProject,
				_sOptionsNumber = objProduct._sOptionsNumber,
				_sOptionsDescription = objProduct._sOptionsDescription,
				_sLayer = objProduct._sLayer,
				_sPhaseCreated = objProduct._sPhaseCreated,
				_sPhaseDemolished = objProduct._sPhaseDemolished,
				_sGroup = objProduct._sGroup,
				_sView = objProduct._sView,
				_sRoom = objProduct._sRoom,
				_bIs3D = objProduct._bIs3D,
				_arrTransform = (objProduct._arrTransform != null) ? (double[])objProduct._arrTransform.Clone() : null,
				_objCategory = objProduct._objCategory
			};
			// Each copied property is re-owned by AddProperty, so its Product points at the clone
			// rather than the source.
			foreach (KeyValuePair<string, PELRIMEXProductProperty> objPair in objProduct._mapProperties) {
				objCloned.AddProperty(PELRIMEXProductProperty.Clone(objPair.Value));
			}
			objCloned._objDrawing = PELRIMEXDrawing.Clone(objProduct._objDrawing);
			// Sub-products are cloned with their own handles. Only this top-level product takes
			// sHandle.
			foreach (PELRIMEXProduct objSubProduct in objProduct._lstSubProducts) { 
				objCloned.AddSubProduct(Clone(objSubProduct));
			}
			return objCloned;
		}

		/// <summary>
		/// Initial constructor.
		/// </summary>
		/// <param name="sId">Part number</param>
		/// <param name="sHandle">Handle</param>
		/// <param name="sLibraryId">Library Id</param>
		/// <param name="sAuthorId">Author Id</param>
		public PELRIMEXProduct(string sId, string sHandle, string sLibraryId, string sAuthorId) {
			_sId = sId;
			_sLibraryId = sLibraryId;
			_sAuthorId = sAuthorId;
			_sHandle = sHandle;
			_objCategory = Category.Default;
			InitializeAttributes();
		}
		/// <summary>
		/// Initial constructor.
		/// </summary>
		/// <param name="sId">Part number</param>
		/// <param name="sHandle">Handle</param>
		/// <param name="sLibraryId">Library Id</param>
		/// <param name="sAuthorId">Author Id</param>
		/// <param name="sCategory">Category Id</param>
		public PELRIMEXProduct(string sId, string sHandle, string sLibraryId, string sAuthorId, string sCategory) {
			_sId = sId;
			_sLibraryId = sLibraryId;
			_sAuthorId = sAuthorId;
			_sHandle = sHandle;
			// The category comes from the given identifier. The other string constructor uses
			// Category.Default instead.
			_objCategory = Category.FromIdentifier(sCategory);
			InitializeAttributes();
		}
		/// <summary>
		/// Initial constructor.
		/// </summary>
		/// <param name="objProduct">Product</param>
		public PELRIMEXProduct(IPRODUCT objProduct) {
			_sId = objProduct.PartNumber;
			// The handle starts out equal to the part number.
			_sHandle = objProduct.PartNumber;
			_sLibraryId = objProduct.Library.Number;
			_sAuthorId = objProduct.Library.Author.Number;
			_objCategory = objProduct.CategoryType;
			InitializeAttributes();
		}

		private void InitializeAttributes() {
			// The transform has 16 entries, all zero until set. It is not an identity matrix.
			_arrTransform = new double[16];
			// Property names are matched ignoring case.
			_mapProperties = new Dictionary<string, PELRIMEXProductProperty>(StringComparer.InvariantCultureIgnoreCase);
			// Product does not override Equals, so this set rejects the same instance twice but
			// accepts equal-looking clones.
			_lstSubProducts = new HashSet<PELRIMEXProduct>();
		}

		/// <summary>
		/// Add a product property.
		/// </summary>
		/// <param name="objProperty">Product property</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddProperty(PELRIMEXProductProperty objProperty) {
			// An existing property with the same name, ignoring case, is replaced. The property is
			// re-owned by this product. A null property throws.
			string sName = objProperty.Name;
			objProperty.Product = this;
			_mapProperties[sName] = objProperty;
			return true;
		}
		/// <summary>
		/// Remove an existing product property.
		/// </summary>
		/// <param name="sId">Product property name</param>
		/// <returns>True if removed, false otherwise (likely doesn't exist)</returns>
		public bool RemoveProperty(string sId) {
			return _mapProperties.Remove(sId);
		}
		/// <summary>
		/// Remove all properties from product.
		/// </summary>
		public void ClearProperties() {
			_mapProperties.Clear();
		}
		/// <summary>
		/// Check if a certain product property exists
		/// </summary>
		/// <param name="sId">Product property name</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasProperty(string sId) {
			return _mapProperties.ContainsKey(sId);
		}
		/// <summary>
		/// Get a certain product property
		/// </summary>
		/// <param name="sId">Product property name</param>
		/// <returns>Product property or null</returns>
		public PELRIMEXProductProperty GetProperty(string sId) {
			if (_mapProperties.ContainsKey(sId)) {
				return _mapProperties[sId];
			}
			return null;
		}
		/// <summary>
		/// Get a list of all product properties.
		/// </summary>
		/// <returns>Array of product properties</returns>
		public PELRIMEXProductProperty[] GetProperties() {
			return _mapProperties.Values.ToArray();
		}

		/// <summary>
		/// Add a subproduct to this product.
		/// </summary>
		/// <param name="objSubProduct">Subproduct</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddSubProduct(PELRIMEXProduct objSubProduct) {
			// The project check runs before the add, and the project is assigned only after a
			// successful add. A rejected or duplicate child therefore keeps its current project.
			if ((_objProject != null) && (!_objProject.CanAddProduct(objSubProduct))) {
				return false;
			}
			if (!_lstSubProducts.Add(objSubProduct)) {
				return false;
			}
			objSubProduct.Project = _objProject;
			return true;
		}
		/// <summary>
		/// Remove a subproduct.
		/// </summary>
		/// <param name="objSubProduct">Subproduct to remove</param>
		/// <returns>True if removed, false otherwise (likely doesn't exist)</returns>
		public bool RemoveSubProduct(PELRIMEXProduct objSubProduct) {
			if (_lstSubProducts.Remove(objSubProduct)) {
				// The detached child loses its project, and so does its whole subtree through the
				// Project setter.
				objSubProduct.Project = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Remove all subproducts.
		/// </summary>
		public void ClearSubProducts() {
			// Children are detached before the set is cleared, so none keeps a project after
			// leaving the tree.
			foreach (PELRIMEXProduct objChild in _lstSubProducts) {
				objChild.Project = null;
			}
			_lstSubProducts.Clear();
		}
		/// <summary>
		/// Check if a certain subproduct exists.
		/// </summary>
		/// <param name="objProduct">Product to find</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasSubProduct(PELRIMEXProduct objProduct) {
			return _lstSubProducts.Contains(objProduct);
		}
		/// <summary>
		/// Get a list of all subproducts.
		/// </summary>
		/// <returns>Array of all subproducts</returns>
		public PELRIMEXProduct[] GetSubProducts() {
			return _lstSubProducts.ToArray();
		}

		private bool GetIsMain() {
			if (_objProject == null) {
				return false;
			}
			// All four main-part fields must be non-empty. Otherwise no product is the main one.
			if (string.IsNullOrEmpty(_objProject.MainPartNumberAuthor) ||
				string.IsNullOrEmpty(_objProject.MainPartNumberLibrary) ||
				string.IsNullOrEmpty(_objProject.MainPartNumber) ||
				string.IsNullOrEmpty(_objProject.MainPartNumberHandle)) {
				return false;
			}
			// All four values must match, ignoring case. A product with a null id or handle never
			// matches.
			return _objProject.MainPartNumberAuthor.Equals(_sAuthorId, StringComparison.InvariantCultureIgnoreCase) &&
				_objProject.MainPartNumberLibrary.Equals(_sLibraryId, StringComparison.InvariantCultureIgnoreCase) &&
				_objProject.MainPartNumber.Equals(_sId, StringComparison.InvariantCultureIgnoreCase) &&
				_objProject.MainPartNumberHandle.Equals(_sHandle, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Set the handle.
		/// </summary>
		/// <param name="sHandle">Handle</param>
		public void SetHandle(string sHandle) {
			_sHandle = sHandle;
			FirePropertyChanged("Handle");
		}
		/// <summary>
		/// Set the id.
		/// </summary>
		/// <param name="sPartNumber">Part number</param>
		public void SetPartNumber(string sPartNumber) {
			_sId = sPartNumber;
			// ProductPartNumber is read from Id, so both names are raised.
			FirePropertyChanged("Id");
			FirePropertyChanged("ProductPartNumber");
		}

		/// <summary>
		/// Get or set the project associated with this product
		/// </summary>
		public PELRIMEXProject Project {
			get { return _objProject; }
			// The project is pushed down the whole sub-product tree recursively. The tree must
			// therefore not contain this product again below itself.
			set {
				_objProject = value;
				foreach (PELRIMEXProduct objChild in _lstSubProducts) {
					objChild.Project = value;
				}
			}
		}
		/// <summary>
		/// Get the part number
		/// </summary>
		public string Id {
			get { return _sId; }
		}
		/// <summary>
		/// Get or set the part number description.
		/// </summary>
		public string Description {
			get { return _sDescription; }
			set {
				_sDescription = value;
				FirePropertyChanged("Description");
			}
		}
		/// <summary>
		/// Get the part number handle.
		/// </summary>
		public string Handle {
			get { return _sHandle; }
		}
		/// <summary>
		/// Get or set the library Id of the part number.
		/// </summary>
		public string LibraryId {
			get { return _sLibraryId; }
			set {
				_sLibraryId = value;
				FirePropertyChanged("LibraryId");
			}
		}
		/// <summary>
		/// Get the library that owns this part number.
		/// </summary>
		public PELRIMEXLibrary Library {
			// The shared library is found from the current ids. Changing LibraryId or
			// AuthorId changes which instance this returns.
			get { return PELRIMEXLibrary.GetLibrary(_sLibraryId, _sAuthorId); }
		}
		/// <summary>
		/// Get or set the author Id of the part number.
		/// </summary>
		public string AuthorId {
			get { return _sAuthorId; }
			set {
				_sAuthorId = value;
				FirePropertyChanged("AuthorId");
			}
		}
		/// <summary>
		/// Get the author who created the part number.
		/// </summary>
		public PELRIMEXAuthor Author {
			get { return PELRIMEXAuthor.GetAuthor(_sAuthorId); }
		}
		/// <summary>
		/// Get the product layer.
		/// </summary>
		public PELRIMEXProjectLayer Layer {
			// Returns null when there is no project, even if a layer name is stored.
			get { return (_sLayer != null && _objProject != null) ? _objProject.GetLayer(_sLayer) : null; }
			set { _sLayer = (value == null) ? null : value.Name; FirePropertyChanged("Layer"); }
		}
		/// <summary>
		/// Get or set the layer name.
		/// </summary>
		public string LayerName {
			get { return _sLayer; }
			set { _sLayer = value; FirePropertyChanged("LayerName"); }
		}
		/// <summary>
		/// Get the created phase.
		/// </summary>
		public PELRIMEXProjectPhase PhaseCreated {
			get { return (_sPhaseCreated != null && _objProject != null) ? _objProject.GetPhase(_sPhaseCreated) : null; }
			set { _sPhaseCreated = (value == null) ? null : value.Name; FirePropertyChanged("PhaseCreated"); }
		}
		/// <summary>
		/// Get or set the created phase name.
		/// </summary>
		public string PhaseCreatedName {
			get { return _sPhaseCreated; }
			set { _sPhaseCreated = value; FirePropertyChanged("PhaseCreatedName"); }
		}
		/// <summary>
		/// Get or set the demolished phase.
		/// </summary>
		public PELRIMEXProjectPhase PhaseDemolished {
			get { return (_sPhaseDemolished != null && _objProject != null) ? _objProject.GetPhase(_sPhaseDemolished) : null; }
			set { _sPhaseDemolished = (value == null) ? null : value.Name; FirePropertyChanged("PhaseDemolished"); }
		}
		/// <summary>
		/// Get or set the demolished phase name.
		/// </summary>
		public string PhaseDemolishedName {
			get { return _sPhaseDemolished; }
			set { _sPhaseDemolished = value; FirePropertyChanged("PhaseDemolishedName"); }
		}
		/// <summary>
		/// Get the group of the product.
		/// </summary>
		public PELRIMEXProjectGroup Group {
			get { return (_sGroup != null && _objProject != null) ? _objProject.GetGroup(_sGroup) : null; }
			// Group registration and change events happen only when both the value and the project
			// are set. Setting null clears the name without any event.
			set { _sGroup = (value == null) ? null : value.Name; if ((value != null) && (_objProject != null)) { _objProject.AddGroup(value); FirePropertyChanged("Group"); FirePropertyChanged("GroupName"); } }
		}
		/// <summary>
		/// Get or set the group name of the product.
		/// </summary>
		public string GroupName {
			get { return _sGroup; }
			// A non-empty name is added to the project's groups. No event is raised when there is
			// no project or the name is empty.
			set { _sGroup = value; if (!string.IsNullOrEmpty(value) && (_objProject != null)) { _objProject.AddGroup(value); FirePropertyChanged("GroupName"); } }
		}
		/// <summary>
		/// Get or set the product options number
		/// </summary>
		public string OptionsNumber {
			get { return _sOptionsNumber; }
			set { _sOptionsNumber = value; FirePropertyChanged("OptionsNumber"); }
		}
		/// <summary>
		/// Get or set the product options description.
		/// </summary>
		public string OptionsDescription {
			get { return _sOptionsDescription; }
			set { _sOptionsDescription = value; FirePropertyChanged("OptionsDescription"); }
		}
		/// <summary>
		/// Get the view of the product
		/// </summary>
		public PELRIMEXProjectView View {
			get { return (_sView != null && _objProject != null) ? _objProject.GetView(_sView) : null; }
			set { _sView = (value == null) ? null : value.Name; FirePropertyChanged("View"); }
		}
		/// <summary>
		/// Get or set the view name of the product.
		/// </summary>
		public string ViewName {
			get { return _sView; }
			set { _sView = value; FirePropertyChanged("ViewName"); }
		}
		/// <summary>
		/// Get the room of the product.
		/// </summary>
		public PELRIMEXProjectRoom Room {
			get { return (_sRoom != null && _objProject != null) ? _objProject.GetRoom(_sRoom) : null; }
			set { _sRoom = (value == null) ? null : value.Name; FirePropertyChanged("Room"); }
		}
		/// <summary>
		/// Get or set the room name of the product.
		/// </summary>
		public string RoomGuid {
			// Holds the room key that Room uses for the project lookup.
			get { return _sRoom; }
			set { _sRoom = value; FirePropertyChanged("RoomGuid"); }
		}
		/// <summary>
		/// Get or set if the product is 3D.
		/// </summary>
		public bool Is3D {
			get { return _bIs3D; }
			set { _bIs3D = value; FirePropertyChanged("Is3D"); }
		}
		/// <summary>
		/// Check if this is the main product.
		/// </summary>
		public bool IsMain {
			get { return GetIsMain(); }
		}
		/// <summary>
		/// Get or set the product transform matrix.
		/// </summary>
		public double[] Transform {
			get { return _arrTransform; }
			// The array is stored by reference, so later edits to it by the caller raise no event.
			set { _arrTransform = value; FirePropertyChanged("Transform"); }
		}
		/// <summary>
		/// Get or set the drawing associated with this product.
		/// </summary>
		public PELRIMEXDrawing Drawing {
			get { return _objDrawing; }
			set { _objDrawing = value; FirePropertyChanged("Drawing"); }
		}
		/// <summary>
		/// Get the total number of subproducts.
		/// </summary>
		public int SubProductsCount {
			get { return _lstSubProducts.Count; }
		}
		/// <summary>
		/// Get the product part number.
		/// </summary>
		public string ProductPartNumber {
			get { return Id; }
		}
		/// <summary>
		/// Get the library number of the product.
		/// </summary>
		public string LibraryNumber {
			get { return LibraryId; }
		}
		/// <summary>
		/// Get the author number of the product.
		/// </summary>
		public string AuthorNumber {
			get { return AuthorId; }
		}
		/// <summary>
		/// Get or set the category of the product.
		/// </summary>
		public Category Category {
			get { return _objCategory; }
			set {
				_objCategory = value;
				FirePropertyChanged("Category");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is read twice, so a handler removed between the check and the call can still
		/// be invoked.
		/// </summary>
		protected void FirePropertyChanged(string sPropertyName) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(sPropertyName));
			}
		}
				
	}
}
