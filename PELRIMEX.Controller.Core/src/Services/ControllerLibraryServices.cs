/*
 * Passes library, resource, resource item and extended property calls on to three data objects.
 * Loads and the deletion of a whole library go to the read DAO (_objDAO). Posts, the other
 * removals and the creation and modification dates go to the controller DAO. The search DAO is
 * used only by CheckLibraryIndex, to clear and rebuild a library's index when it is behind. The
 * methods do no work of their own beyond forwarding, so the ordering and transaction rules of the
 * DAOs apply unchanged.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Controller.Core.DAO;
using System.IO.Packaging;

namespace PELRIMEX.Controller.Core.Services
{
    /// <summary>
    /// Service over libraries, their resources and extended properties.
    /// </summary>
    public sealed class ControllerLibraryServices
    {
        ILOCATION _objLocation;
        ILibraryDAO _objDAO;
        ISearchDAO _objSearchDAO;
        IControllerLibraryDAO _objControllerDAO;

        HashSet<String> _lstAlreadyCheckedImageFiles;


        /// <summary>
        /// Internal, so instances are built only inside this assembly; each dependency is stored as
        /// given, with no null check.
        /// </summary>
        internal ControllerLibraryServices(ILOCATION objLocation, ILibraryDAO objDAO, IControllerLibraryDAO objControllerDAO, ISearchDAO objSearchDAO)
        {
            _objLocation = objLocation;
            _objDAO = objDAO;
            _objSearchDAO = objSearchDAO;
            _objControllerDAO = objControllerDAO;
            // The set starts empty for each new service instance.
            _lstAlreadyCheckedImageFiles = new HashSet<string>();
        }

        public void LoadLibraries(IList<IEDITABLE_LIBRARY> lstLibraries, IEDITABLE_AUTHOR objAuthor)
        {
            _objDAO.LoadLibraries(lstLibraries, objAuthor);
        }

        /// <summary>
        /// Post and Delete are overloaded by entity type. The compiler picks the overload from the
        /// argument's declared type, so an item held under a wider interface type may bind to a
        /// different overload or to none.
        /// </summary>
        public void Post(IEDITABLE_LIBRARY objLibrary)
        {
            _objControllerDAO.PostLibrary(objLibrary);
        }

        public void Delete(ILIBRARY objLibrary)
        {
            // Deletion goes through the read DAO, not the controller DAO, so it does not wait for
            // a commit on the controller DAO.
            _objDAO.RemoveLibrary(objLibrary);
        }

        /// <summary>
        /// A result of zero or above leaves the index untouched, and nothing is read or written in
        /// that case.
        /// </summary>
        public void CheckLibraryIndex(ILIBRARY objLibrary)
        {
            // A negative comparison means the index date is behind the library, so the index is
            // cleared and rebuilt.
            if (_objSearchDAO.CompareIndexDate(objLibrary) < 0)
            {
                // The index is cleared before it is checked, so old entries are not merged with
                // the rebuilt ones.
                _objSearchDAO.ClearIndex(objLibrary);
                _objSearchDAO.CheckIndex(objLibrary);
            }
        }

        public DateTime GetModifiedDate(ILIBRARY objLibrary)
        {
            // Returns a date in UTC, like the price date above.
            return _objControllerDAO.GetLibraryLastModificationDateUTC(objLibrary);
        }

        public DateTime GetCreationDate(ILIBRARY objLibrary)
        {
            // Comes from the controller DAO, as GetModifiedDate does, rather than from the read
            // DAO used for loading.
            return _objControllerDAO.GetLibraryCreationDateUTC(objLibrary);
        }

        /// <summary>
        /// Load methods fill the list the caller passes in and return nothing; whether the list is
        /// cleared first is up to the DAO.
        /// </summary>
        public void LoadLibraryResources(IList<IEDITABLE_LIBRARY_RESOURCE> lstLibraryResources, ILIBRARY objLibrary)
        {
            _objDAO.LoadAllLibraryResources(lstLibraryResources, objLibrary);
        }

        public void Post(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            this._objControllerDAO.PostLibraryResource(objLibraryResource);
        }

        public void Delete(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            this._objControllerDAO.RemoveLibraryResource(objLibraryResource);
        }

        /// <summary>
        /// Products, finish options and typicals are each loaded for one editable resource, which
        /// acts as their parent.
        /// </summary>
        public void LoadLibraryResourceProducts(IList<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> lstLibraryResourceProducts, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            this._objDAO.LoadLibraryResourceProducts(lstLibraryResourceProducts, objLibraryResource);
        }

        public void LoadLibraryResourceFinishOptions(IList<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> lstLibraryResourceFinishOptions, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            this._objDAO.LoadLibraryResourceFinishOptions(lstLibraryResourceFinishOptions, objLibraryResource);
        }

        public void LoadLibraryResourceTypicals(IList<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> lstLibraryResourceTypicals, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            this._objDAO.LoadLibraryResourceTypicals(lstLibraryResourceTypicals, objLibraryResource);
        }

        /// <summary>
        /// The three resource item kinds each have a matching Post and Delete pair, all sent to the
        /// controller DAO.
        /// </summary>
        public void Post(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            this._objControllerDAO.PostLibraryResourceProduct(objLibraryResourceItem);
        }

        public void Delete(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            this._objControllerDAO.RemoveLibraryResourceProduct(objLibraryResourceItem);
        }

        public void Post(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            this._objControllerDAO.PostLibraryResourceFinishOption(objLibraryResourceItem);
        }

        public void Delete(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            this._objControllerDAO.RemoveLibraryResourceFinishOption(objLibraryResourceItem);
        }

        public void Post(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            this._objControllerDAO.PostLibraryResourceTypical(objLibraryResourceItem);
        }

        public void Delete(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            this._objControllerDAO.RemoveLibraryResourceTypical(objLibraryResourceItem);
        }

        /// <summary>
        /// Both overloads return nothing. They hand the library and the category to the read DAO,
        /// one as an identifier string and the other as a Category object.
        /// </summary>
        public void LoadExtendedProperties(ILIBRARY objLibrary, String sCategoryIdentifier)
        {
            this._objDAO.LoadExtendedProperties(objLibrary, sCategoryIdentifier);
        }

        public void LoadExtendedProperties(ILIBRARY objLibrary, Category objCategory)
        {
            _objDAO.LoadExtendedProperties(objLibrary, objCategory);
        }

        public void Post(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            this._objControllerDAO.PostLibraryExtendedProperties(objExtendedProperties);
        }

        /// <summary>
        /// Removing one extended property takes the owning library as well as the property itself.
        /// </summary>
        public void Delete(ILIBRARY objLibrary, IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
        {
            this._objControllerDAO.RemoveLibraryExtendedProperty(objLibrary, objExtendedProperty);
        }

        /// <summary>
        /// Product extended properties are saved through this library service, using the same
        /// controller DAO as library extended properties.
        /// </summary>
        public void Post(IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            this._objControllerDAO.PostProductExtendedProperties(objExtendedProperties);
        }

        /// <summary>
        /// As with library properties, the owning product is passed alongside the value being
        /// removed.
        /// </summary>
        public void Delete(IPRODUCT objProduct, IEDITABLE_EXTENDED_PROPERTY_VALUE objExtendedPropertyValue)
        {
            this._objControllerDAO.RemoveProductExtendedProperty(objProduct, objExtendedPropertyValue);
        }
    }
}
