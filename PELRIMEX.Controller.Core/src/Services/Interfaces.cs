/*
 * Declares the typical-inbox service contract and the types used to confirm imports.
 * IImportOptionSelector answers with one of three ConfirmResult choices for a file name, an RVT
 * item, an RFA removal, or a classification paired with an RVT item.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.Core.Entities;

using PELRIMEX.Core.DAO;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Requirements;

namespace PELRIMEX.Controller.Core.Services
{
    public enum ConfirmResult
    {
        Overwrite,
        KeepExistent,
        Merge
    }

    public interface IImportOptionSelector
    {
        ConfirmResult Confirm(String sFilename);

        ConfirmResult Confirm(IRVTItemInfo objItem);

        ConfirmResult ConfirmRFARemoval(IRVTItemInfo objItem);

        ConfirmResult Confirm(IPRODUCT_CLASSIFICATION objClassification, IRVTItemInfo objItem);

    }
    #region Typical inbox services

    /// <summary>
    /// Inbox contract implemented by TypicalInboxServices: it reads packages, lists their groups,
    /// copies groups and typicals into a library, and deletes a package.
    /// </summary>
    public interface ITypicalInboxServices : R0011, R0012, R0013
    {
        #region Functions

        void ReadTypicalInboxPackages(List<ATypicalInboxPackage> lstPackages);

        void ReadTypicalInboxPackagesFromUserFolders(List<ATypicalInboxPackage> lstPackages, System.Collections.Generic.List<string> lstPaths);

        void ReadPackageTypicalGroups(List<ALocalTypicalGroup> lstGroups, ATypicalInboxPackage objPackage);

       
        /// <summary>
        /// This method is overloaded: a group becomes a classification, and a typical becomes an
        /// editable typical.
        /// </summary>
        IEDITABLE_PRODUCT_CLASSIFICATION ImportToLibrary(ALocalTypicalGroup objGroup, IEDITABLE_PRODUCT_CLASSIFICATION objParent, ILIBRARY objLibrary);

        IEDITABLE_TYPICAL ImportToLibrary(ALocalTypical objTypical, IEDITABLE_PRODUCT_CLASSIFICATION objClassification, ILIBRARY objLibrary);

        /// <summary>
        /// Removes a package from the inbox
        /// </summary>
        /// <param name="objPackage"></param>
        void RemovePackage(ATypicalInboxPackage objPackage);
        #endregion Functions
    }

    #endregion Typical inbox services

}
