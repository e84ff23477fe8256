/*
 * Callbacks for an owner of a child list, checking each child add, remove or change and each
 * session-keyed load or save of the list.
 */
namespace PelreNor.Basics.Entities
{
    public interface OFCIListOwner
    {
        void CheckForAddChild(OFCBasicEntity objNewItem);

        void CheckForRemoveChild(OFCBasicEntity objNewItem);

        void CheckForChangeChild(OFCBasicEntity objChangedItem);

        void CheckForPostChildren(OFCSessionKey objKey, OFCBasicList lstItem);

        void CheckForLoadChildren(OFCSessionKey objKey, OFCBasicList lstItem);
    }
}
