/*
 * Imports a library's content from a set of optional importer objects and tallies the counts in an
 * ImportResults. Each importer that is not null is passed to its DAO inside a using block, in a
 * fixed order: classifications, products, option groups, rules, limitations, options, product
 * prices, option prices, typicals. The library is then flagged for pricing and textures from those
 * counts, posted again, and optionally re-indexed. A separate RVT path copies one graphic file
 * into the library's graphics folder. For each item the reader lists, it then creates or updates a
 * product's RVT graphic and links the product to a classification, asking the
 * IImportOptionSelector before replacing anything.
 */
namespace PELRIMEX.Controller.Core.Services
{
    using PELRIMEX.Controller.Core.Importers;
    using PELRIMEX.Controller.Core.DAO;
    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.DAO;
    using PELRIMEX.Core.Services;
    using PELRIMEX.Controller.Core.Entities;
    using System;
    using System.Linq;
    using System.IO;
    using System.Collections.Generic;

	public class ControllerImportServices
	{	
		#region Variables
			
		/// <summary>
		/// Location used to get the product services in SaveProductGraphicsInfo;
		/// AddToClassification takes the location from the classification's library instead.
		/// </summary>
		private ILOCATION _objLocation;
		private IControllerLibraryDAO _objControllerLibraryDAO;
		private IControllerOptionDAO _objControllerOptionDAO;
		private IControllerPricingDAO _objControllerPricingDAO;
		private IControllerLibraryTypicalDAO _objControllerTypicalDAO;
		private ILibraryDAO _objLibraryDAO;
		private IOptionDAO _objOptionDAO;
		private ISearchDAO _objSearchDAO;
		
		#endregion
	
		#region Constructors
		
