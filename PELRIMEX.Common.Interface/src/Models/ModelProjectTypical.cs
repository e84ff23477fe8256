/*
 * Builds and maintains the editable view of one typical instance placed in a project, identified
 * by a handle. Construction clones the project from the typical key and, unless told not to, runs
 * InitializeAttributes. That step finds the base project the typical came from and groups its
 * products into ModelLibraryTypicalItem rows. It marks each row used when the current project
 * holds matching products, then swaps in a clone of the base project and strips out the products
 * of unused rows. Afterwards each item's IsUsed setter calls back into AddProduct and
 * RemoveProduct here, so Project tracks which rows are switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Common.Interface.Services;
using System.Collections.Concurrent;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// <version>2.0.50</version>
    /// </summary>
    public class ModelProjectTypical : AModelAncestor
    {
        #region [ Attributes ]

        private string _sHandle = null;
        private string _sAuthorNumber = null;
        private string _sLibraryNumber = null;
        private PELRIMEXProject _objProject = null;
        /// <summary>
        /// Stays null when constructed with bInitializeAttributes false, so Items then returns
        /// null.
        /// </summary>
        private ObservableCollection<ModelLibraryTypicalItem> _lstItems = null;

        #endregion

        #region [ Constructors ]

        public ModelProjectTypical(string sHandle, LibraryTypicalMainInfo objTypicalKey) 
        {
            this.Initialize(sHandle, objTypicalKey, true);
        }

        public ModelProjectTypical(string sHandle, LibraryTypicalMainInfo objTypicalKey, bool bInitializeAttributes) 
        {
            this.Initialize(sHandle, objTypicalKey, bInitializeAttributes);
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// <version>1.1.12</version>
        /// </summary>
        private void Initialize(string sHandle, LibraryTypicalMainInfo objTypicalKey, bool bInitializeAttributes) 
        {
            _sHandle = sHandle;

            _sAuthorNumber = objTypicalKey.AuthorNumber;
            _sLibraryNumber = objTypicalKey.LibraryNumber;
            _objProject = PELRIMEXProject.Clone(objTypicalKey.Project);

            if (bInitializeAttributes) 
            {
                this.InitializeAttributes();
            }
        }

        /// <summary>
        /// <version>1.1.16</version>
        /// </summary>
        private void InitializeAttributes() 
        {
            // Order matters here. Rows are judged against the current project, still held in
            // _objProject, before _objProject is replaced by the base-project clone. Unused
            // products are removed only after that swap, so they come out of the new project.
            _lstItems = new ObservableCollection<ModelLibraryTypicalItem>();
            
            // *** Search for original project
            PELRIMEXProject objBaseProject = this.SearchOriginalProject();
            // Fallback when no original typical is found: a clone of the current project, replaced
            // by the local typical's project when one exists for the same project number. This
            // also covers a library typical that was not found, because SearchOriginalProject does
            // not try the local store in that case.
            if (objBaseProject == null) 
            {
                objBaseProject = PELRIMEXProject.Clone(_objProject);
                ModelLocalTypical objModelLocalTypical = ServiceTypical.GetLocalTypical(objBaseProject.Number);
                if (objModelLocalTypical != null) 
                {
                    PELRIMEXProject objProject = ServiceTypical.GetProject(objModelLocalTypical);
                    if (objProject != null) 
                    {
                        objBaseProject = objProject;
                    }
                }
            }

            // *** Grouping similar products
            Dictionary<string, List<PELRIMEXProduct>> map = this.GroupSimilarProducts(objBaseProject);

            // *** Create all items for the block of this typical
            foreach (List<PELRIMEXProduct> lst in map.Values) 
            {
                PELRIMEXProduct objProduct = lst[0];
                IList<PELRIMEXProduct> lstCopies = null;

                // With a main part number, the product carrying the main handle is left out of the
                // search for copies, so that product alone never marks a group used.
                if (!string.IsNullOrEmpty(objBaseProject.MainPartNumberHandle))
                {
                    lstCopies = (from objItem in _objProject.GetProducts()
                                 where
                                     objItem.AuthorId.Equals(objProduct.AuthorId, StringComparison.InvariantCultureIgnoreCase) &&
                                     objItem.LibraryId.Equals(objProduct.LibraryId, StringComparison.InvariantCultureIgnoreCase) &&
                                     objItem.Id.Equals(objProduct.Id, StringComparison.InvariantCultureIgnoreCase) &&
                                     !objBaseProject.MainPartNumberHandle.Equals(objItem.Handle, StringComparison.InvariantCultureIgnoreCase)
                                 select objItem).ToList();
                    // If the single remaining copy has the main part number's author, library and
                    // part number, it is not counted. Example: the current project holds the main
                    // product (handle H, excluded) and one other product with the same author,
                    // library and main part number. lstCopies then ends with one entry, which is
                    // cleared, so the row starts unused.
                    if (lstCopies.Count == 1
                        && lstCopies[0].AuthorId.Equals(objBaseProject.MainPartNumberAuthor, StringComparison.InvariantCultureIgnoreCase)
                        && lstCopies[0].LibraryId.Equals(objBaseProject.MainPartNumberLibrary, StringComparison.InvariantCultureIgnoreCase)
                        && lstCopies[0].ProductPartNumber.Equals(objBaseProject.MainPartNumber, StringComparison.InvariantCultureIgnoreCase)
                        )
                    {
                        lstCopies.Clear();
                    }
                }
                else
                {
                    lstCopies = (from objItem in _objProject.GetProducts()
                                 where
                                     objItem.AuthorId.Equals(objProduct.AuthorId, StringComparison.InvariantCultureIgnoreCase) &&
                                     objItem.LibraryId.Equals(objProduct.LibraryId, StringComparison.InvariantCultureIgnoreCase) &&
                                     objItem.Id.Equals(objProduct.Id, StringComparison.InvariantCultureIgnoreCase)
                                 select objItem).ToList();
                }

                // A row is used when at least one matching product, compared ignoring case,
                // remains in the current project. The row's own products come from the base
                // project.
                _lstItems.Add(new ModelLibraryTypicalItem(this, lst, lstCopies.Count > 0));
            }

            // *** Add main part number
            if (!string.IsNullOrEmpty(objBaseProject.MainPartNumberHandle))
            {
                // The main part number row goes first and is always used and non-optional. It is
                // skipped when no base product carries the main handle.
                PELRIMEXProduct objMain = objBaseProject.Products.FirstOrDefault(objItem => objItem.Handle.Equals(objBaseProject.MainPartNumberHandle, StringComparison.InvariantCultureIgnoreCase));
                if (objMain != null)
                {
                    List<PELRIMEXProduct> lstOptional = new List<PELRIMEXProduct>();
                    lstOptional.Add(objMain);

                    _lstItems.Insert(0, new ModelLibraryTypicalItem(this, lstOptional, true, false));
                }
            }

            // *** Recover optional count parts
            PELRIMEXProject objCurrentProject = _objProject;
            // From here on _objProject is a copy of the base project; the previous current project
            // is kept only to copy the option fields across.
            _objProject = PELRIMEXProject.Clone(objBaseProject);
            if (objCurrentProject != null)
            {
                Dictionary<string, PELRIMEXProduct> mapProducts = new Dictionary<string, PELRIMEXProduct>();
                // A later product with the same handle replaces an earlier one in this map. Every
                // item is cast to PELRIMEXProduct, so any other IProjectItem type would throw
                // here.
                foreach (IProjectItem objItem in objCurrentProject.GetItems())
                {
                    PELRIMEXProduct objTmp = (PELRIMEXProduct)objItem;
                    mapProducts[objTmp.Handle] = objTmp;
                }

                // Option fields are copied onto base products whose handle also exists in the
                // current project; all other products keep their base values.
                foreach (IProjectItem objItem in _objProject.GetItems())
                {
                    PELRIMEXProduct objTmp = (PELRIMEXProduct)objItem;
                    if (mapProducts.ContainsKey(objTmp.Handle))
                    {
                        PELRIMEXProduct objCurrentProd = mapProducts[objTmp.Handle];
                        objTmp.OptionsNumber = objCurrentProd.OptionsNumber;
                        objTmp.OptionsDescription = objCurrentProd.OptionsDescription;
                    }
                }
            }

            // *** Remove not used products
            foreach (ModelLibraryTypicalItem objModelTypicalItem in _lstItems)
            {
                // Removal is by handle from the base-project clone. Unused rows' products leave
                // Project, while their item objects stay in Items and can be switched back on
                // later.
                if (!objModelTypicalItem.IsUsed) 
                {
                    this.RemoveProduct(objModelTypicalItem.Products);
                }
            }
        }

        /// <summary>
        /// <version>2.0.38</version>
        /// </summary>
        private Dictionary<string, List<PELRIMEXProduct>> GroupSimilarProducts(PELRIMEXProject objBaseProject) 
        {
            // Groups products by the key "Author_Library_Id". Ids are compared
            // case-sensitively here, though later matches ignore case.
            Dictionary<string, List<PELRIMEXProduct>> map = new Dictionary<string, List<PELRIMEXProduct>>();
            foreach (PELRIMEXProduct objProduct in objBaseProject.Products)
            {
                string sTmp = string.Format("{0}_{1}_{2}", objProduct.AuthorId, objProduct.LibraryId, objProduct.Id);

                if (map.ContainsKey(sTmp))
                {
                    map[sTmp].Add(objProduct);
                }
                else
                {
                    List<PELRIMEXProduct> lstTmp = new List<PELRIMEXProduct>();
                    lstTmp.Add(objProduct);

                    map[sTmp] = lstTmp;
                }
            }

            // Remove main part number from list
            if (!string.IsNullOrEmpty(objBaseProject.MainPartNumberHandle))
            {
                // The main key is built from MainPartNumber rather than from the main product's
                // Id, so it matches a group only when those strings agree exactly.
                string sTmpKey = string.Format("{0}_{1}_{2}", objBaseProject.MainPartNumberAuthor, objBaseProject.MainPartNumberLibrary, objBaseProject.MainPartNumber);
                if (map.ContainsKey(sTmpKey))
                {
                    List<PELRIMEXProduct> lstPartNumbers = map[sTmpKey];

                    // A single-product group is dropped without checking its handle. In a larger
                    // group only the product with the main handle is removed, and the group is
                    // left unchanged if no handle matches. Example: group [h1, h2] with main
                    // handle h2 becomes [h1].
                    if (lstPartNumbers.Count == 1)
                    {
                        map.Remove(sTmpKey);
                    }
                    else
                    {
                        for (int iPos = 0; iPos < lstPartNumbers.Count; iPos++)
                        {
                            PELRIMEXProduct objCurrent = lstPartNumbers[iPos];
                            if (objBaseProject.MainPartNumberHandle.Equals(objCurrent.Handle, StringComparison.InvariantCultureIgnoreCase))
                            {
                                lstPartNumbers.Remove(objCurrent);

                                break;
                            }
                        }
                    }
                }
            }

            // *** Return list
            return map;
        }

        /// <summary>
        /// <version>1.1.10</version>
        /// </summary>
        private PELRIMEXProject SearchOriginalProject() 
        {
            // Both numbers must be set to search the library typicals. If that search finds
            // nothing, null is returned without trying the local store.
            if (!string.IsNullOrEmpty(_sAuthorNumber) && !string.IsNullOrEmpty(_sLibraryNumber)) 
            {
                ModelLibraryTypical objModelLibraryTypical = ServiceTypical.GetLibraryTypical(_objProject.Number, _sLibraryNumber, _sAuthorNumber);
                if (objModelLibraryTypical != null) 
                {
                    // Returns null, not an exception, when the stored project is not a
                    // PELRIMEXProject.
                    return objModelLibraryTypical.Project as PELRIMEXProject;
                }
            }
            else 
            {
                ModelLocalTypical objModelLocalTypical = ServiceTypical.GetLocalTypical(_objProject.Number);
                if (objModelLocalTypical != null) 
                {
                    return objModelLocalTypical.Project as PELRIMEXProject;
                }
            }

            return null;
        }

        public void AddProduct(ModelProduct objModelProduct)
        {
            // Builds a new product from the model with a freshly generated GUID string, then
            // copies the author name, library name and description onto it.
            PELRIMEXProduct objProduct = new PELRIMEXProduct(objModelProduct.PartNumber, Guid.NewGuid().ToString(), objModelProduct.Library.Number, objModelProduct.Author.Number);
            objProduct.Author.Name = objModelProduct.Author.Name;
            objProduct.Library.Name = objModelProduct.Library.Name;
            objProduct.Description = objModelProduct.Description;
            _objProject.AddProduct(objProduct);

            List<PELRIMEXProduct> lstProducts = new List<PELRIMEXProduct>();
            lstProducts.Add(objProduct);

            // Each manually added product becomes its own used, optional row, appended after the
            // existing rows.
            ModelLibraryTypicalItem objModelTypicalItem = new ModelLibraryTypicalItem(this, lstProducts, true, true);
            _lstItems.Add(objModelTypicalItem);
            
            // *** Update properties
            this.FirePropertyChanged("Items");
        }

        /// <summary>
        /// Adds to the project only: no item is created and no change notice is raised.
        /// ModelLibraryTypicalItem calls this when IsUsed turns true.
        /// </summary>
        public void AddProduct(ICollection<PELRIMEXProduct> lstProducts)
        {
            foreach (PELRIMEXProduct objProduct in lstProducts)
            {
                _objProject.AddProduct(objProduct);
            }
        }

        /// <summary>
        /// Removes by handle only. Products whose handle is not in the project depend on
        /// PELRIMEXProject.RemoveProduct to handle the miss.
        /// </summary>
        public void RemoveProduct(ICollection<PELRIMEXProduct> lstProducts)
        {
            foreach (PELRIMEXProduct objProduct in lstProducts)
            {
                _objProject.RemoveProduct(objProduct.Handle);
            }
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string Handle
        {
            get
            {
                return _sHandle;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string Name
        {
            get
            {
                // When the items were built, this reads the base-project clone rather than the
                // project passed in with the typical key.
                return _objProject.Name;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string AuthorNumber
        {
            get
            {
                return _sAuthorNumber;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string LibraryNumber
        {
            get
            {
                return _sLibraryNumber;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public PELRIMEXProject Project
        {
            get
            {
                return _objProject;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public ObservableCollection<ModelLibraryTypicalItem> Items
        {
            get
            {
                return _lstItems;
            }
        }

        #endregion
    }
}
