/*
 * Throws OFCAccessDeniedException unless the given user ID equals the session key's owner ID.
 */
using PelreNor.Basics.Entities;
using PelreNor.Exception;

namespace MelnoNia.Core
{
    public class MelnoNiaSecurityManager
    {
        public static void CheckSessionOwner(OFCSessionKey objKey, int iUserID)
        {
            if (iUserID != objKey.GetIDOwner()) throw new OFCAccessDeniedException();
        }
    }
}
