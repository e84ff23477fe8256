/*
 * Contract for storing and reading back an item: Save and Load each receive the item, a database
 * and an XmlDocument for that item.
 */
namespace PririNor.Utilities.Actions {

    using PririNor.Collections;
    using PririNor.Database;
    using System.Xml;

	#region "GSIEntity"

    public interface GSIEntityAction {
        void Save(GSAItem objItem, GSIDatabase objDatabase, XmlDocument objItemXML);
        void Load(GSAItem objItem, GSIDatabase objDatabase,XmlDocument objItemXML);
    }
}

#endregion
