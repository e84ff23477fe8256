/*
 * Holds one project's data in memory: descriptive strings, length and angle units, a set of
 * products, and case-insensitive keyed collections of layers, phases, groups, views, typicals and
 * rooms, plus a bag of extended properties and per-format graphics. Products refer to layers,
 * phases, groups, views and rooms. Adding a product first resolves those names through the Get
 * methods, which create missing layers, phases and views, and then registers the product's group.
 * Removing or clearing a collection also nulls the matching references on every product, and the
 * Add and Remove methods keep each item's Project back-reference in step. Clone builds a copy by
 * passing clones of each item through the same Add methods, so cloned layers, phases, groups,
 * views, rooms and products get the copy as their Project.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Util;
using PELRIMEX.Requirements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.IO.File.Data
{
    /// <summary>
    /// The project is the single owner that ties items together. Items point back to it through
    /// their Project property, and products point at its layers, phases, groups, views and rooms by
    /// object reference, so those links must be changed through this class to stay consistent.
    /// </summary>
    public class PELRIMEXProject :
        IProject, R0002, R0004, R0009, R0027
    {
        private string _sNumber;
        private string _sName;
        private string _sDescription;
        private string _sFilename;
        private string _sVersion;

        /// <summary>
        /// Units may be null here until first read or set. The LengthUnit and AngleUnit getters
        /// create a default instance on demand.
        /// </summary>
        private PELRIMEXLengthUnit _objLengthUnit;
        private PELRIMEXAngleUnit _objAngleUnit;

        private string _sMainPartNumber;
        private string _sMainPartNumberHandle;
        private string _sMainPartNumberLibrary;
        private string _sMainPartNumberAuthor;

        /// <summary>
        /// Duplicates are judged by PELRIMEXProduct's own equality. The enumeration order of the
        /// set is unspecified, so the arrays built from it come out in no fixed order.
        /// </summary>
        private HashSet<PELRIMEXProduct> _lstProducts;

        /// <summary>
        /// Each map is keyed by the item's Name and uses a case-insensitive comparer, so "Walls"
        /// and "WALLS" name the same slot.
        /// </summary>
        private Dictionary<string, PELRIMEXProjectLayer> _objLayers;
        private Dictionary<string, PELRIMEXProjectPhase> _objPhases;
        private Dictionary<string, PELRIMEXProjectGroup> _objGroups;
        private Dictionary<string, PELRIMEXProjectView> _objViews;
        /// <summary>
        /// Keyed by TypicalID rather than by name.
        /// </summary>
        private Dictionary<string, PELRIMEXTypical> _objTypical;
        /// <summary>
        /// Keyed by the room's Guid as a string, so lookups must pass the same text form that
        /// Guid.ToString produces, in any letter case.
        /// </summary>
        private Dictionary<string, PELRIMEXProjectRoom> _objRooms;

        // protected
        protected class PELRIMEXProjectProperties : IProjectProperties
        {
            /// <summary>
            /// Kept from the constructor, although none of the members below read it.
            /// </summary>
            private PELRIMEXProject _objProject;
            /// <summary>
            /// Names are compared case-insensitively, so setting "Color" and then "COLOR"
            /// overwrites one entry.
            /// </summary>
            private Dictionary<string, object> _mapPropertyValues;

            public PELRIMEXProjectProperties(PELRIMEXProject objProject)
            {
                _objProject = objProject;
                _mapPropertyValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Returns null both for a missing name and for a name stored with a null value. Use
            /// Contains to tell these two cases apart.
            /// </summary>
            public object GetExtendedPropertyValue(string sExtendedProperty)
            {
                if (_mapPropertyValues.ContainsKey(sExtendedProperty))
                {
                    return _mapPropertyValues[sExtendedProperty];
                }

                return null;
            }

            /// <summary>
            /// Adds or overwrites the entry without any check. A null value is stored as a present
            /// entry.
            /// </summary>
            public void SetExtendedPropertyValue(string sExtendedProperty, object objValue)
            {
                _mapPropertyValues[sExtendedProperty] = objValue;
            }

            /// <summary>
            /// A name that is not present is ignored silently.
            /// </summary>
            public void RemoveExtendedProperty(string sExtendedProperty)
            {
                if (_mapPropertyValues.ContainsKey(sExtendedProperty))
                {
                    _mapPropertyValues.Remove(sExtendedProperty);
                }
            }

            public void ClearExtendedProperties()
            {
                _mapPropertyValues.Clear();
            }

            #region "Accessors"
            public object this[string sExtendedProperty]
            {
                get
                {
                    return GetExtendedPropertyValue(sExtendedProperty);
                }

                set
                {
                    SetExtendedPropertyValue(sExtendedProperty, value);
                }
            }

            /// <summary>
            /// Returns a new list on each call. Changing it does not touch the stored properties,
            /// and later sets are not reflected in it.
            /// </summary>
            public List<string> ExtendedPropertyNames
            {
                get
                {
                    return _mapPropertyValues.Keys.ToList();
                }
            }
            #endregion

            public bool Contains(string sExtendedProperty)
            {
                return _mapPropertyValues.ContainsKey(sExtendedProperty);
            }
        }
        protected class PELRIMEXProjectGraphics : IProjectGraphics
        {
            private PELRIMEXProject _objProject;

            /// <summary>
            /// There is one title-to-graphic map for each format and dimension, and every map uses
            /// case-insensitive titles. A title in one map is independent of the same title in
            /// another.
            /// </summary>
            private Dictionary<string, ITYPICAL_GRAPHIC> _mapGraphicsDWG2D;
            private Dictionary<string, ITYPICAL_GRAPHIC> _mapGraphicsDWG3D;
            private Dictionary<string, ITYPICAL_GRAPHIC> _mapGraphicsRFA;
            private Dictionary<string, ITYPICAL_GRAPHIC> _mapGraphicsSKP2D;
            private Dictionary<string, ITYPICAL_GRAPHIC> _mapGraphicsSKP3D;

            public PELRIMEXProjectGraphics(PELRIMEXProject objProject)
            {
                _objProject = objProject;
                InitializeAttributes();
            }

            /// <summary>
            /// Allocates new dictionaries rather than clearing the old ones. This is shared by the
            /// constructor and ClearAllGraphics.
            /// </summary>
            private void InitializeAttributes()
            {
                _mapGraphicsDWG2D = new Dictionary<string, ITYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
                _mapGraphicsDWG3D = new Dictionary<string, ITYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
                _mapGraphicsRFA = new Dictionary<string, ITYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
                _mapGraphicsSKP2D = new Dictionary<string, ITYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
                _mapGraphicsSKP3D = new Dictionary<string, ITYPICAL_GRAPHIC>(StringComparer.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Old maps are replaced, not emptied. Title sequences obtained earlier from
            /// GetDWG2DTitles and the others still enumerate the former, unchanged maps.
            /// </summary>
            public void ClearAllGraphics()
            {
                InitializeAttributes();
            }

            /// <summary>
            /// Each Get returns null for an unknown title instead of throwing.
            /// </summary>
            public ITYPICAL_GRAPHIC GetDWG2D(string sTitle)
            {
                if (_mapGraphicsDWG2D.ContainsKey(sTitle))
                {
                    return _mapGraphicsDWG2D[sTitle];
                }

                return null;
            }

            public ITYPICAL_GRAPHIC GetDWG3D(string sTitle)
            {
                if (_mapGraphicsDWG3D.ContainsKey(sTitle))
                {
                    return _mapGraphicsDWG3D[sTitle];
                }

                return null;
            }

            public ITYPICAL_GRAPHIC GetRFA(string sTitle)
            {
                if (_mapGraphicsRFA.ContainsKey(sTitle))
                {
                    return _mapGraphicsRFA[sTitle];
                }

                return null;
            }

            public ITYPICAL_GRAPHIC GetSKP2D(string sTitle)
            {
                if (_mapGraphicsSKP2D.ContainsKey(sTitle))
                {
                    return _mapGraphicsSKP2D[sTitle];
                }

                return null;
            }

            public ITYPICAL_GRAPHIC GetSKP3D(string sTitle)
            {
                if (_mapGraphicsSKP3D.ContainsKey(sTitle))
                {
                    return _mapGraphicsSKP3D[sTitle];
                }

                return null;
            }

            /// <summary>
            /// Each Add stores under the title through the indexer, so adding a second graphic with
            /// an existing title replaces the first one without error.
            /// </summary>
            public void AddDWG2D(ITYPICAL_GRAPHIC objGraphic, string sTitle)
            {
                _mapGraphicsDWG2D[sTitle] = objGraphic;
            }

            public void AddDWG3D(ITYPICAL_GRAPHIC objGraphic, string sTitle)
            {
                _mapGraphicsDWG3D[sTitle] = objGraphic;
            }

            public void AddRFA(ITYPICAL_GRAPHIC objGraphic, string sTitle)
            {
                _mapGraphicsRFA[sTitle] = objGraphic;
            }

            public void AddSKP2D(ITYPICAL_GRAPHIC objGraphic, string sTitle)
            {
                _mapGraphicsSKP2D[sTitle] = objGraphic;
            }

            public void AddSKP3D(ITYPICAL_GRAPHIC objGraphic, string sTitle)
            {
                _mapGraphicsSKP3D[sTitle] = objGraphic;
            }

            /// <summary>
            /// Each Titles method returns the live key collection of its map, not a copy. Adding a
            /// graphic of that format while enumerating the collection makes the enumerator throw
            /// InvalidOperationException.
            /// </summary>
            public IEnumerable<string> GetDWG2DTitles()
            {
                return _mapGraphicsDWG2D.Keys;
            }

            public IEnumerable<string> GetDWG3DTitles()
            {
                return _mapGraphicsDWG3D.Keys;
            }

            public IEnumerable<string> GetRFATitles()
            {
                return _mapGraphicsRFA.Keys;
            }

            public IEnumerable<string> GetSKP2DTitles()
            {
                return _mapGraphicsSKP2D.Keys;
            }

            public IEnumerable<string> GetSKP3DTitles()
            {
                return _mapGraphicsSKP3D.Keys;
            }
        }

        /// <summary>
        /// Both helpers are created once in the constructor and never replaced, so every read of
        /// ExtendedProperties or Graphics sees the same instance.
        /// </summary>
        private PELRIMEXProjectProperties _objProjectProperties;
        private PELRIMEXProjectGraphics _objProjectGraphics;

        /// <summary>
        /// A null input gives null. The string fields are assigned directly, while units and every
        /// collection item are cloned. The clone's extended properties, graphics and option flags
        /// are not copied: the clone keeps the empty helpers and default values made by its
        /// constructor.
        /// </summary>
        public static PELRIMEXProject Clone(PELRIMEXProject objProject)
        {
            if (objProject == null)
                return null;

            // Starting from the public constructor gives the clone its own empty dictionaries,
            // product set and helpers before anything is added.
            PELRIMEXProject objCloneProject = new PELRIMEXProject();

            objCloneProject._sNumber = objProject._sNumber;
            objCloneProject._sName = objProject._sName;
            objCloneProject._sDescription = objProject._sDescription;
            objCloneProject._sFilename = objProject._sFilename;
            objCloneProject._sVersion = objProject._sVersion;

            objCloneProject._objLengthUnit = PELRIMEXLengthUnit.Clone(objProject._objLengthUnit);
            objCloneProject._objAngleUnit = PELRIMEXAngleUnit.Clone(objProject._objAngleUnit);

            objCloneProject._sMainPartNumber = objProject._sMainPartNumber;
            objCloneProject._sMainPartNumberAuthor = objProject._sMainPartNumberAuthor;
            objCloneProject._sMainPartNumberHandle = objProject._sMainPartNumberHandle;
            objCloneProject._sMainPartNumberLibrary = objProject._sMainPartNumberLibrary;

            foreach (KeyValuePair<string, PELRIMEXProjectLayer> kvpLayer in objProject._objLayers)
            {
                // Going through AddLayer, rather than writing the map directly, sets each cloned
                // layer's Project to the new project. The same holds for the phase, group, view,
                // product and room loops.
                objCloneProject.AddLayer(PELRIMEXProjectLayer.Clone(kvpLayer.Value));
            }

            foreach (KeyValuePair<string, PELRIMEXProjectPhase> kvpPhase in objProject._objPhases)
            {
                objCloneProject.AddPhase(PELRIMEXProjectPhase.Clone(kvpPhase.Value));
            }

            foreach (KeyValuePair<string, PELRIMEXProjectGroup> kvpGroup in objProject._objGroups)
            {
                objCloneProject.AddGroup(PELRIMEXProjectGroup.Clone(kvpGroup.Value));
            }

            foreach (KeyValuePair<string, PELRIMEXProjectView> kvpView in objProject._objViews)
            {
                objCloneProject.AddView(PELRIMEXProjectView.Clone(kvpView.Value));
            }

            // Products are added after the layers, phases, groups and views, so the ones they name
            // are already the cloned objects and CanAddProduct and AddGroup create nothing new.
            foreach (PELRIMEXProduct objProduct in objProject._lstProducts)
            {
                objCloneProject.AddProduct(PELRIMEXProduct.Clone(objProduct));
            }

            // Typicals are added after products. AddTypical does not set any back-reference, so a
            // cloned typical's Project-like state is whatever PELRIMEXTypical.Clone gives it.
            foreach (KeyValuePair<string, PELRIMEXTypical> kvpTypical in objProject._objTypical)
            {
                objCloneProject.AddTypical(PELRIMEXTypical.Clone(kvpTypical.Value));
            }

            foreach (KeyValuePair<string, PELRIMEXProjectRoom> kvpRoom in objProject._objRooms)
            {
                objCloneProject.AddRoom(PELRIMEXProjectRoom.Clone(kvpRoom.Value));
            }

            return objCloneProject;
        }

        /// <summary>
        /// Every name-keyed map uses InvariantCultureIgnoreCase, matching the comparers used in the
        /// product lookups below.
        /// </summary>
        public PELRIMEXProject()
        {
            _lstProducts = new HashSet<PELRIMEXProduct>();

            _objLayers = new Dictionary<string, PELRIMEXProjectLayer>(StringComparer.InvariantCultureIgnoreCase);
            _objPhases = new Dictionary<string, PELRIMEXProjectPhase>(StringComparer.InvariantCultureIgnoreCase);
            _objGroups = new Dictionary<string, PELRIMEXProjectGroup>(StringComparer.InvariantCultureIgnoreCase);
            _objViews = new Dictionary<string, PELRIMEXProjectView>(StringComparer.InvariantCultureIgnoreCase);
            _objTypical = new Dictionary<string, PELRIMEXTypical>(StringComparer.InvariantCultureIgnoreCase);
            _objRooms = new Dictionary<string, PELRIMEXProjectRoom>(StringComparer.InvariantCultureIgnoreCase);

            _objProjectProperties = new PELRIMEXProjectProperties(this);
            _objProjectGraphics = new PELRIMEXProjectGraphics(this);
        }

        public string Number
        {
            get
            {
                return _sNumber;
            }

            set
            {
                _sNumber = value;
            }
        }

        public string Name
        {
            get
            {
                return _sName;
            }

            set
            {
                _sName = value;
            }
        }

        public string Description
        {
            get
            {
                return _sDescription;
            }

            set
            {
                _sDescription = value;
            }
        }

        public string MainPartNumberHandle
        {
            get
            {
                return _sMainPartNumberHandle;
            }

            set
            {
                _sMainPartNumberHandle = value;
            }
        }

        public string MainPartNumber
        {
            get
            {
                return _sMainPartNumber;
            }

            set
            {
                _sMainPartNumber = value;
            }
        }

        public string MainPartNumberLibrary
        {
            get
            {
                return _sMainPartNumberLibrary;
            }

            set
            {
                _sMainPartNumberLibrary = value;
            }
        }

        public string MainPartNumberAuthor
        {
            get
            {
                return _sMainPartNumberAuthor;
            }

            set
            {
                _sMainPartNumberAuthor = value;
            }
        }

        public string Filename
        {
            get
            {
                return _sFilename;
            }

            set
            {
                _sFilename = value;
            }
        }

        public string Version
        {
            get
            {
                return _sVersion;
            }

            set
            {
                _sVersion = value;
            }
        }

        /// <summary>
        /// A first read creates a default PELRIMEXLengthUnit and keeps it, so the getter never
        /// returns null. Assigning null resets it to lazy creation.
        /// </summary>
        public PELRIMEXLengthUnit LengthUnit
        {
            get
            {
                if (_objLengthUnit == null)
                {
                    _objLengthUnit = new PELRIMEXLengthUnit();
                }

                return _objLengthUnit;
            }

            set
            {
                _objLengthUnit = value;
            }
        }

        /// <summary>
        /// Same lazy rule as LengthUnit: the first read after construction or after assigning null
        /// creates a default PELRIMEXAngleUnit.
        /// </summary>
        public PELRIMEXAngleUnit AngleUnit
        {
            get
            {
                if (_objAngleUnit == null)
                {
                    _objAngleUnit = new PELRIMEXAngleUnit();
                }

                return _objAngleUnit;
            }

            set
            {
                _objAngleUnit = value;
            }
        }

        #region "Product"

        /// <summary>
        /// Exposes the live set. Adding or removing through it skips AddProduct and RemoveProduct,
        /// so no checks run, no group is registered and the Project back-reference is not updated.
        /// </summary>
        public HashSet<PELRIMEXProduct> Products
        {
            get
            {
                return _lstProducts;
            }
        }
        
        /// <summary>
        /// Matches the handle case-insensitively. Only whether some product matches is reported,
        /// not how many do.
        /// </summary>
        public bool HasProduct(string sHandle)
        {
            PELRIMEXProduct objProduct = _lstProducts.FirstOrDefault(objPELRIMEXProduct => objPELRIMEXProduct.Handle.Equals(sHandle, StringComparison.InvariantCultureIgnoreCase));

            return objProduct != null;
        }

        /// <summary>
        /// Order matters. CanAddProduct runs first and, through GetLayer, GetPhase and GetView, may
        /// create layer, phase and view entries even when the set then rejects the product as a
        /// duplicate. Only after the set accepts it are the group registered and the back-reference
        /// set.
        /// </summary>
        public bool AddProduct(PELRIMEXProduct objProduct)
        {
            if (!CanAddProduct(objProduct))
            {
                return false;
            }

            if (!_lstProducts.Add(objProduct))
            {
                return false;
            }

            // The outcome of AddGroup is ignored. An empty group name, or a name already held by a
            // different group object, leaves the group map unchanged while the product is still
            // added.
            AddGroup(objProduct.GroupName);

            objProduct.Project = this;

            return true;
        }

        /// <summary>
        /// Results of the individual adds are discarded, so callers cannot learn which products
        /// were rejected.
        /// </summary>
        public void AddProducts(List<PELRIMEXProduct> lstProducts)
        {
            lstProducts.ForEach(objPELRIMEXProduct => AddProduct(objPELRIMEXProduct));
        }

        /// <summary>
        /// Matches are copied into a list before removal, because removing from the set while
        /// enumerating its Where query would invalidate the enumerator. Since &amp;&amp;
        /// short-circuits, once one removal returns false the later matches are not attempted and
        /// the result stays false.
        /// </summary>
        public bool RemoveProduct(string sHandle)
        {
            List<PELRIMEXProduct> lstDelete = _lstProducts.Where(objItem => objItem.Handle.Equals(sHandle, StringComparison.InvariantCultureIgnoreCase)).ToList();
            if (lstDelete.Count() > 0)
            {
                bool bOutcome = true;
                foreach (PELRIMEXProduct objProduct in lstDelete)
                {
                    bOutcome = bOutcome && RemoveProduct(objProduct);
                }
                return bOutcome;
            }

            return false;
        }

        /// <summary>
        /// Clears the product's Project only when the set actually held it, so a product owned by
        /// another project is left untouched.
        /// </summary>
        public bool RemoveProduct(PELRIMEXProduct objProduct)
        {
            if (_lstProducts.Remove(objProduct))
            {
                objProduct.Project = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Identity here is the triple of AuthorNumber, LibraryNumber and ProductPartNumber,
        /// compared case-insensitively, not object reference. Only the first matching product is
        /// removed, even when several share the triple.
        /// </summary>
        public bool RemoveProductByGUIDs(PELRIMEXProduct objPELRIMEXProduct)
        {
            PELRIMEXProduct objProduct = _lstProducts.FirstOrDefault(x =>
                x.AuthorNumber.Equals(objPELRIMEXProduct.AuthorNumber, StringComparison.InvariantCultureIgnoreCase) &&
                x.LibraryNumber.Equals(objPELRIMEXProduct.LibraryNumber, StringComparison.InvariantCultureIgnoreCase) &&
                x.ProductPartNumber.Equals(objPELRIMEXProduct.ProductPartNumber, StringComparison.InvariantCultureIgnoreCase));

            if (objProduct == null)
            {
                return false;
            }

            return RemoveProduct(objProduct);
        }

        /// <summary>
        /// Back-references are cleared before the set is emptied, because after Clear there is
        /// nothing left to iterate.
        /// </summary>
        public void ClearProducts()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.Project = null;
            }

            _lstProducts.Clear();
        }

        public bool HasProduct(PELRIMEXProduct objProduct)
        {
            return _lstProducts.Contains(objProduct);
        }

        /// <summary>
        /// Returns a snapshot array. Later changes to the project do not alter it.
        /// </summary>
        public PELRIMEXProduct[] GetProducts()
        {
            return _lstProducts.ToArray();
        }

        public PELRIMEXProductGrouped[] GetProductsGrouped()
        {
            return GetProductsGrouped(GetProducts());
        }

        /// <summary>
        /// Products are merged by the concatenation of author, library and part number, using a
        /// case-insensitive map. For example, three products with "A1", "L2", "P3" all give the key
        /// "A1L2P3": the first creates the group entry around itself, and the next two call
        /// IncrementCounter on it.
        /// </summary>
        public PELRIMEXProductGrouped[] GetProductsGrouped(PELRIMEXProduct[] arrProducts)
        {
            Dictionary<string, PELRIMEXProductGrouped> mapProducts = new Dictionary<string, PELRIMEXProductGrouped>(StringComparer.InvariantCultureIgnoreCase);

            string sKey;

            foreach (PELRIMEXProduct objProduct in arrProducts)
            {
                sKey = string.Format("{0}{1}{2}", objProduct.AuthorNumber, objProduct.LibraryNumber, objProduct.ProductPartNumber);

                if (!mapProducts.ContainsKey(sKey))
                {
                    mapProducts[sKey] = new PELRIMEXProductGrouped(objProduct);
                }
                else
                {
                    mapProducts[sKey].IncrementCounter();
                }
            }

            return mapProducts.Values.ToArray();
        }

        #endregion

        #region "Layer"

        /// <summary>
        /// The add is rejected only when a different object already holds the name. Re-adding the
        /// same layer returns true and re-stamps its Project. For example, adding a second layer
        /// named "WALLS" while "Walls" is present returns false and keeps the first.
        /// </summary>
        public bool AddLayer(PELRIMEXProjectLayer objLayer)
        {
            string sName = objLayer.Name;
            if (_objLayers.ContainsKey(sName) && _objLayers[sName] != objLayer)
            {
                return false;
            }

            objLayer.Project = this;
            _objLayers[sName] = objLayer;

            return true;
        }

        /// <summary>
        /// The name must be present, since the dictionary indexer throws KeyNotFoundException
        /// otherwise. Product links are cleared by reference before the layer is detached and
        /// removed.
        /// </summary>
        public bool RemoveLayer(string sName)
        {
            PELRIMEXProjectLayer objLayer = _objLayers[sName];
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                if (objProduct.Layer == objLayer)
                {
                    objProduct.Layer = null;
                }
            }

            objLayer.Project = null;
            return _objLayers.Remove(sName);
        }

        /// <summary>
        /// Every product's Layer is set to null, whichever layer it pointed to, before the layers
        /// are detached and the map is emptied.
        /// </summary>
        public void ClearLayers()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.Layer = null;
            }

            foreach (KeyValuePair<string, PELRIMEXProjectLayer> kvpLayer in _objLayers)
            {
                kvpLayer.Value.Project = null;
            }

            _objLayers.Clear();
        }

        /// <summary>
        /// This is a get-or-create lookup. An unknown name adds a new layer with that name and
        /// returns it, so callers, including CanAddProduct, register names simply by asking for
        /// them.
        /// </summary>
        public PELRIMEXProjectLayer GetLayer(string sName)
        {
            if (!_objLayers.ContainsKey(sName))
            {
                AddLayer(new PELRIMEXProjectLayer(sName));
            }

            return _objLayers[sName];
        }

        /// <summary>
        /// The array is a snapshot of the values in dictionary order.
        /// </summary>
        public PELRIMEXProjectLayer[] GetLayers()
        {
            PELRIMEXProjectLayer[] arrLayer = new PELRIMEXProjectLayer[_objLayers.Count];
            _objLayers.Values.CopyTo(arrLayer, 0);

            return arrLayer;
        }
        #endregion

        #region "Phase"

        /// <summary>
        /// This follows the same rule as AddLayer: a clash with a different object under the same
        /// name, compared case-insensitively, returns false, and re-adding the same phase succeeds.
        /// </summary>
        public bool AddPhase(PELRIMEXProjectPhase objPhase)
        {
            string sName = objPhase.Name;
            if (_objPhases.ContainsKey(sName) && _objPhases[sName] != objPhase)
            {
                return false;
            }

            objPhase.Project = this;
            _objPhases[sName] = objPhase;

            return true;
        }

        /// <summary>
        /// The name must exist, or the indexer throws. A product can refer to the removed phase
        /// both as its creation phase and as its demolition phase, so both links are checked
        /// separately.
        /// </summary>
        public bool RemovePhase(string sName)
        {
            PELRIMEXProjectPhase objPhase = _objPhases[sName];
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                if (objProduct.PhaseCreated == objPhase)
                {
                    objProduct.PhaseCreated = null;
                }

                if (objProduct.PhaseDemolished == objPhase)
                {
                    objProduct.PhaseDemolished = null;
                }
            }

            objPhase.Project = null;
            return _objPhases.Remove(sName);
        }

        /// <summary>
        /// Both the creation and demolition phase links are cleared on every product, not only on
        /// those that pointed to a phase in this map.
        /// </summary>
        public void ClearPhases()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.PhaseCreated = null;
                objProduct.PhaseDemolished = null;
            }

            foreach (KeyValuePair<string, PELRIMEXProjectPhase> kvpPhase in _objPhases)
            {
                kvpPhase.Value.Project = null;
            }

            _objPhases.Clear();
        }

        /// <summary>
        /// Get-or-create, as with GetLayer. Unknown phase names become new phases.
        /// </summary>
        public PELRIMEXProjectPhase GetPhase(string sName)
        {
            if (!_objPhases.ContainsKey(sName))
            {
                AddPhase(new PELRIMEXProjectPhase(sName));
            }

            return _objPhases[sName];
        }

        public PELRIMEXProjectPhase[] GetPhases()
        {
            PELRIMEXProjectPhase[] arrPhases = new PELRIMEXProjectPhase[_objPhases.Count];
            _objPhases.Values.CopyTo(arrPhases, 0);

            return arrPhases;
        }
        #endregion

        #region "Group"

        /// <summary>
        /// A null or empty name returns false without creating anything. Otherwise a new group is
        /// built whose description equals its name, and it is added only if no different group
        /// already uses that name.
        /// </summary>
        public bool AddGroup(string sGroupName)
        {
            if (string.IsNullOrEmpty(sGroupName))
            {
                return false;
            }

            PELRIMEXProjectGroup objGroup = new PELRIMEXProjectGroup(sGroupName);
            objGroup.Description = sGroupName;
            return AddGroup(objGroup);
        }

        /// <summary>
        /// This follows the same clash rule as AddLayer, keyed by the group's Name.
        /// </summary>
        public bool AddGroup(PELRIMEXProjectGroup objGroup)
        {
            string sName = objGroup.Name;
            if (_objGroups.ContainsKey(sName) && _objGroups[sName] != objGroup)
            {
                return false;
            }

            objGroup.Project = this;
            _objGroups[sName] = objGroup;

            return true;
        }

        /// <summary>
        /// The name must exist, or the indexer throws. Products are unlinked by reference before
        /// the group is detached.
        /// </summary>
        public bool RemoveGroup(string sName)
        {
            PELRIMEXProjectGroup objGroup = _objGroups[sName];
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                if (objProduct.Group == objGroup)
                {
                    objProduct.Group = null;
                }
            }

            objGroup.Project = null;
            return _objGroups.Remove(sName);
        }

        public void ClearGroups()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.Group = null;
            }

            foreach (KeyValuePair<string, PELRIMEXProjectGroup> kvpGroup in _objGroups)
            {
                kvpGroup.Value.Project = null;
            }

            _objGroups.Clear();
        }

        /// <summary>
        /// Unlike GetLayer, GetPhase and GetView, this lookup does not create anything. An unknown
        /// name returns null.
        /// </summary>
        public PELRIMEXProjectGroup GetGroup(string sName)
        {
            if (_objGroups.ContainsKey(sName))
            {
                return _objGroups[sName];
            }

            return null;
        }

        public PELRIMEXProjectGroup[] GetGroups()
        {
            PELRIMEXProjectGroup[] arrGroup = new PELRIMEXProjectGroup[_objGroups.Count];
            _objGroups.Values.CopyTo(arrGroup, 0);

            return arrGroup;
        }
        #endregion

        #region "View"

        /// <summary>
        /// This follows the same clash rule as AddLayer, and it sets the view's Project to this
        /// project.
        /// </summary>
        public bool AddView(PELRIMEXProjectView objView)
        {
            string sName = objView.Name;
            if (_objViews.ContainsKey(sName) && _objViews[sName] != objView)
            {
                return false;
            }

            objView.Project = this;
            _objViews[sName] = objView;

            return true;
        }

        /// <summary>
        /// Stores the view under the same clash rule but leaves its Project as it was. The view can
        /// then sit in this map while still pointing to another project.
        /// </summary>
        public bool AddViewWithOriginalProject(PELRIMEXProjectView objView)
        {
            string sName = objView.Name;
            if (_objViews.ContainsKey(sName) && _objViews[sName] != objView)
            {
                return false;
            }
            
            _objViews[sName] = objView;

            return true;
        }

        /// <summary>
        /// The name must exist, or the indexer throws. Products showing this view are unlinked by
        /// reference.
        /// </summary>
        public bool RemoveView(string sName)
        {
            PELRIMEXProjectView objView = _objViews[sName];
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                if (objProduct.View == objView)
                {
                    objProduct.View = null;
                }
            }

            objView.Project = null;
            return _objViews.Remove(sName);
        }

        public void ClearViews()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.View = null;
            }
            foreach (KeyValuePair<string, PELRIMEXProjectView> kvpView in _objViews)
            {
                kvpView.Value.Project = null;
            }

            _objViews.Clear();
        }

        /// <summary>
        /// Get-or-create, as with GetLayer. Unknown view names become new views.
        /// </summary>
        public PELRIMEXProjectView GetView(string sName)
        {
            if (!_objViews.ContainsKey(sName))
            {
                AddView(new PELRIMEXProjectView(sName));
            }

            return _objViews[sName];
        }
        
        public PELRIMEXProjectView[] GetViews()
        {
            PELRIMEXProjectView[] arrViews = new PELRIMEXProjectView[_objViews.Count];
            _objViews.Values.CopyTo(arrViews, 0);

            return arrViews;
        }
        #endregion

        #region "Room"
        
        /// <summary>
        /// The key is objRoom.Guid.ToString(). A different room object with the same Guid is
        /// rejected, while re-adding the same room succeeds and re-stamps its Project.
        /// </summary>
        public bool AddRoom(PELRIMEXProjectRoom objRoom)
        {
            string sRoomGuid = objRoom.Guid.ToString();
            if (_objRooms.ContainsKey(sRoomGuid) && _objRooms[sRoomGuid] != objRoom)
            {
                return false;
            }

            objRoom.Project = this;
            _objRooms[sRoomGuid] = objRoom;

            return true;
        }

        /// <summary>
        /// Stores the room under the same Guid key and clash rule as AddRoom, but does not change
        /// its Project.
        /// </summary>
        public bool AddRoomWithOriginalProject(PELRIMEXProjectRoom objRoom)
        {
            string sRoomGuid = objRoom.Guid.ToString();
            if (_objRooms.ContainsKey(sRoomGuid) && _objRooms[sRoomGuid] != objRoom)
            {
                return false;
            }
            
            _objRooms[sRoomGuid] = objRoom;

            return true;
        }

        /// <summary>
        /// sGuid must match a stored key, or the indexer throws. The comparison ignores letter case
        /// but not the format of the text.
        /// </summary>
        public bool RemoveRoom(string sGuid)
        {
            PELRIMEXProjectRoom objRoom = _objRooms[sGuid];
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                if (objProduct.Room == objRoom)
                {
                    objProduct.Room = null;
                }
            }

            objRoom.Project = null;
            return _objRooms.Remove(sGuid);
        }

        public void ClearRooms()
        {
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objProduct.Room = null;
            }
            
            foreach (KeyValuePair<string, PELRIMEXProjectRoom> kvpRoom in _objRooms)
            {
                kvpRoom.Value.Project = null;
            }

            _objRooms.Clear();
        }
        
        /// <summary>
        /// Get-or-create. A new room is built from the string and stored under its own Guid text.
        /// The entry is then read back under sRoomGuid, so the string has to equal the key that
        /// AddRoom stored.
        /// </summary>
        public PELRIMEXProjectRoom GetRoom(string sRoomGuid)
        {
            if (!_objRooms.ContainsKey(sRoomGuid))
            {
                AddRoom(new PELRIMEXProjectRoom(sRoomGuid));
            }

            return _objRooms[sRoomGuid];
        }
        
        public PELRIMEXProjectRoom[] GetRooms()
        {
            PELRIMEXProjectRoom[] arrRooms = new PELRIMEXProjectRoom[_objRooms.Count];
            _objRooms.Values.CopyTo(arrRooms, 0);

            return arrRooms;
        }
        #endregion

        #region "Typicals"

        /// <summary>
        /// Results are discarded. A typical whose TypicalID is already taken by a different object
        /// is skipped silently.
        /// </summary>
        public void AddTypicals(List<PELRIMEXTypical> lstTypicals)
        {
            lstTypicals.ForEach(objTypical => AddTypical(objTypical));
        }

        /// <summary>
        /// Keyed by TypicalID with the same clash rule as the other maps. No Project back-reference
        /// is set for typicals.
        /// </summary>
        public bool AddTypical(PELRIMEXTypical objTypical)
        {
            string sTypicalId = objTypical.TypicalID;

            if (_objTypical.ContainsKey(sTypicalId) && _objTypical[sTypicalId] != objTypical)
            {
                return false;
            }

            _objTypical[sTypicalId] = objTypical;

            return true;
        }

        public PELRIMEXTypical[] GetTypicals()
        {
            PELRIMEXTypical[] arrTypical = new PELRIMEXTypical[_objTypical.Count];
            _objTypical.Values.CopyTo(arrTypical, 0);

            return arrTypical;
        }
        #endregion

        #region "Library"

        /// <summary>
        /// Collects the distinct non-null libraries across all products. Products without a library
        /// are skipped, and the result order follows the hash set, not the products.
        /// </summary>
        public PELRIMEXLibrary[] GetUsedLibraries()
        {
            HashSet<PELRIMEXLibrary> hashLibraries = new HashSet<PELRIMEXLibrary>();

            PELRIMEXLibrary objLibrary;
            foreach (PELRIMEXProduct objProduct in _lstProducts)
            {
                objLibrary = objProduct.Library;
                if (objLibrary != null && !hashLibraries.Contains(objLibrary))
                {
                    hashLibraries.Add(objLibrary);
                }
            }

            PELRIMEXLibrary[] arrLibrary = new PELRIMEXLibrary[hashLibraries.Count];
            hashLibraries.CopyTo(arrLibrary);
            return arrLibrary;
        }
        #endregion

        #region "Checks"

        /// <summary>
        /// Checks the layer, phase and view names of the product and, recursively, of each of its
        /// sub-products. A null name means the product does not use that item and is skipped.
        /// </summary>
        public bool CanAddProduct(PELRIMEXProduct objProduct)
        {
            // GetLayer, GetPhase and GetView create a missing entry, so this check also registers
            // each name it meets in the project. Sub-products are only checked here; AddProduct
            // does not place them in the product set.
            if (objProduct.LayerName != null && GetLayer(objProduct.LayerName) == null)
            {
                return false;
            }

            if (objProduct.PhaseCreatedName != null && GetPhase(objProduct.PhaseCreatedName) == null)
            {
                return false;
            }

            if (objProduct.PhaseDemolishedName != null && GetPhase(objProduct.PhaseDemolishedName) == null)
            {
                return false;
            }

            if (objProduct.ViewName != null && GetView(objProduct.ViewName) == null)
            {
                return false;
            }

            PELRIMEXProduct[] arrChildren = objProduct.GetSubProducts();
            foreach (PELRIMEXProduct objChld in arrChildren)
            {
                if (!CanAddProduct(objChld))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Among products with the given part number, compared case-insensitively, a single match
        /// is returned directly. With several matches, the one whose Handle equals
        /// MainPartNumberHandle wins. Otherwise the last one enumerated is returned, and null when
        /// there is none. For example, two matches where neither is the main handle return the
        /// second one the set enumerates.
        /// </summary>
        public PELRIMEXProduct FindProduct(string sPartNumber)
        {
            // The query is lazy. Count() and the foreach below each run the filter over the set
            // again.
            IEnumerable<PELRIMEXProduct> e = _lstProducts.Where(x => x.ProductPartNumber.Equals(sPartNumber, StringComparison.InvariantCultureIgnoreCase));
            if (e.Count() == 1)
            {
                return e.First();
            }

            PELRIMEXProduct objFound = null;
            foreach (PELRIMEXProduct x in e)
            {
                if (x.Handle.Equals(MainPartNumberHandle, StringComparison.InvariantCultureIgnoreCase))
                {
                    return x;
                }

                if (x.ProductPartNumber.Equals(sPartNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    objFound = x;
                }
            }

            return objFound;
        }

        /// <summary>
        /// Returns the first case-insensitive handle match, or null. Which product counts as first
        /// follows the unspecified order of the set.
        /// </summary>
        public PELRIMEXProduct FindByHandle(string sHandle)
        {
            PELRIMEXProduct objProduct = _lstProducts.FirstOrDefault(objPELRIMEXProduct => objPELRIMEXProduct.Handle.Equals(sHandle, StringComparison.InvariantCultureIgnoreCase));

            return objProduct;
        }

        public int GetCountProducts()
        {
            return _lstProducts.Count;
        }

        /// <summary>
        /// Counts the products sharing the given product's author, library and part number triple,
        /// compared case-insensitively. The given product is included in the count only if it is
        /// itself in the set.
        /// </summary>
        public int GetProductCount(PELRIMEXProduct objPELRIMEXProduct)
        {
            IEnumerable<PELRIMEXProduct> lstEnumProduct = _lstProducts.Where(objProduct =>
                objProduct.AuthorNumber.Equals(objPELRIMEXProduct.AuthorNumber, StringComparison.InvariantCultureIgnoreCase) &&
                objProduct.LibraryNumber.Equals(objPELRIMEXProduct.LibraryNumber, StringComparison.InvariantCultureIgnoreCase) &&
                objProduct.ProductPartNumber.Equals(objPELRIMEXProduct.ProductPartNumber, StringComparison.InvariantCultureIgnoreCase));

            return lstEnumProduct.Count();
        }

        /// <summary>
        /// Lazily casts the live set to IProjectItem, so enumerating it later sees the current
        /// products.
        /// </summary>
        public IEnumerable<IProjectItem> GetItems()
        {
            return _lstProducts.Cast<IProjectItem>();
        }

        /// <summary>
        /// Products without a category are skipped. The match is on the category Identifier,
        /// compared case-insensitively.
        /// </summary>
        public bool HasCategory(string sCategory)
        {
            return _lstProducts.Any(objItem => objItem.Category != null && objItem.Category.Identifier.Equals(sCategory, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool HasCategory(Category objCategory)
        {
            return HasCategory(objCategory.Identifier);
        }

        /// <summary>
        /// True when any product's category reports itself as derived from the given type. Products
        /// without a category do not count.
        /// </summary>
        public bool IsDerivedFrom(Type objParentType)
        {
            return _lstProducts.Any(objItem => objItem.Category != null && objItem.Category.IsDerivedFrom(objParentType));
        }

        #region "Extended Properties"
        public IProjectProperties ExtendedProperties
        {
            get { return _objProjectProperties; }
        }
        #endregion

        #region "IP0002 Graphics"
        public IProjectGraphics Graphics
        {
            get { return _objProjectGraphics; }
        }
        #endregion

        /// <summary>
        /// Reads through LengthUnit, so a missing unit is created first. Any exception from the
        /// Type setter is discarded, so callers get no signal if the unit type was not applied.
        /// </summary>
        public void SetLengthUnit(ScaleUnitType enumScaleUnitType)
        {
            try
            {
                LengthUnit.Type = enumScaleUnitType;
            }
            catch
            {

            }
        }

        /// <summary>
        /// This mirrors SetLengthUnit for the angle unit. A default unit is created on demand, and
        /// exceptions from the setter are discarded.
        /// </summary>
        public void SetAngleUnit(AngleUnitType enumAngleUnitType)
        {
            try
            {
                AngleUnit.Type = enumAngleUnitType;
            }
            catch
            {

            }
        }

        #region // Options

        // should the level and elevation properties of products be used?
        public bool RespectLevelsAndElevations { get; set; }

        // should we not save the storage object?
        public bool DoNotSaveStorage { get; set; }
        #endregion
    }
}
