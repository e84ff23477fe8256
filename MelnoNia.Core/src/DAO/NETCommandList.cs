/*
 * Stored procedure names for industries, countries, users, user logs, tags, addresses and phones,
 * each returned as a fixed string so call sites never spell procedure names inline.
 */
namespace MelnoNia.Core.DAO
{
   internal class NETCommandList
   {
      /// <summary>
      /// Name of the procedure that looks up an industry by its ID.
      /// </summary>
      public static string GeIndustryByID()
      {
         return "SP_INDUSTRY_BY_ID";
      }
      public static string GeIndustryByCode()
      {
         return "SP_INDUSTRY_BY_CODE";
      }
      public static string GeIndustryResourceByID()
      {
         return "SP_INDUSTRY_RESOURCE_BY_ID";
      }
      public static string GeIndustryResourceByKeys()
      {
         return "SP_INDUSTRY_RESOURCE_BY_KEYS";
      }
      public static string GeIndustryResourceByCulture()
      {
         return "SP_INDUSTRY_RESOURCE_BY_CULTURE";
      }
      public static string GetCountryActive()
      {
         return "OFCSP_COUNTRY_ACTIVE";
      }
      public static string GetCountryByCulture()
      {
         return "OFCSP_COUNTRY_BY_CULTURE";
      }
      /// <summary>
      /// Name of the procedure that fetches a user by e-mail address.
      /// </summary>
      public static string GetUserByEmail()
      {
         return "OFCSP_USER_BY_EMAIL";
      }
		public static string GetUserLogService()
		{
			return "OFCSP_USER_LOG_SERVICE";
		}
		public static string GetUserLogServiceByIDUser()
		{
			return "OFCSP_USER_LOG_SERVICE_BY_ID_USER";
		}
		public static string GetUsersSearch()
		{
			return "OFCSP_USER_SEARCH";
		}
		public static string GetUserExtendedInfoByUser()
		{
			return "OFCSP_USER_EXTENDED_INFO_BY_ID_USER";
		}
		public static string GetUserLogLogonProjectControl()
		{
			return "OFCSP_USER_LOG_LOGON_PROJECT_CONTROL";
		}
		public static string GetUserLogLogonProjectControlByIDUser()
		{
			return "OFCSP_USER_LOG_LOGON_PROJECT_CONTROL_BY_ID_USER";
		}
      /// <summary>
      /// Name of the procedure that inserts a user tag.
      /// </summary>
      public static string AddUserTag()
      {
         return "OFCSP_USER_TAG_INSERT";
      }
      /// <summary>
      /// The last three entries are properties, not methods, so call sites use them without
      /// parentheses: OFCUserAddressList passes UserAddressListByUser and OFCUserPhoneList passes
      /// UserPhoneListByUser to StartCommand, each with the iID_USER parameter set to the owning
      /// user's ID.
      /// </summary>
      public static string UserAddressListByUser
      {
         get { return "OFCSP_USER_ADDRESS_BY_USER"; }
      }
      /// <summary>
      /// Used by OFC_USER_ADDRESS to ask for a user's first address, with the user's ID as
      /// parameter.
      /// </summary>
      public static string FirstUserAddress
      {
         get { return "OFCSP_USER_ADDRESS_FIRST_BY_USER"; }
      }
      public static string UserPhoneListByUser
      {
         get { return "OFCSP_USER_PHONE_BY_USER"; }
      }
   }
}
