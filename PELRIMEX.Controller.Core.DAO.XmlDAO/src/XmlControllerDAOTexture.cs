/*
 * Exposes inherited texture post and remove operations through the controller texture interface,
 * with each method delegating straight to the matching Do method of XmlDAOTexture.
 */
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Controller.Core.DAO;

namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
    public class XmlControllerDAOTexture : XmlDAOTexture, IControllerTextureDAO, IIDSLocationAwareDAO
    {
        public XmlControllerDAOTexture( ILOCATION objLocation)
            : base(objLocation) { }

        public void PostTexture( ITEXTURE objTexture)
        {
            this.DoPostTexture( objTexture);
        }

        public bool RemoveTexture( ITEXTURE objTexture)
        {
            return this.DoRemoveTexture( objTexture);
        }
    }
}
