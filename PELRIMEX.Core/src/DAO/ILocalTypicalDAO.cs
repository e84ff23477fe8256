/*
 * Declares the storage contract for local typicals and the groups that hold them: saving, loading,
 * lookup by number or product, removal, export and existence checks. Several operations come as
 * overloads where an extra ATypicalInboxPackage parameter directs the same operation at that
 * package. The loaders fill a list the caller passes in rather than returning one.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.DAO
{
    public interface ILocalTypicalDAO : PELRIMEX.Requirements.R0002, PELRIMEX.Requirements.R0003, PELRIMEX.Requirements.R0027, PELRIMEX.Requirements.R0001, PELRIMEX.Requirements.R0005, PELRIMEX.Requirements.R0006, PELRIMEX.Requirements.R0010, PELRIMEX.Requirements.R0011, PELRIMEX.Requirements.R0013
    {
        void SaveGroup(ALocalTypicalGroup objGroup);
        void SaveTypical(ALocalTypical objTypical);
        void LoadTypicalGroups(IList<ALocalTypicalGroup> lstGroups);
        void LoadTypicalGroups(List<ALocalTypicalGroup> lstGroup, ATypicalInboxPackage objPackage);
        void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals);
        /// <summary>
        /// This overload adds a flag that decides whether cached data may be used for this group's
        /// typicals.
        /// </summary>
        void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, bool bUseCache);
        void LoadTypicals(ALocalTypicalGroup objGroup, IList<ALocalTypical> lstTypicals, ATypicalInboxPackage objPackage);
        /// <summary>
        /// Unlike the group loaders, these two are not limited to one group, and they fill a list
        /// typed as ITypical rather than ALocalTypical.
        /// </summary>
        void LoadTypicalsByMainProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);
        void LoadTypicalsByProduct(IList<ITypical> lstTypicals, IPRODUCT objProduct);
        ALocalTypical GetTypical(string sNumber);
        ALocalTypical GetTypical(string sNumber, ATypicalInboxPackage objPackage);
        void RemoveTypical(ALocalTypical objTypical);
        void RemoveTypical(ALocalTypical objTypical, ATypicalInboxPackage objPackage);
        void RemoveGroup(ALocalTypicalGroup objGroup);
        void RemoveGroup(ALocalTypicalGroup objGroup, ATypicalInboxPackage objPackage);
        /// <summary>
        /// Fills the list with the inbox packages found under sSourcePath; such packages are what
        /// the package-scoped overloads take.
        /// </summary>
        void LoadInboxPackages(IList<ATypicalInboxPackage> lstPackages, string sSourcePath);
        void ExportTypical(IList<ALocalTypical> lstTypicals, ATypicalInboxPackage objPackage);
        /// <summary>
        /// Both checks take a name, while GetTypical takes a number.
        /// </summary>
        bool HasTypicalGroup(string sName);
        bool HasTypical(string sName);
        void Refresh();
    }
}
