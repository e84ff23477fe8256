/*
 * Stored procedure parameter names; IDUserParam carries the owning user's ID for the address and
 * phone list commands.
 */
namespace MelnoNia.Core.DAO
{
   internal class NETParameterList
   {
      public static string IDUserParam()
      {
         return "iID_USER";
      }
      public static string IDUserCreatedParam()
      {
         return "iID_USER_CREATED";
      }
      public static string SearchString()
      {
         return "sSEARCH_STRING";
      }
   }
}
