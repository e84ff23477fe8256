/*
 * Resolves author, library and part or typical numbers into product or typical objects for one
 * location, using library and typical DAOs fetched once in the constructor. Each lookup chains the
 * author, then the library within that author, then the item within that library.
 */
using System;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Entities.Search.Fields
{
    internal class UserTagLibraryItemLoader : IUserTagLibraryItemLoader
    {
        private ILibraryDAO _objLibraryDAO;

        private ILibraryTypicalDAO _objTypicalDAO;

        private IDAOFactory _objFactory;

        public UserTagLibraryItemLoader(ILOCATION objLocation, IDAOFactory objFactory)
        {
            _objFactory = objFactory;
            _objLibraryDAO = _objFactory.GetLibraryDAO(objLocation);
            _objTypicalDAO = _objFactory.GetLibraryTypicalDAO(objLocation);
        }

        public IEDITABLE_PRODUCT GetProduct(string sAuthorNumber, string sLibraryNumber, string sPartNumber)
        {
            // A NullReferenceException at any of the three steps makes the method return null
            // rather than throw.
            try
            {
                IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(sAuthorNumber);
                IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
                return _objLibraryDAO.GetProduct(sPartNumber, objLibrary);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        public IEDITABLE_TYPICAL GetTypical(string sAuthorNumber, string sLibraryNumber, string sNumber)
        {
            try
            {
                IEDITABLE_AUTHOR objAuthor = _objLibraryDAO.GetAuthor(sAuthorNumber);
                IEDITABLE_LIBRARY objLibrary = _objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
                // Typicals come from the typical DAO, with the library passed first and the number
                // second, in the reverse order from GetProduct.
                return _objTypicalDAO.GetTypical(objLibrary, sNumber);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }
    }
}
