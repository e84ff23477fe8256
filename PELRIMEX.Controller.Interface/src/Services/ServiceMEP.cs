/*
 * Provides electrical and MEP helpers over ServiceController and ServiceCache: finding or creating
 * the current user's author and personal electrical library, filling product and typical lists by
 * category, and saving or removing electrical products and kits. The created author and the
 * electrical library are cached in static fields and reused by later calls. Saving a product first
 * finds or creates a two-level classification derived from its category through
 * ElectricalTypePack, then links the product to it and posts both. Kits are saved and then filed
 * under a single top-level "Kits" classification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;


namespace PELRIMEX.Controller.Interface.Services
{
    public static class ServiceMEP
    {
        /// <summary>
        /// Formatted with Environment.UserName in GetElectricalLibrary. The description template
        /// below takes the user name first and then the machine name.
        /// </summary>
        private const string CONST_S_ELECTRICAL_LIBRARY_NAME = "Eletrica - {0}";
        private const string CONST_S_ELECTRIAL_LIBRARY_DESCRIPTION = "Biblioteca local para itens elétricos criados pelo usuário {0} na máquina {1}.";
        /// <summary>
        /// Name of the top-level classification that GetTypicalClassification finds or creates for
        /// kits, matched ignoring case.
        /// </summary>
        private const string CONST_S_KIT_CLASSIFICATION = "Kits";
        // properties kits
        public const string CONST_S_KIT_POTENCY_FACTOR = "KIT_POTENCY_FACTOR";
        public const string CONST_S_KIT_POTENCY_DISPLAY = "KIT_POTENCY_DISPLAY";
        public const string CONST_S_KIT_DEFAULT_HEIGHT = "KIT_DEFAULT_HEIGHT";
        public const string CONST_S_KIT_CUSTOM_DWG_TITLE = "Custom";
        public const string CONST_S_KIT_ANSI_DWG_TITLE = "ANSI";
        public const string CONST_S_KIT_ABNT_DWG_TITLE = "ABNT";
        //----
        #region Properties
        private static ModelAuthor _objAuthor;
        /// <summary>
        /// Set by GetElectricalLibrary on first lookup or creation, then returned from then on
        /// without searching again.
        /// </summary>
        private static ModelLibrary _objLibraryElectrical;
        #endregion
        
        #region Methods: Get
        public static ModelAuthor GetDefaultAuthor()
        {
            // The cache is filled only when an earlier call created an author. An existing author
            // found by the scan below is returned without being stored, so the scan repeats on
            // each call.
            if (_objAuthor != null)
            {
                return _objAuthor;
            }
            ObservableCollection<ModelAuthor> objAuthors = ServiceController.GetAuthors();
            foreach (var objItem in objAuthors)
            {
                // Read-only authors are skipped, so a name match on a read-only author leads to a
                // new editable author being created.
                if (!ServiceController.MainLocation.CheckIsAuthorReadOnly(objItem.Author))
                {
                    if (objItem.Name.Equals(Environment.UserName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return objItem;
                    }
                }
            }
            var objAuthor = new PELRIMEX_AUTHOR(ServiceController.MainLocation.Location);
            // A fresh GUID becomes the author number, which GetElectricalLibrary then uses to
            // build the library number.
            objAuthor.Number = Guid.NewGuid().ToString();
            objAuthor.Name = Environment.UserName;
            ServiceController.Post(objAuthor);
            _objAuthor = new ModelAuthor(ServiceController.MainLocation, objAuthor);
            return _objAuthor;
        }
        public static ModelLibrary GetElectricalLibrary()
        {
            if (_objLibraryElectrical != null)
            {
                return _objLibraryElectrical;
            }
            ModelAuthor objAuthor= GetDefaultAuthor();
            objAuthor.LoadLibrariesModel();
            // For an author numbered "abc", the library number is "ELETRICA_abc"; the next line
            // compares it ignoring case.
            string sLibraryNumber = string.Format("ELETRICA_{0}", objAuthor.Number);
            _objLibraryElectrical = objAuthor.Libraries.FirstOrDefault(objItem => objItem.Number.Equals(sLibraryNumber, StringComparison.InvariantCultureIgnoreCase));
            if (_objLibraryElectrical != null)
            {
                return _objLibraryElectrical;
            }
            //Not exists... create
            var objLibrary = new PELRIMEX_LIBRARY(objAuthor.Author as IEDITABLE_AUTHOR);
            objLibrary.Name = string.Format(CONST_S_ELECTRICAL_LIBRARY_NAME, Environment.UserName);
            objLibrary.Description = string.Format(CONST_S_ELECTRIAL_LIBRARY_DESCRIPTION, Environment.UserName, Environment.MachineName);
            objLibrary.Number = sLibraryNumber;
            // A newly created electrical library always uses meters as its scale unit.
            objLibrary.ScaleUnit = ScaleUnitType.Meters;
            ServiceController.Post(objLibrary);
            _objLibraryElectrical = new ModelLibrary(objAuthor, objLibrary);
            ServiceController.MainLocation.AddAuthor(objAuthor);
            objAuthor.Clear();
            return _objLibraryElectrical;
        }
        //----
        public static void FillProductsFromCategory(List<ModelProduct> lstProducts, string sCategory)
        {
            ServiceCache.FillProductsFromCategory(lstProducts, sCategory);
        }
        public static void FillProductsFromCategory(List<ModelProduct> lstProducts, Category objCategory)
        {
            ServiceCache.FillProductsFromCategory(lstProducts, objCategory);
        }
        public static void FillProductsFromCategory(ModelLibrary objLibrary, List<ModelProduct> lstProducts, Category objCategory)
        {
            ServiceCache.FillProductsFromCategory(objLibrary, lstProducts, objCategory);
        }
        //----
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, Category objCategory)
        {
            ServiceCache.FillTypicalsFromCategory(lstTypicals, objCategory);
        }
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<Category> lstCategories)
        {
            ServiceCache.FillTypicalsFromCategory(lstTypicals, lstCategories);
        }
        public static void FillTypicalsFromCategory(List<ModelLibraryTypical> lstTypicals, List<string> lstCategories)
        {
            ServiceCache.FillTypicalsFromCategory(lstTypicals, lstCategories);
        }
        public static void FillTypicalsFromCategory(ILIBRARY objLibrary, List<ModelLibraryTypical> lstTypicals, List<string> lstCategories)
        {
            ServiceCache.FillTypicalsFromCategory(objLibrary, lstTypicals, lstCategories);
        }
        //----
        public static ModelLibrary GetPlumbingLibrary(string authorNumber, string libraryNumber)
        {
            // Returns null when the author number is unknown; otherwise the library lookup is left
            // to GetLibrary.
            var objAuthor = ServiceController.MainLocation.GetAuthor(authorNumber);
            if (objAuthor == null)
                return null;
            return objAuthor.GetLibrary(libraryNumber);
        }
        #endregion
        #region Methods: Classifications
        /// <summary>
        /// Finds or creates the classification pair for a category: a top-level classification
        /// named by ElectricalTypePack.GetParentClassificationName and a child under it named by
        /// GetClassificationName, both matched by name ignoring case. Each missing level is created
        /// with a new GUID, posted immediately and wrapped in a model. Calling this can therefore
        /// persist classifications even when the caller only needs to read them.
        /// </summary>
        private static IEDITABLE_PRODUCT_CLASSIFICATION GetElectricalClassification(ModelLibrary objLibrary, Category objCategory)
        {
            //Get parent classification
            objLibrary.LoadProductClassificationModel();
            string sParentClassificationName = ElectricalTypePack.GetParentClassificationName(objCategory);
            var objParentClassification = objLibrary.ProductClassifications.FirstOrDefault(objItem => objItem.Name.Equals(sParentClassificationName, StringComparison.InvariantCultureIgnoreCase));
            if (objParentClassification == null)
            {
                //There's no parent, create it
                var objParent = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary.Library, Guid.NewGuid().ToString());
                objParent.Name = sParentClassificationName;
                ServiceController.Post(objParent);
                objParentClassification = new ModelProductClassification(objLibrary, objParent);
            }
            //Get classification for this item
            string       sClassificationName = ElectricalTypePack.GetClassificationName(objCategory);
            var objClassification = objParentClassification.ProductClassifications.FirstOrDefault(objItem => objItem.Name.Equals(sClassificationName, StringComparison.InvariantCultureIgnoreCase));
            if (objClassification == null)
            {                
                //there's no classification for this item, create it
                var objClassificationNew= new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary.Library, Guid.NewGuid().ToString(), objParentClassification.ProductClassification as IEDITABLE_PRODUCT_CLASSIFICATION);
                objClassificationNew.Name = sClassificationName;
                ServiceController.Post(objClassificationNew);
                objClassification = new ModelProductClassification(objLibrary, objClassificationNew);
            }
            return objClassification.ProductClassification as IEDITABLE_PRODUCT_CLASSIFICATION;
        }
        private static IEDITABLE_PRODUCT_CLASSIFICATION GetTypicalClassification(ModelLibrary objLibrary)
        {
            objLibrary.LoadProductClassificationModel();
            string sClassificationName = CONST_S_KIT_CLASSIFICATION;
            var objClassification = objLibrary.ProductClassifications.FirstOrDefault(objItem=>objItem.Name.Equals(sClassificationName,StringComparison.InvariantCultureIgnoreCase));
            if (objClassification == null)
            {
                var objClassificationNew = new PELRIMEX_PRODUCT_CLASSIFICATION(objLibrary.Library, Guid.NewGuid().ToString());
                objClassificationNew.Name = sClassificationName;
                ServiceController.Post(objClassificationNew);
                objClassification = new ModelProductClassification(objLibrary, objClassificationNew);
            }
            return objClassification.ProductClassification as IEDITABLE_PRODUCT_CLASSIFICATION;
        }
        #endregion
        #region Methods: Save / Remove
        internal static void EditElectricalItem(ModelLibrary objLibrary, PELRIMEX_PRODUCT objNewItem, PELRIMEX_PRODUCT objOldItem)
        {
            // Removal runs before saving, so SaveElectricalItem's classification lookup and
            // part-number check see the classification after the old product has been taken out.
            // Refresh is called once, after both steps.
            RemoveElectricalItem(objLibrary, objOldItem);
            SaveElectricalItem(objLibrary, objNewItem);
            objLibrary.Refresh();
        }
        internal static void SaveElectricalItem(ModelLibrary objLibrary,PELRIMEX_PRODUCT objItem)
        {
            //Fill classification
            var objClassification = GetElectricalClassification(objLibrary, objItem.CategoryType);
            // The product is added to the classification, and the classification posted, only when
            // no product there has the same part number ignoring case. The item itself is linked
            // to the classification and posted either way.
            if (!objClassification.Products.Any(objProduct => objProduct.PartNumber.Equals(objItem.PartNumber, StringComparison.InvariantCultureIgnoreCase)))
            {
                objClassification.Products.Add(objItem);
                ServiceController.Post(objClassification);
            }
            //Save Item
            objItem.Classifications.Add(objClassification);
            ServiceController.Post(objItem);
            //add to library
            objLibrary.AddProductToCategory(objItem);
        }
        internal static bool RemoveElectricalItem(ModelLibrary objLibrary, IEDITABLE_PRODUCT objItem)
        {
            // The lookup can create and post the classification if it does not exist yet, even
            // though this is a removal.
            var objClassification = GetElectricalClassification(objLibrary, objItem.CategoryType);
            // The product is removed only from the in-memory classification list, and the
            // classification is not posted here. The stored deletion goes through
            // ServiceController.RemoveItem, whose result is returned.
            objClassification.Products.Remove(objItem);
            return ServiceController.RemoveItem(objLibrary.Library, objItem);
        }
        //----
        internal static void SaveElectricalKit(ModelLibrary objLibrary, PELRIMEX_LIBRARY_TYPICAL objKit)
        {
            // The kit is stored first. If that fails, an exception naming the kit is thrown and
            // the Kits classification is left unchanged.
            if (!ServiceController.Post(objKit))
            {
                throw new Exception(string.Format("Não foi possível salvar o kit {0}. Por favor verifique as informações e tente novamente.", objKit.Name));
            }
            var objClassification = GetTypicalClassification(objLibrary);
            // Kits are matched by Number ignoring case, so a kit already filed under Kits is not
            // added again, and the classification is posted only when it changes.
            if (!objClassification.Typicals.Any(objTypical => objTypical.Number.Equals(objKit.Number, StringComparison.InvariantCultureIgnoreCase)))
            {
                objClassification.Typicals.Add(objKit);
                ServiceController.Post(objClassification);
            }
        }
        #endregion
    }
}
