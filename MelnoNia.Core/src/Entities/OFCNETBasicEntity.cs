/*
 * Ties the inherited entity behaviour to DAOController's default manager for the database and to
 * XmlManager.Current for XML handling. DAOController must therefore be initialized before any
 * entity here reaches its database.
 */
using PririNor.Database;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using MelnoNia.Core.XmlEntities;



namespace MelnoNia.Core.Entities
{
    public abstract class OFCNETBasicEntity : OFCBasicEntity
    {
        public OFCNETBasicEntity() : base() { }

        public OFCNETBasicEntity(int iID) : base(iID) { }

        public OFCNETBasicEntity(int iID, OFCSessionKey objKey) : base(iID, objKey) { }

        protected override GSIDatabase GetDatabase()
        {
            return DAOController.DefaultManager.Database;
        }

        protected override OFCXMLManager GetXMLManager()
        {
            return XmlManager.Current;
        }
    }
}
