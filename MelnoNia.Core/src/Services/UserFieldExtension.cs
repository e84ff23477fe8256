/*
 * Adds extension methods on the user entity that delegate to OFCNETFieldServices to save the
 * avatar and to read company and avatar values.
 */
using System;
using MelnoNia.Core.Entities;
using PelreNor.Basics.Entities;

namespace MelnoNia.Core.Services
{
    public static class UserFieldExtension
    {

        public static bool SaveAvatar(this OFC_USER objUser, OFCSessionKey objSession, byte[] arrBytes)
        {
            // SetUserAvatar never returns null, so this is true whenever no exception is thrown.
            return (OFCNETFieldServices.SetUserAvatar(objSession, objUser, arrBytes)!=null);
        }

        public static string GetCompany(this OFC_USER objUser, OFCSessionKey objSession)
        {
            OFC_USER_FIELD_RESPONSE objResponse = OFCNETFieldServices.GetCompany(objSession, objUser);
            try
            {
                // A null response becomes a null result by catching the NullReferenceException. A
                // value of another type still throws on the cast.
                return (string)objResponse.Value;
            }
            catch (NullReferenceException) { return null; };
        }

        public static byte[] GetAvatar(this OFC_USER objUser, OFCSessionKey objSession)
        {
            OFC_USER_FIELD_RESPONSE objResponse = OFCNETFieldServices.GetAvatar(objSession, objUser);
            try
            {
                return (byte[])objResponse.Value;
            }
            catch (NullReferenceException) { return null; };
        }
    }
}
