/*
 * Reads and writes per-user field responses, such as company and avatar, on top of field
 * definitions loaded by key. Every getter loads the field definition for the session and then asks
 * the user for its response to that field. SetUserAvatar instead builds a new active response for
 * the avatar field and posts it.
 */
using MelnoNia.Core.Entities;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;

namespace MelnoNia.Core.Services
{
    public static class OFCNETFieldServices
    {
        public static OFC_USER_FIELD GetField(OFCSessionKey objSession, string sFieldKey)
        {
            OFC_USER_FIELD objResult = new OFC_USER_FIELD();
            objResult.Load(objSession, sFieldKey);
            return objResult;
        }

        public static OFC_USER_FIELD_RESPONSE GetUserResponse(OFCSessionKey objSession, OFC_USER objUser, string sFieldName)
        {
            OFC_USER_FIELD objField = GetField(objSession, sFieldName);
            return objUser.GetFieldResponse(objSession, objField);
        }

        public static OFC_USER_FIELD GetCompanyField(OFCSessionKey objSession)
        {
            return GetField(objSession, "Company");
        }

        public static OFC_USER_FIELD GetAvatarField(OFCSessionKey objSession)
        {
            return GetField(objSession, "Avatar");
        }

        public static OFC_USER_FIELD_RESPONSE GetCompany(OFCSessionKey objSession, OFC_USER objUser)
        {
            OFC_USER_FIELD objField = GetCompanyField(objSession);
            return objUser.GetFieldResponse(objSession, objField);
        }

        public static OFC_USER_FIELD_RESPONSE GetAvatar(OFCSessionKey objSession, OFC_USER objUser)
        {
            OFC_USER_FIELD objField = GetAvatarField(objSession);
            return objUser.GetFieldResponse(objSession, objField);
        }

        /// <summary>
        /// Returns a new response object whenever Post completes without throwing, so the result is
        /// never null.
        /// </summary>
        public static OFC_USER_FIELD_RESPONSE SetUserAvatar(OFCSessionKey objSession, OFC_USER objUser, byte[] arrBytes)
        {
            OFC_USER_FIELD_RESPONSE objResponse = new OFC_USER_FIELD_RESPONSE();
            objResponse.Field = GetAvatarField(objSession);
            objResponse.UserOwner = objUser;
            objResponse.Value = arrBytes;
            // Marked active before posting, so IsActive reports true for the returned response.
            objResponse.Active = true;
            objResponse.Post(objSession);
            return objResponse;
        }

        public static bool IsActive(OFC_USER_FIELD_RESPONSE objResponse)
        {
            // Null and inactive responses both count as not active.
            return ((objResponse != null) && (objResponse.Active));
        }
    }
}