		/// <summary>
		/// Stores each DAO exactly as given, with no checks; the internal modifier means only code
		/// in this assembly can construct the service.
		/// </summary>
		internal ControllerImportServices(ILOCATION objLocation, IControllerLibraryDAO objControllerLibraryDAO, ILibraryDAO objLibraryDAO, IControllerOptionDAO objControllerOptionDAO, IOptionDAO objOptionDAO, ISearchDAO objSearchDAO, IControllerPricingDAO objControllerPricingDAO, IControllerLibraryTypicalDAO objControllerTypicalDAO) {	
			_objLocation = objLocation;
			_objControllerLibraryDAO = objControllerLibraryDAO;
			_objControllerOptionDAO = objControllerOptionDAO;
			_objControllerPricingDAO = objControllerPricingDAO;
			_objControllerTypicalDAO = objControllerTypicalDAO;
			_objLibraryDAO = objLibraryDAO;
			_objOptionDAO = objOptionDAO;
			_objSearchDAO = objSearchDAO;
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Forwards with no limitation or typical importer and with index regeneration on.
		/// </summary>
		public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter, IImportOptionGroup objGroupImporter, IImportOption objOptionImporter, IImportOptionRule objRuleImporter, IImportPriceZone objPriceZoneImporter, IImportProductPrice objProductPriceImporter, IImportOptionPrice objOptionPriceImporter)
        {
            return Import(objLibrary, objClassImporter, objProductImporter, objGroupImporter, objOptionImporter, objRuleImporter, null, objPriceZoneImporter, objProductPriceImporter, objOptionPriceImporter, null, true);
        }
        /// <summary>
        /// Same as the previous overload, but the caller decides whether the search index is
        /// cleared and checked afterwards.
        /// </summary>
        public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter, IImportOptionGroup objGroupImporter, IImportOption objOptionImporter, IImportOptionRule objRuleImporter, IImportPriceZone objPriceZoneImporter, IImportProductPrice objProductPriceImporter, IImportOptionPrice objOptionPriceImporter, bool bGenerateIndex)
        {
            return Import(objLibrary, objClassImporter, objProductImporter, objGroupImporter, objOptionImporter, objRuleImporter, null, objPriceZoneImporter, objProductPriceImporter, objOptionPriceImporter, null, bGenerateIndex);
		}
        /// <summary>
        /// Full set of importers with index regeneration always on.
        /// </summary>
        public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter, IImportOptionGroup objGroupImporter, IImportOption objOptionImporter, IImportOptionRule objRuleImporter, IImportOptionLimitation objLimitationImporter, IImportPriceZone objPriceZoneImporter, IImportProductPrice objProductPriceImporter, IImportOptionPrice objOptionPriceImporter, IImportTypical objTypicalsImporter)
        {
            return Import(objLibrary, objClassImporter, objProductImporter, objGroupImporter, objOptionImporter, objRuleImporter, objLimitationImporter, objPriceZoneImporter, objProductPriceImporter, objOptionPriceImporter, objTypicalsImporter, true);
        }        

		/// <summary>
		/// Classifications and products only, with the index regenerated.
		/// </summary>
		public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter) {
			return Import(objLibrary, objClassImporter, objProductImporter, true);
		}

        /// <summary>
        /// Every other importer is passed as null, so only the first two steps run; both price
        /// totals stay at zero, so pricing ends up switched off for the library.
        /// </summary>
        public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter, bool bGenerateIndex)
        {
            return Import(objLibrary, objClassImporter, objProductImporter, null, null, null, null, null, null, null, null, bGenerateIndex);
        }
        /// <summary>
        /// The library is posted once before any step and again after its pricing and texture flags
        /// are set, so the flags computed here reach storage.
        /// </summary>
        public ImportResults Import(IEDITABLE_LIBRARY objLibrary, IImportClassification objClassImporter, IImportProduct objProductImporter, IImportOptionGroup objGroupImporter, IImportOption objOptionImporter, IImportOptionRule objRuleImporter, IImportOptionLimitation objLimitationImporter, IImportPriceZone objPriceZoneImporter, IImportProductPrice objProductPriceImporter, IImportOptionPrice objOptionPriceImporter, IImportTypical objTypicalsImporter, bool bGenerateIndex)
        {
            _objControllerLibraryDAO.PostLibrary(objLibrary);
            // All totals start at zero, so a step whose importer is null reports zero.
            ImportResults objResults = new ImportResults();
            // Sums the texture counts from the product, option group and option steps; only
            // whether the sum is positive is kept. For example, 0 + 3 + 0 gives 3, so IsTexturesON
            // becomes true.
            int iTotalTexturesImported = 0;
            if (objClassImporter != null)
            {
                // The using block disposes the importer after its step, even if the DAO throws, so
                // importers passed in cannot be reused after this call.
                using (objClassImporter)
                {
                    objResults.TotalClassificationsImported = _objControllerLibraryDAO.ImportClassifications(objLibrary, objClassImporter);
                }
            }
            if (objProductImporter != null)
            {
                using (objProductImporter)
                {
                    // The product import reports two counts: the products imported and their
                    // textures, which feed the running texture total.
                    var objImportProductsResult = _objControllerLibraryDAO.ImportProducts(objLibrary, objProductImporter);
                    objResults.TotalProductsImported = objImportProductsResult.ProductsImported;
                    iTotalTexturesImported += objImportProductsResult.ProductsTexturesImported;
                }
            }
            if (objGroupImporter != null)
            {
                using (objGroupImporter)
                {
                    var objImportOptionGroupsResult = _objControllerOptionDAO.ImportOptionGroups(objLibrary, objGroupImporter);
                    objResults.TotalOptionGroupsImported = objImportOptionGroupsResult.GroupsImported;
                    iTotalTexturesImported += objImportOptionGroupsResult.GroupsTexturesImported;
                }
            }
            // Rules and limitations are imported after option groups and before the options
            // themselves.
            if (objRuleImporter != null)
            {
                using (objRuleImporter)
                {
                    objResults.TotalOptionRulesImported = _objControllerOptionDAO.ImportOptionRules(objLibrary, objRuleImporter);
                }
            }
            if (objLimitationImporter != null)
            {
                using (objLimitationImporter)
                {
                    objResults.TotalOptionLimitationImported = _objControllerOptionDAO.ImportOptionLimitations(objLibrary, objLimitationImporter);
                }
            }
            if (objOptionImporter != null)
            {
                using (objOptionImporter)
                {
                    var objImportOptionsResult = _objControllerOptionDAO.ImportOptions(objLibrary, objOptionImporter);
                    objResults.TotalOptionsImported = objImportOptionsResult.OptionsImported;
                    iTotalTexturesImported += objImportOptionsResult.OptionsTexturesImported;
                }
            }
            // Prices are imported after typicals' prerequisites but before typicals; the price
            // zone step waits until both price totals are known.
            if (objProductPriceImporter != null)
            {
                using (objProductPriceImporter)
                {
                    objResults.TotalProductPricesImported = _objControllerPricingDAO.ImportProductPrices(objLibrary, objProductPriceImporter);
                }
            }
            if (objOptionPriceImporter != null)
            {
                using (objOptionPriceImporter)
                {
                    objResults.TotalOptionPricesImported = _objControllerPricingDAO.ImportOptionPrices(objLibrary, objOptionPriceImporter);
                }
            }
	        if (objTypicalsImporter != null)
	        {
                using (objTypicalsImporter)
                {
		            objResults.TotalTypicalsImported = _objControllerTypicalDAO.ImportTypicals(objLibrary, objTypicalsImporter);
                }
	        }
            // Price zones are imported and pricing is switched on only when both totals are
            // positive. For example, 120 product prices with 0 option prices take the else branch,
            // and the price zone importer is neither used nor disposed.
            if (objResults.TotalProductPricesImported > 0 && objResults.TotalOptionPricesImported > 0)
            {
                // C# accepts a null reference in using and simply skips the disposal.
                using (objPriceZoneImporter)
                {
                    objResults.TotalPriceZonesImported = _objControllerPricingDAO.ImportPriceZones(objLibrary, objPriceZoneImporter);
                }

                objLibrary.IsPricingON = true;
                // Records the current time in UTC as the moment the pricing metadata was set.
                objLibrary.PricesMetadataDateUTC = DateTime.Now.ToUniversalTime();
            }
            else
            {
                objLibrary.IsPricingON = false;
                // With pricing off, the metadata date is reset to the library's default date
                // constant.
                objLibrary.PricesMetadataDateUTC = PELRIMEX_LIBRARY.G_DT_DEFAULT_DATE;
            }
            objLibrary.IsTexturesON = (iTotalTexturesImported > 0);
            // Second post, which saves IsPricingON, PricesMetadataDateUTC and IsTexturesON.
            _objControllerLibraryDAO.PostLibrary(objLibrary);

            if (bGenerateIndex)
            {
                // The index is cleared first, so CheckIndex runs against an emptied index for this
                // library.
                _objSearchDAO.ClearIndex(objLibrary);
                _objSearchDAO.CheckIndex(objLibrary);
            }
  		    return objResults;
        }

		#region RVT

        /// <summary>
        /// The file is copied once per call, then every item is processed in turn, so all products
        /// share the same file's name, size and write time.
        /// </summary>
        public void ImportRVT(IEDITABLE_PRODUCT_CLASSIFICATION objClassification, IRVTReader objReader, IImportOptionSelector objImportOptionSelector)
        {
            // Returns a FileInfo for the source path, not the copied file, so the recorded graphic
            // metadata comes from the source.
            FileInfo objFileInfo = ImportGraphicFile(objReader.GetFilePath(), objClassification.Library, objImportOptionSelector);

            foreach (IRVTItemInfo objInfo in objReader.GetItems())
            {
                // Creates or updates the product by part number before linking it, so
                // AddToClassification always receives a product object.
                var objProduct = SaveProductGraphicsInfo(objInfo, objFileInfo, objClassification.Library, objImportOptionSelector);
                AddToClassification(objInfo, objProduct, objClassification, objImportOptionSelector);
            }
        }

        /// <summary>
        /// Adds the products to the classifications.
        /// </summary>
        private void AddToClassification(IRVTItemInfo objInfo, IEDITABLE_PRODUCT objProduct, IEDITABLE_PRODUCT_CLASSIFICATION objClassification, IImportOptionSelector objOptions)
        {
            // Product services for the classification library's location handle every post in this
            // method.
            ControllerProductServices productServices = AuthorControllerManager.Current.GetManager(objClassification.Library.Location).ProductServices;
            bool bClassificationExist;

            // A product that already has classifications goes through confirmation; one with an
            // empty list is linked directly in the else branch.
            if (objProduct.Classifications != null && objProduct.Classifications.Count > 0)
            {
                bClassificationExist = false;
                foreach (IPRODUCT_CLASSIFICATION objActualClassification in objProduct.Classifications)
                {
                    // Classification numbers are compared case-insensitively through ToLower.
                    if (objActualClassification.Number.ToLower() == objClassification.Number.ToLower())
                    {
                        bClassificationExist = true;
                        break;
                    }
                }

                // The selector is asked only when the product sits in other classifications but
                // not this one; if the product is already in this classification, nothing changes.
                if (!bClassificationExist)
                {
                    // Only Overwrite and Merge act; any other answer leaves the product and the
                    // classifications untouched.
                    ConfirmResult eResults = objOptions.Confirm(objClassification, objInfo);
                    if (eResults == ConfirmResult.Overwrite)
                    {
                        // Overwrite detaches the product from each current classification whose
                        // list holds a product with the same part number, posting each
                        // classification it changes.
                        foreach (IEDITABLE_PRODUCT_CLASSIFICATION objActualClassification in objProduct.Classifications)
                        {
                            if (objActualClassification.Products.FirstOrDefault(objAuxProduct =>
                                {
                                    return objAuxProduct.PartNumber.ToLower() == objProduct.PartNumber.ToLower();
                                }) != null)
                            {
                                objActualClassification.Products.Remove(objProduct);
                                productServices.Post(objActualClassification);
                            }
                        }
                        // Clearing before the add leaves the product listing exactly this one
                        // classification.
                        objProduct.Classifications.Clear();
                        // The part-number check keeps the target classification from listing the
                        // same product twice; only when it adds does it post the classification.
                        if (objClassification.Products.FirstOrDefault(objAuxProduct =>
                        {
                            return objAuxProduct.PartNumber.ToLower() == objProduct.PartNumber.ToLower();
                        }) == null)//I adds the product to the classification only if it does not already appear in the product list
                        {
                            objClassification.Products.Add(objProduct);
                            productServices.Post(objClassification);
                        }
                        // The product is posted after its classification link is set, whether or
                        // not the classification itself changed.
                        objProduct.Classifications.Add(objClassification);
                        productServices.Post(objProduct);
                    }
                    else if (eResults == ConfirmResult.Merge)
                    {
                        // Merge keeps the product's existing classifications and adds this one to
                        // the list.
                        if (objClassification.Products.FirstOrDefault(objAuxProduct =>
                        {
                            return objAuxProduct.PartNumber.ToLower() == objProduct.PartNumber.ToLower();
                        }) == null)//If the product is not in classification, then adds it
                        {
                            objClassification.Products.Add(objProduct);
                            productServices.Post(objClassification);
                        }
                        objProduct.Classifications.Add(objClassification);
                        productServices.Post(objProduct);
                    }
                }
            }
            else
            {
                // First classification for the product: both sides of the link are set, then the
                // classification and the product are posted.
                objClassification.Products.Add(objProduct);
                objProduct.Classifications.Add(objClassification);

                productServices.Post(objClassification);
                productServices.Post(objProduct);
            }
        }
        /// <summary>
        /// Post the product with the RVT if the product doens't exist
        /// </summary>
        private IEDITABLE_PRODUCT SaveProductGraphicsInfo(IRVTItemInfo objInfo, FileInfo objGraphicInfo, ILIBRARY objLibrary, IImportOptionSelector objOptions)
        {
            // Uses the location stored at construction, not the library's location.
            ControllerProductServices productServices = AuthorControllerManager.Current.GetManager(_objLocation).ProductServices;
            // Looks up the product by the item's part number within the library.
            IEDITABLE_PRODUCT objProduct = productServices.GetProduct(objLibrary, objInfo.PartNumber);
            if (objProduct != null)
            {
                if (objProduct.RVT != null)
                {
                    // ConfirmAndSave calls Confirm(objInfo) again, so the selector must answer
                    // Overwrite twice before an existing RVT is replaced.
                    if (objOptions.Confirm(objInfo) == ConfirmResult.Overwrite)
                    {
                        ConfirmAndSave(objInfo, objGraphicInfo, objOptions, productServices, objProduct);
                    }
                }
                else if (objProduct.RFA != null)
                {
                    //the only case the RVT should overwite the RFA is when the user selects to do so.
                    if (objOptions.ConfirmRFARemoval(objInfo) == ConfirmResult.Overwrite)
                    {
                        // If the confirmation inside ConfirmAndSave is declined, RVT stays null
                        // and the earlier RFA is put back in memory; if it is accepted, the
                        // product is posted with RFA null and the new RVT.
                        var objPreviousRFA = objProduct.RFA;
                        objProduct.RFA = null;//overwrite the RFA
                        ConfirmAndSave(objInfo, objGraphicInfo, objOptions, productServices, objProduct);
                        if (objProduct.RVT == null)
                        {
                            objProduct.RFA = objPreviousRFA;
                        }
                    }
                }  
                else
                {
                    // A product with neither graphic still needs a single Overwrite answer before
                    // its description and graphic are replaced.
                    ConfirmAndSave(objInfo, objGraphicInfo, objOptions, productServices, objProduct);
                }
            }
            else//If the product doesn't exits, then creates it and sets the RVT Graphic
            {
                // A new product takes its part number and description from the item and is saved
                // without asking.
                objProduct = new PELRIMEX_PRODUCT(objInfo.PartNumber, objLibrary);
                objProduct.Description = objInfo.Description;
                SaveProductWithRVTGraphic(objInfo, objGraphicInfo, objProduct, productServices);
            }
            return objProduct;
        }

        /// <summary>
        /// Only an Overwrite answer updates the description and attaches the graphic; any other
        /// answer leaves the product unchanged and unposted.
        /// </summary>
        private void ConfirmAndSave(IRVTItemInfo objInfo, FileInfo objGraphicInfo, IImportOptionSelector objOptions, ControllerProductServices objProductServices, IEDITABLE_PRODUCT objProduct)
        {
            if (objOptions.Confirm(objInfo) == ConfirmResult.Overwrite)
            {
                objProduct.Description = objInfo.Description;
                SaveProductWithRVTGraphic(objInfo, objGraphicInfo, objProduct, objProductServices);
            }
        }

        private void SaveProductWithRVTGraphic(IRVTItemInfo objInfo, FileInfo objGraphicInfo, IEDITABLE_PRODUCT objProduct, ControllerProductServices objProductServices)
        {
            // The graphic records the file name, length, UTC last-write time and the item's unique
            // id; the file contents are handled by ImportGraphicFile.
            PELRIMEX_PRODUCT_GRAPHIC_RVT objGraphic = new PELRIMEX_PRODUCT_GRAPHIC_RVT(objProduct, objGraphicInfo.Name, objGraphicInfo.Length, objGraphicInfo.LastWriteTimeUtc, objInfo.UniqueID);
            objProduct.RVT = objGraphic;
            // Posting saves the product together with its new RVT graphic.
            objProductServices.Post(objProduct);
        }

        /// <summary>
        /// Copies the file into the library's graphics folder, keeping the same file name.
        /// </summary>
        private FileInfo ImportGraphicFile(string sFilePath, ILIBRARY objLibrary, IImportOptionSelector objOptions)
        {
            string sGraphicName = Path.GetFileName(sFilePath);
            string sLibraryGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
            string sSaveGraphicPath = Path.Combine(sLibraryGraphicsPath, sGraphicName);
            // If a file with that name already exists, the selector is asked by file name;
            // declining keeps the existing copy, and products are still linked to that name.
            if (File.Exists(sSaveGraphicPath))
            {
                if (objOptions.Confirm(sGraphicName) == ConfirmResult.Overwrite)
                {
                    File.Copy(sFilePath, sSaveGraphicPath, true);
                }
            }
            else
            {
                File.Copy(sFilePath, sSaveGraphicPath);
            }
            // The FileInfo describes the source file, whichever branch above ran.
            return new FileInfo(sFilePath);
        }

		#endregion

		#endregion
	}

    /// <summary>
    /// Holds per-step counts for one Import call; the internal setters mean only this assembly can
    /// fill them.
    /// </summary>
    public class ImportResults
    {
        public ImportResults()
        {
            TotalClassificationsImported = 0;
            TotalProductsImported = 0;
            TotalOptionsImported = 0;
            TotalOptionGroupsImported = 0;
            TotalOptionRulesImported = 0;
            TotalPriceZonesImported = 0;
            TotalProductPricesImported = 0;
            TotalOptionPricesImported= 0;
            TotalOptionTexturesImported = 0;
            TotalProductTexturesImported = 0;
	        TotalOptionLimitationImported = 0;
	        TotalTypicalsImported = 0;
        }

        public int TotalClassificationsImported { get; internal set; }
        public int TotalProductsImported { get; internal set; }
        public int TotalOptionsImported { get; internal set; }
        public int TotalOptionGroupsImported { get; internal set; }
        public int TotalOptionRulesImported { get; internal set; }
        public int TotalPriceZonesImported { get; internal set; }
        public int TotalProductPricesImported { get; internal set; }
        public int TotalOptionPricesImported { get; internal set; }
        public int TotalOptionTexturesImported { get; internal set; }
        public int TotalProductTexturesImported { get; internal set; }
		public int TotalOptionLimitationImported { get; internal set; }
		public int TotalTypicalsImported { get; internal set; }
    }
}
