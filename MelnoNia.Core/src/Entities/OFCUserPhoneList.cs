using System;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;
using PririNor.Database;

namespace MelnoNia.Core.Entities
{
   /// <summary>
   /// Loads the phones of one user: GetCommand calls the phone-by-user procedure with the owner's
   /// ID as the iID_USER parameter.
   /// </summary>
   public class OFCUserPhoneList : OFCNETBasicList
   {
      public OFCUserPhoneList(OFC_USER objOwner): base(objOwner)
      {
      }

      /// <summary>
      /// Gets the type of the list elements.
      /// </summary>
      /// <returns>The list elements type.</returns>
      public override Type GetElementType()
      {
         return typeof(OFC_USER_PHONE);
      }

      /// <summary>
      /// Unlike the address list, no follow-up load runs per item, since a phone holds its country
      /// code as plain text.
      /// </summary>
      protected override GSIDatabaseCommand GetCommand()
      {
         GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
         objCmd.StartCommand(NETCommandList.UserPhoneListByUser);
         objCmd.AddParameter(NETParameterList.IDUserParam(), _objOwner.ID);
         return objCmd;
      }

   }
}
