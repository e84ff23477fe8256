/*
 * Texture operations for one location. Removing and posting go through the controller texture DAO;
 * listing goes through the plain texture DAO.
 */
using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using System.Collections.Generic;

namespace PELRIMEX.Controller.Core.Services
{
    public sealed class ControllerTextureServices
    {
        #region Private Attributes

        private ILOCATION _objLocation;
        private ITextureDAO _objTextureDAO;
        private IControllerTextureDAO _objControllerTextureDAO;

        private HashSet<string> _lstAlreadyCheckedImageFiles;

        #endregion
        #region Constructors

        internal ControllerTextureServices(ILOCATION objLocation, ITextureDAO objTextureDAO, IControllerTextureDAO objControllerTextureDAO)
        {
            _objLocation = objLocation;
            _objTextureDAO = objTextureDAO;
            _objControllerTextureDAO = objControllerTextureDAO;
            _lstAlreadyCheckedImageFiles = new HashSet<string>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the DAO's result for the removal unchanged.
        /// </summary>
        public bool Remove(ITEXTURE objTexture)
        {
            return _objControllerTextureDAO.RemoveTexture(objTexture);
        }

        public void Post(ITEXTURE objTexture)
        {
            _objControllerTextureDAO.PostTexture(objTexture);
        }

        /// <summary>
        /// The DAO fills the caller's collection with the textures it loads for the given author;
        /// nothing is returned.
        /// </summary>
        public void LoadAllTextures(ICollection<IEDITABLE_TEXTURE> lstTextures, IAUTHOR objAuthor)
        {
            _objTextureDAO.LoadAllTextureList(lstTextures, objAuthor);
        }
        #endregion
    }
}
