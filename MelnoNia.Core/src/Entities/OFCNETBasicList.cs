/*
 * Base for this library's lists, matching OFCNETBasicEntity. The database comes from
 * DAOController's default manager and the XML manager from XmlManager.Current, and both are looked
 * up on each call.
 */
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Database;
using MelnoNia.Core.XmlEntities;
using PririNor.Collections;

namespace MelnoNia.Core.Entities
{
    public abstract class OFCNETBasicList : OFCBasicList
    {
        public OFCNETBasicList() : base() { }

        public OFCNETBasicList(OFCNETBasicEntity objOwner) : base(objOwner) { }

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
