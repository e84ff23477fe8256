/*
 * Loads the addresses of one user. GetCommand calls the address-by-user procedure with the owner's
 * ID, and after the list is filled each address's country is loaded as well.
 */
using System;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Database;

namespace MelnoNia.Core.Entities
{
   public class OFCUserAddressList : OFCNETBasicList
   {
      public OFCUserAddressList(OFC_USER objOwner): base(objOwner)
      {
      }

      /// <summary>
      /// Gets the type of the list elements.
      /// </summary>
      /// <returns>The list elements type.</returns>
      public override Type GetElementType()
      {
         return typeof(OFC_USER_ADDRESS);
      }
      /// <summary>
      /// Runs one country load per address, so a user with 3 addresses costs 3 extra loads after
      /// the list query.
      /// </summary>
      protected override void OnAfterLoad(OFCSessionKey objKey)
      {
         foreach (OFC_USER_ADDRESS objAddress in this)
         {
            objAddress.Country.Load(objKey);
         }
      }
      protected override GSIDatabaseCommand GetCommand()
      {
         GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
         objCmd.StartCommand(NETCommandList.UserAddressListByUser);
         // _objOwner is the user given to the constructor; its ID is the iID_USER value the
         // procedure filters on.
         objCmd.AddParameter(NETParameterList.IDUserParam(), _objOwner.ID);
         return objCmd;
      }
   }
}
