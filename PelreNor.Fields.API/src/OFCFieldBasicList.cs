/*
 * Base for lists of field entities; it sends them to the same database, XML manager and
 * configuration as OFCFieldBasicEntity.
 */
using PelreNor.Basics.Entities;

using PririNor.Database;

namespace PelreNor.Fields.API
{
    /// <summary>
    /// Summary description for OFCFieldBasicList.
    /// </summary>
    public abstract class OFCFieldBasicList : OFCBasicList
    {
        public OFCFieldBasicList(OFCBasicEntity obOwner)
            : base(obOwner)
        {
        }

        /// <summary>
        /// A literal null, as OFCFieldGroupList passes, binds to this overload because
        /// OFCFieldBasicEntity is the more derived parameter type.
        /// </summary>
        public OFCFieldBasicList(OFCFieldBasicEntity obOwner)
            : base(obOwner)
        {
        }

        protected override GSIDatabase GetDatabase()
        {
            return OFCFieldDefaultDatabaseManager.Database;
        }
        protected override OFCXMLManager GetXMLManager()
        {
            return OFCFieldXMLManager.Current;
        }
        protected virtual OFCIFieldConfig GetConfig()
        {
            return OFCFieldDefaultDatabaseManager.Config;
        }
    }
}
