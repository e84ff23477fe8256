/*
 * Gives callers one entry point for author operations at a single location and passes each call
 * straight to one of two DAOs. Loading authors, looking up one author and loading extended
 * properties go to the ILibraryDAO. File paths, posting, removing extended properties and removing
 * authors go to the IControllerLibraryDAO.
 */
using PELRIMEX.Core.Entities;
using System.Collections.Generic;
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class AuthorServices
    {
        #region Attributes

        private ILOCATION _objLocation;
        private ILibraryDAO _objDAO;
        private IControllerLibraryDAO _objControllerDAO;

        #endregion

        #region Constructor

        /// <summary>
        /// Built by ControllerLocationManager, which passes DAOs obtained for the same location.
        /// </summary>
        internal AuthorServices(ILOCATION objLocation, ILibraryDAO objDAO, IControllerLibraryDAO objControllerDAO)
        {
            _objLocation = objLocation;
            _objDAO = objDAO;
            _objControllerDAO = objControllerDAO;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The DAO fills the list the caller passes in; nothing is returned.
        /// </summary>
        public void LoadAuthors(IList<IEDITABLE_AUTHOR> lstAuthors)
        {
            _objDAO.LoadAuthors(lstAuthors);
        }

        /// <summary>
        /// Obtains an Author given its AuthorNumber.
        /// </summary>
        public IEDITABLE_AUTHOR GetAuthor(string sAuthorNumber)
        {
            return _objDAO.GetAuthor(sAuthorNumber);
        }

        /// <summary>
        /// Returns a path string from the controller DAO; no file is read here, and the same holds
        /// for GetAuthorImage.
        /// </summary>
        public string GetAuthorFile(IAUTHOR objAuthor)
        {
            return _objControllerDAO.GetAuthorInfoFilePath(objAuthor);
        }

        public string GetAuthorImage(IAUTHOR objAuthor)
        {
            return _objControllerDAO.GetAuthorImgFilePath(objAuthor);
        }

        public void LoadExtendedProperties(IAUTHOR objAuthor, string sCategoryIdentifier)
        {
            _objDAO.LoadExtendedProperties(objAuthor, sCategoryIdentifier);
        }

        /// <summary>
        /// The two overloads choose the category either by identifier string or by Category object.
        /// </summary>
        public void LoadExtendedProperties(IAUTHOR objAuthor, Category objCategory)
        {
            _objDAO.LoadExtendedProperties(objAuthor, objCategory);
        }


        public void Post(IEDITABLE_AUTHOR objAuthor)
        {
            _objControllerDAO.PostAuthor(objAuthor);
        }

        /// <summary>
        /// This overload saves only the extended properties held by the manager, not the author
        /// record itself.
        /// </summary>
        public void Post(IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            _objControllerDAO.PostAuthorExtendedProperties(objExtendedProperties);
        }

        /// <summary>
        /// Removes one extended property from the author, not the author; RemoveAuthor deletes the
        /// author.
        /// </summary>
        public void Delete(IAUTHOR objAuthor, IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
        {
            _objControllerDAO.RemoveAuthorExtendedProperty(objAuthor, objExtendedProperty);
        }

        /// <summary>
        /// The progress bar goes to the DAO, which does any progress reporting.
        /// </summary>
        public void RemoveAuthor(IEDITABLE_AUTHOR objAuthor, IProgressBar objBar)
        {
            _objControllerDAO.RemoveAuthor(objAuthor, objBar);
        }

        #endregion
    }
}
