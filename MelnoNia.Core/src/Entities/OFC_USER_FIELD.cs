/*
 * Describes a user profile field, adding a public flag to the library's field type and pointing it
 * at the shared database and the current XML manager, the same sources OFCUserFieldList uses.
 */
using MelnoNia.Core.XmlEntities;
using PelreNor.Fields.API;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Database;

namespace MelnoNia.Core.Entities
{
	public class OFC_USER_FIELD : OFC_FIELD
	{
      // -- private fields.
      private bool _bPublic;

      // -- protected methods.
      protected override GSIDatabase GetDatabase()
      {
         return DAOController.DefaultManager.Database;
      }
      protected override OFCXMLManager GetXMLManager()
      {
         return XmlManager.Current;
      }

      // -- properties.
      public bool Public
      {
         get { return _bPublic; }
         // Stored directly, without ChangedProperty, unlike the setters in the address and phone
         // entities.
         set { _bPublic = value; }
      }

	}
}
