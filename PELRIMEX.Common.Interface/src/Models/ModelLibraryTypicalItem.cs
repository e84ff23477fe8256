/*
 * Represents one group of matching products within a project typical, as a row that can be
 * switched on or off. The constructors store entries made by PELRIMEXProduct.Clone from the given
 * products. Setting IsUsed adds those entries to, or removes them from, the owning
 * ModelProjectTypical's project and then raises a property change. Display values such as
 * PartNumber, AuthorName and LibraryName come from the first product in the group.
 */
using System.Collections.Generic;

using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Common.Interface.Properties;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// <version>1.1.3</version>
    /// </summary>
    public class ModelLibraryTypicalItem : AModelAncestor
    {
        #region [ Attributes ]

        /// <summary>
        /// Owner whose project receives or loses this row's products when IsUsed changes.
        /// </summary>
        private ModelProjectTypical _objOwner = null;
        private List<PELRIMEXProduct> _lstProducts = null;

        private bool _bIsUsed = false;
        private bool _bIsOptional = false;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// This overload always marks the item optional, so within this class only the
        /// four-argument constructor can create a non-optional row. lstProducts is enumerated, so
        /// null throws here.
        /// </summary>
        public ModelLibraryTypicalItem(ModelProjectTypical objOwner, ICollection<PELRIMEXProduct> lstProducts, bool bIsUsed)
        {
            _objOwner = objOwner;

            _lstProducts = new List<PELRIMEXProduct>();
            foreach (PELRIMEXProduct objProduct in lstProducts)
            {
                _lstProducts.Add(PELRIMEXProduct.Clone(objProduct));
            }

            _bIsUsed = bIsUsed;
            _bIsOptional = true;
        }

        public ModelLibraryTypicalItem(ModelProjectTypical objOwner, ICollection<PELRIMEXProduct> lstProducts, bool bIsUsed, bool bIsOptional)
        {
            _objOwner = objOwner;

            _lstProducts = new List<PELRIMEXProduct>();
            foreach (PELRIMEXProduct objProduct in lstProducts)
            {
                _lstProducts.Add(PELRIMEXProduct.Clone(objProduct));
            }

            _bIsUsed = bIsUsed;
            _bIsOptional = bIsOptional;
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        private void SetIsUsed(bool bValue) 
        {
            // Returning early on an unchanged value stops the owner from adding the same products
            // twice and avoids a redundant change notice. The flag is stored before the owner's
            // project is updated, and the event fires last.
            if (_bIsUsed == bValue) { return; }
            _bIsUsed = bValue;

            if (bValue)
            {
                _objOwner.AddProduct(_lstProducts);
            }
            else
            {
                _objOwner.RemoveProduct(_lstProducts);
            }
            this.FirePropertyChanged("IsUsed");
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public bool IsUsed 
        {
            get 
            {
                return _bIsUsed;
            }
            set 
            {
                this.SetIsUsed(value);
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public bool IsOptional
        {
            get
            {
                return _bIsOptional;
            }
        }

        /// <summary>
        /// <version>2.0.38</version>
        /// </summary>
        public string PartNumber
        {
            get
            {
                // Non-optional items get the resource prefix in front of the first product's Id;
                // optional ones show the bare Id.
                if (!_bIsOptional)
                {
                    return Resources.ModelLibraryTypicalItem_MainPrefix + _lstProducts[0].Id;
                }
                else
                {
                    return _lstProducts[0].Id;
                }
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public ICollection<PELRIMEXProduct> Products
        {
            get
            {
                return _lstProducts;
            }
        }
        
        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string AuthorName
        {
            // AuthorName, LibraryName and PartNumber read element 0, so an item built from an
            // empty collection throws ArgumentOutOfRangeException when they are read.
            get
            {
                return _lstProducts[0].Author.Name;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public string LibraryName
        {
            get
            {
                return _lstProducts[0].Library.Name;
            }
        }

        /// <summary>
        /// <version>1.1.3</version>
        /// </summary>
        public int UseCount
        {
            // Counts the products in the group, not how many of them are used.
            get
            {
                return _lstProducts.Count;
            }
        }

        #endregion
    }
}
