/*
 * Declares the data-access contracts of the controller layer. IControllerDAOFactory hands out one
 * DAO per concern, each bound to an ILOCATION, and turns backup on or off for all of them. The
 * library, option and pricing DAOs group their members into Post (save), Remove, Import and Load
 * calls. Import calls take a reader from the Importers namespace and report counts, either as an
 * int or as one of the small result structs. The option and pricing DAOs also expose Reset, Commit
 * and Abort, so imports and posts through them can be grouped and then kept or dropped.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using Pelrimex = PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Requirements;

namespace PELRIMEX.Controller.Core.DAO
{
    /// <summary>
    /// Every getter takes an ILOCATION, so a DAO obtained here is tied to the location passed in.
    /// </summary>
    public interface IControllerDAOFactory : IDAOFactory
    {
        IControllerTextureDAO GetControllerTextureDAO(PELRIMEX.Core.Entities.ILOCATION objLocation);
        IControllerOptionDAO GetControllerOptionDAO(PELRIMEX.Core.Entities.ILOCATION objLocation);
        IControllerLibraryDAO GetControllerLibraryDAO(PELRIMEX.Core.Entities.ILOCATION objLocation);
        IControllerPricingDAO GetControllerPricingDAO(PELRIMEX.Core.Entities.ILOCATION objLocation);
        IControllerLibraryTypicalDAO GetControllerLibraryTypicalDAO(PELRIMEX.Core.Entities.ILOCATION objLocation);

        #region Backup functions

        /// <summary>
        /// These backup switches apply to the whole factory. IControllerLibraryDAO has its own
        /// EnableBackup, DisableBackup and IsBackupEnabled for a single DAO.
        /// </summary>
        bool IsBackupEnabled();

        void DisableAllBackup();

        void EnableAllBackup();

        #endregion 
    }

    /// <summary>
    /// Library DAO: it writes and removes authors, libraries, products, classifications, resources
    /// and their extended properties. It also imports classifications and products and fills
    /// product lists for the front end.
    /// </summary>
    public interface IControllerLibraryDAO : R0012, R0013
    {
        #region Post functions

        void PostAuthor(PELRIMEX.Core.Entities.IEDITABLE_AUTHOR objAuthor);

        void PostLibrary(PELRIMEX.Core.Entities.IEDITABLE_LIBRARY objLibrary);

        void PostLibraryResource(IEDITABLE_LIBRARY_RESOURCE objLibraryResource);

        void PostProduct(IEDITABLE_PRODUCT objProduct);

        /// <summary>
        /// Families and tags are posted as a whole list scoped to one library, unlike the other
        /// Post calls, which each take a single entity.
        /// </summary>
        void PostFamilies(ILIBRARY objLibrary, IList<IEDITABLE_PRODUCT_FAMILY> lstFamilies);

        void PostTags(ILIBRARY objLibrary, IList<IEDITABLE_PRODUCT_TAG> lstTags);

        void PostClassification(IEDITABLE_PRODUCT_CLASSIFICATION objClassification);

        void PostLibraryResourceProduct(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem);

        void PostLibraryResourceFinishOption(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem);

        void PostLibraryResourceTypical(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem);

        void PostAuthorExtendedProperties(IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER objAuthorExtendedProperties);

        void PostLibraryExtendedProperties(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objLibraryExtendedProperties);

        void PostProductExtendedProperties(IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objProductExtendedProperties);

        #endregion

        #region Remove functions

        /// <summary>
        /// This is the only Remove call that takes an IProgressBar, which the implementation can
        /// report into while removing an author.
        /// </summary>
        bool RemoveAuthor(IEDITABLE_AUTHOR objAuthor, IProgressBar objBarProgress);

        bool RemoveTag(ILIBRARY objLibrary, IPRODUCT_TAG objTag);

        bool RemoveProduct(ILIBRARY objLibrary, IPRODUCT objProduct);

        bool RemoveClassification(ILIBRARY objLibrary, IPRODUCT_CLASSIFICATION objClassification);

        bool RemoveLibraryResource(IEDITABLE_LIBRARY_RESOURCE objLibraryResource);

        bool RemoveLibraryResourceProduct(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem);

        bool RemoveLibraryResourceFinishOption(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem);

        bool RemoveLibraryResourceTypical(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem);

        bool RemoveAuthorExtendedProperty(IAUTHOR objAuthor, IEDITABLE_EXTENDED_PROPERTY objExtendedProperty);

        bool RemoveLibraryExtendedProperty(ILIBRARY objLibrary, IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty);

        bool RemoveProductExtendedProperty(IPRODUCT objProduct, IEDITABLE_EXTENDED_PROPERTY_VALUE objExtendedPropertyValue);

        #endregion

        #region Import functions

        /// <summary>
        /// This returns a single count, while ImportProducts returns ImportProductResult with
        /// separate product and texture counts.
        /// </summary>
        int ImportClassifications(ILIBRARY objLibrary, IImportClassification objImporter);

        ImportProductResult ImportProducts(ILIBRARY objLibrary, IImportProduct objImporter);

        #endregion

        #region Read functions

        /// <summary>
        /// Both dates are returned as UTC DateTime values.
        /// </summary>
        DateTime GetLibraryLastModificationDateUTC(ILIBRARY objLibrary);

        DateTime GetLibraryCreationDateUTC(ILIBRARY objLibrary);

        string GetAuthorInfoFilePath(IAUTHOR objAuthor);

        string GetAuthorImgFilePath(IAUTHOR objAuthor);

        #region front end

        /// <summary>
        /// These fill the caller's list instead of returning one, so the caller decides whether to
        /// clear it first.
        /// </summary>
        void LoadProductsListByRule(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, String sChildRuleNumber);
        void LoadProductsListByFileName(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, string sChildRuleNumber);
        void LoadProductsListByClassification(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, string sClassificationNumber);

        #endregion
        #endregion

        #region Backup functions

        void EnableBackup();

        void DisableBackup();

        bool IsBackupEnabled();

        #endregion
    }

    public interface IControllerLibraryTypicalDAO : R0013
    {
        #region Interactions

        void PostTypical(IEDITABLE_TYPICAL objNewTypical);

        bool RemoveTypical(IEDITABLE_TYPICAL objTypical);

        int ImportTypicals(ILIBRARY objLibrary, IImportTypical objImporter);

        #endregion    
    }

    /// <summary>
    /// Import result structs are plain value types whose two int fields start at zero when
    /// default-constructed. Each pairs a count of items with a count of textures.
    /// </summary>
    public struct ImportOptionGroupResult
    {
        public int GroupsImported;
        public int GroupsTexturesImported;
    }
    public struct ImportOptionResult
    {
        public int OptionsImported;
        public int OptionsTexturesImported;
    }
    public struct ImportProductResult
    {
        public int ProductsImported;
        public int ProductsTexturesImported;
    }

    /// <summary>
    /// Option DAO; unlike the pricing DAO it extends IIDSLocationAwareDAO.
    /// </summary>
    public interface IControllerOptionDAO : IIDSLocationAwareDAO
    {
        #region Interactions

        void PostOption(IEDITABLE_OPTION objOption);

        void PostOptionRule(IEDITABLE_OPTION_RULE objRule);

        void PostOptionGroup(IEDITABLE_OPTION_GROUP objOptionGroup);

        void PostOptionLimitation(IOPTION_LIMITATION objOptionLimitation);

        #region Delete functions

        /// <summary>
        /// Options, rules and groups are removed by their number string within a library;
        /// limitations are removed by passing the entity itself.
        /// </summary>
        bool RemoveOption(ILIBRARY objLibrary, string sOptionNumber);
        bool RemoveOptionRule(ILIBRARY objLibrary, string sRuleNumber);
        bool RemoveOptionGroup(ILIBRARY objLibrary, string sGroupNumber);
        bool RemoveOptionLimitation(ILIBRARY objLibrary, IOPTION_LIMITATION objLimitation);

        #endregion

        #region Import functions

        ImportOptionResult ImportOptions(ILIBRARY objLibrary, IImportOption objOptionImporter);

        ImportOptionGroupResult ImportOptionGroups(ILIBRARY objLibrary, IImportOptionGroup objOptionGroupImporter);

        int ImportOptionRules(ILIBRARY objLibrary, IImportOptionRule objOptionRuleImporter);

        int ImportOptionLimitations(ILIBRARY objLibrary, IImportOptionLimitation objLimitationImporter);

        #endregion

        #region Read functions

        /// <summary>
        /// Like the library DAO's Load calls, these fill a List supplied by the caller.
        /// </summary>
        void LoadGroupList(List<IEDITABLE_OPTION_GROUP> lstOptionGroup, ILIBRARY objLibrary, String sChildOptionNumber);
        void LoadRuleList(List<IEDITABLE_OPTION_RULE> lstOptionGroup, Pelrimex.ILIBRARY objLibrary, string sChildGroupNumber);
        void LoadOptionList(List<IEDITABLE_OPTION> lstOption, ILIBRARY objLibrary, String sSubGroupNumber);

        #endregion

        #region transaction management

        /// <summary>
        /// Reset takes the library to work on, while Commit and Abort take no arguments. They
        /// therefore act on state the implementation keeps from earlier calls on the same instance.
        /// </summary>
        void Reset(ILIBRARY objLibrary);

        void Abort();

        void Commit();

        #endregion

        #endregion
    }

    /// <summary>
    /// Pricing DAO; it extends no other interface, so it has none of the location-aware members
    /// that the option and texture DAOs inherit.
    /// </summary>
    public interface IControllerPricingDAO
    {
        #region Interactions

        void PostPriceZone(IEDITABLE_PRICE_ZONE objPriceZone);
        void PostOptionPrice(IEDITABLE_OPTION_PRICE objPrice);
        void PostProductPrice(IEDITABLE_PRODUCT_PRICE objPrice);

        #region Import functions

        int ImportProductPrices(ILIBRARY objLibrary, IImportProductPrice objProductImporter);

        int ImportOptionPrices(ILIBRARY objLibrary, IImportOptionPrice objOptionPriceImporter);

        int ImportPriceZones(ILIBRARY objLibrary, IImportPriceZone objZoneImporter);

        #endregion

        #region transaction management

        void Reset(ILIBRARY objLibrary);
        /// <summary>
        /// Counts changes for the given library. It sits with Reset, Commit and Abort, letting a
        /// caller check the total before deciding which of those to call.
        /// </summary>
        int GetTotalChangesCount(ILIBRARY objLibrary);
        void Commit();
        void Abort();

        #endregion

        #endregion
    }

    /// <summary>
    /// Texture DAO: it posts and removes a single ITEXTURE, and RemoveTexture reports its outcome
    /// as a bool.
    /// </summary>
    public interface IControllerTextureDAO : IIDSLocationAwareDAO
    {
        #region Interactions

        void PostTexture(ITEXTURE objTexture);

        bool RemoveTexture(ITEXTURE objTexture);

        #endregion
    }
}
