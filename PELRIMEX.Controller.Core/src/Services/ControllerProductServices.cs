/*
 * Manages a product library for controller code: classifications, products, tags, families,
 * extended properties and the library itself. Reads go through a shared library DAO; writes and
 * removals go through a controller library DAO. Deleting a product or classification first takes
 * it out of the records that refer to it and posts those records, then removes the item. Unused
 * graphic files are deleted from disk one at a time, and a file that fails is logged and skipped.
 * Saving a product rejects one that holds both Revit graphic formats, throwing the exception
 * declared at the end of the file.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System.Linq;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Controller.Core.DAO;
using System.IO.Packaging;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class ControllerProductServices
    {
        ILOCATION _objLocation;
        ILibraryDAO _objDAO;
        IControllerLibraryDAO _objControllerDAO;

        HashSet<String> _lstAlreadyCheckedImageFiles;

        /// <summary>
        /// The constructor is internal, so instances are only built inside this assembly, with DAOs
        /// given by the caller and not checked for null.
        /// </summary>
        internal ControllerProductServices(ILOCATION objLocation, ILibraryDAO objDAO, IControllerLibraryDAO objControllerDAO)
        {
            _objLocation = objLocation;
            _objDAO = objDAO;
            _objControllerDAO = objControllerDAO;
            _lstAlreadyCheckedImageFiles = new HashSet<string>();
        }

        public void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary)
        {
            _objDAO.LoadClassifications(lstClassifications, objLibrary);
        }

        public void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification)
        {
            _objDAO.LoadClassifications(lstClassifications, objLibrary, objParentClassification);
        }

        public void LoadProducts(IList<IPRODUCT> lstProducts, IOPTION_RULE objRule)
        {
            // The caller's list is given to the GenericDualList constructor and that wrapper is
            // passed to the DAO in its place, so the caller receives the products through
            // lstProducts.
            GenericDualList<IEDITABLE_PRODUCT, IPRODUCT> lstGenericProducts = new GenericDualList<IEDITABLE_PRODUCT, IPRODUCT>(lstProducts);
            _objControllerDAO.LoadProductsListByRule(lstGenericProducts, objRule.Library, objRule.Number);
        }

        public void LoadAllTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary)
        {
            _objDAO.LoadAllTags(lstTags, objLibrary);
        }

        /// <summary>
        /// Loads the tags for a producs, including the ones which don´t belong to at
        /// least one current product.
        /// </summary>
        /// <param name="lstTags"></param>
        /// <param name="objProduct"></param>
        public void LoadProductTags (IList<IEDITABLE_PRODUCT_TAG> lstTags, IEDITABLE_PRODUCT objProduct)
        {
            _objDAO.LoadProductTags(lstTags, objProduct.Library, objProduct);
        }

        public IEDITABLE_PRODUCT_CLASSIFICATION GetClassification(String sClassificationNumber, ILIBRARY objLibrary)
        {
            return _objDAO.GetClassification(sClassificationNumber, objLibrary);
        }

        public IEDITABLE_PRODUCT GetProduct(ILIBRARY objLibrary, String sPartNumber)
        {
            // The DAO takes the part number before the library, the reverse of this method's own
            // parameter order.
            return _objDAO.GetProduct(sPartNumber, objLibrary);
        }

        /// <summary>
        /// Retrieves the family for a GUID.
        /// </summary>
        /// <param name="objLibrary">Library containing the family.</param>
        /// <param name="sFamilyGUID">family GUID (can come in both formats, with or without brakets)</param>
        /// <returns>Family</returns>
        public IEDITABLE_PRODUCT_FAMILY GetFamilyByGUID(ILIBRARY objLibrary, String sFamilyGUID)
        {
            return _objDAO.GetFamilyByGUID(objLibrary, sFamilyGUID);
        }

        /// <summary>
        /// Retrieves the product family for a given part number
        /// </summary>
        /// <param name="objLibrary">Library</param>
        /// <param name="objProduct">product</param>
        /// <returns>Retrieves null if no family, or the family object if it belongs to one.</returns>
        public IEDITABLE_PRODUCT_FAMILY GetFamilyByProduct(ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            // The family is looked up only by the product's part number within the given library;
            // other product fields are not used.
            return _objDAO.GetFamilyByProdPartNumber(objLibrary, objProduct.PartNumber);
        }

        public void Post(IEDITABLE_PRODUCT objProduct)
        {
            // constaint: you cannot save both Revit (.rfa & .rvt) format at the same time,
            // because in the latest version of the office will have .rvt, the backward versions name would be .rfa
            // to outcome this, it can still save both formats, but such formats must have equal file informartion:
            if (objProduct.RFA != null && objProduct.RVT != null)
            {
                throw new SavingInvalidRevitGraphicsException();
            }

            this._objControllerDAO.PostProduct(objProduct);
        }

        public void Post(IEDITABLE_PRODUCT_CLASSIFICATION objClassification)
        {
            this._objControllerDAO.PostClassification(objClassification);
        }

        public void Post(IEDITABLE_LIBRARY objLibrary)
        {
            this._objControllerDAO.PostLibrary(objLibrary);
        }

        public void Post(IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objProductExtendedProperties)
        {
            this._objControllerDAO.PostProductExtendedProperties(objProductExtendedProperties);
        }

        public void Post(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            this._objControllerDAO.PostLibraryExtendedProperties(objExtendedProperties);
        }

        public void Post(IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            this._objControllerDAO.PostAuthorExtendedProperties(objExtendedProperties);
        }

        public void PostTags(ILIBRARY objLibrary, IList<IEDITABLE_PRODUCT_TAG> lstTags)
        {
            this._objControllerDAO.PostTags(objLibrary, lstTags);
        }

        public void PostFamilies(ILIBRARY objLibrary, IList<IEDITABLE_PRODUCT_FAMILY> lstFamilies)
        {
            this._objControllerDAO.PostFamilies(objLibrary, lstFamilies);
        }

        /// <summary>
        /// The returned Boolean is whatever the DAO's RemoveProduct returns; the classifications
        /// are posted whether or not that removal succeeds.
        /// </summary>
        public Boolean Delete(ILIBRARY objLibrary, IEDITABLE_PRODUCT objProduct)
        {
            List<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassificationsToSave = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();

            // First: we need to save the classification, removing the product
            foreach (IEDITABLE_PRODUCT_CLASSIFICATION objClassification in objProduct.Classifications)
            {
                // The product is removed from each classification's own Products collection while
                // objProduct.Classifications is being enumerated, so the enumerated collection is
                // not changed.
                objClassification.Products.Remove(objProduct);

                // saves the classification, only if it was not saved
                if (!lstClassificationsToSave.Any((IEDITABLE_PRODUCT_CLASSIFICATION objItem)
                    => { return objItem.Number.Equals(objClassification.Number, StringComparison.InvariantCultureIgnoreCase); }))
                {
                    lstClassificationsToSave.Add(objClassification);
                }
            }

            // Every classification changed above is posted before the product is removed.
            foreach (IEDITABLE_PRODUCT_CLASSIFICATION objClassification in lstClassificationsToSave)
            {
                this._objControllerDAO.PostClassification(objClassification);
            }

            // Then, we delete the product:
            return this._objControllerDAO.RemoveProduct(objLibrary, objProduct);
        }

        public void RemoveUnusedGraphicFiles(ILIBRARY objLibrary)
        {
            String sLibraryPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);

            // The DAO decides which files count as unused and returns their full paths; this
            // method only deletes them.
            String[] lstFilesUnused = this._objDAO.GetUnusedGraphicFiles(objLibrary);
            foreach (String sFile in lstFilesUnused)
            {
                try
                {
                    // The ZlpIOHelper calls handle long paths; a file that is already gone is
                    // skipped without error.
                    if (ZlpIOHelper.FileExists(sFile))
                    {
                        ZlpIOHelper.DeleteFile(sFile);
                    }
                }
                catch (Exception objException)
                {
                    ServiceLoggerAncestor.TryLogMessage(String.Format("*** ERROR trying to delete the unused file [{0}]. See details below.", sFile));
                    ServiceLoggerAncestor.TryLogError(objException);
                }
            }
        }

        public Boolean Delete(ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objClassification)
        {
            List<IEDITABLE_PRODUCT> lstProducts = new List<IEDITABLE_PRODUCT>();
            // Only products in this classification's library whose classifications include its
            // number are loaded and changed.
            this._objControllerDAO.LoadProductsListByClassification(lstProducts, objClassification.Library, objClassification.Number);

            // Works through the loaded products from last to first, removing the classification
            // from each product's own list and posting that product.
            for (Int32 iIndex = lstProducts.Count - 1; iIndex > -1; iIndex--)
            {
                IEDITABLE_PRODUCT objProduct = lstProducts[iIndex];
                // Numbers are matched after ToLower on both sides, so "A1" on the product matches
                // the classification "a1".
                IEDITABLE_PRODUCT_CLASSIFICATION objInnerClassification = objProduct.Classifications.First((IEDITABLE_PRODUCT_CLASSIFICATION objItem) => { return objItem.Number.ToLower() == objClassification.Number.ToLower(); });
                if (objInnerClassification != null)
                {
                    objProduct.Classifications.Remove(objInnerClassification);
                    this._objControllerDAO.PostProduct(objProduct);
                }
            }

            // The classification is removed only after every product that referred to it has been
            // posted without it.
            return this._objControllerDAO.RemoveClassification(objLibrary, objClassification);
        }

        public Boolean Delete(ILIBRARY objLibrary, IEDITABLE_PRODUCT_TAG objTag)
        {
            // Unlike product and classification deletes, the tag is removed directly, with no
            // product saved first.
            return this._objControllerDAO.RemoveTag(objLibrary, objTag);
        }
    }

    /// <summary>
    /// Thrown by Post(IEDITABLE_PRODUCT) when both RFA and RVT are set; the internal constructor
    /// lets only this assembly create it, and it carries no message or data.
    /// </summary>
    public class SavingInvalidRevitGraphicsException : Exception
    {
        internal SavingInvalidRevitGraphicsException()
        {
        }
    }
}
