/*
 * Adapts entity persistence to a database handle supplied at construction. Load and Save both pass
 * the entity, that handle, the current XmlManager namespace and the assembly defining the entity's
 * runtime type to GSDatabaseManager.
 */
using PririNor.Database;
using MelnoNia.Core.Entities;
using MelnoNia.Core.XmlEntities;
using PririNor.Utilities;
using PelreNor.Utilities;

namespace MelnoNia.Core.DAO
{
    internal class OFCNetBasicDAOImpl : OFCINetBasicDAO
    {
        protected GSIDatabase _objDatabase;

        internal OFCNetBasicDAOImpl(GSIDatabase objDatabase)
        {
            _objDatabase = objDatabase;
        }

        #region OFCINetBasicDAO Members

        public void Load(OFCNETBasicEntity objItem, int iID)
        {
            // The key is set on the entity before the manager call, so the entity arrives carrying
            // the requested ID.
            objItem.ID = iID;
            GSDatabaseManager.Load(objItem, _objDatabase, XmlManager.Current.GetXMLNamespace(), objItem.GetType().Assembly);
        }

        public void Save(OFCNETBasicEntity objItem)
        {
            GSDatabaseManager.Save(objItem, _objDatabase, XmlManager.Current.GetXMLNamespace(), objItem.GetType().Assembly);
        }
        #endregion
    }
}
