/*
 * Supplies the user-field settings that the PelreNor field library reads through OFCIFieldConfig.
 * These are stored procedure names for groups, options, fields and responses, the parameter names
 * they take, a list separator and name-key format strings. OFCUserFieldList casts GetConfig() to
 * this class, so the configuration it gets back must be this type or the cast throws
 * InvalidCastException.
 */
using PelreNor.Fields.API;

namespace MelnoNia.Core.DAO
{
   internal class PelreNorUserFieldsConfig : OFCIFieldConfig
   {
      public string CommandGetAllGroups
      {
         get { return "OFCSP_FIELD_GROUP_ALL"; }
      }
      public string CommandGetOptionsByField
      {
         get { return "OFCSP_FIELD_OPTION_BY_FIELD"; }
      }
      public string CommandGetFieldByNameKey
      {
         get { return "OFCSP_FIELD_BY_NAME_KEY"; }
      }
      /// <summary>
      /// Parameter names must match the names the procedures above declare, or the procedure calls
      /// fail.
      /// </summary>
      public string ParamFieldNameKey
      {
         get { return "sNM_FIELD_KEY"; }
      }
      public string ParamFieldID
      {
         get { return "iID_FIELD"; }
      }
      /// <summary>
      /// Separator character handed to the field library; a comma here.
      /// </summary>
      public char ListSeparatorChar
      {
         get { return ','; }
      }
      /// <summary>
      /// Composite format where {0} takes a value; formatting it with "Languages" gives
      /// "OFC_USER_FIELD_Languages".
      /// </summary>
      public string ValueFieldNameKeyFormat
      {
         get { return "OFC_USER_FIELD_{0}"; }
      }
      public string ValueFieldGroupNameKeyFormat
      {
         get { return "OFC_USER_FIELD_GROUP_{0}"; }
      }
      public string ValueFieldOptionNameKeyFormat
      {
         get { return "OFC_USER_FIELD_OPTION_{0}"; }
      }
      public string CommandGetResponseByOwnerAndField
      {
         get { return "OFCSP_FIELD_RESPONSE_BY_OWNER_AND_FIELD"; }
      }
      /// <summary>
      /// The public and all variants come in pairs; OFCUserFieldList picks the public ones in
      /// GetCommand and the all ones in GetAllListCommand.
      /// </summary>
      public string CommandGetPublicFields
      {
         get { return "OFCSP_FIELD_PUBLIC"; }
      }
      public string CommandGetAllFields
      {
         get { return "OFCSP_FIELD_ALL"; }
      }
      public string CommandGetPublicFieldsByGroup
      {
         get { return "OFCSP_FIELD_PUBLIC_BY_GROUP"; }
      }
      public string CommandGetAllFieldsByGroup
      {
         get { return "OFCSP_FIELD_ALL_BY_GROUP"; }
      }
      /// <summary>
      /// Response lookups by owner use ParamUserOwnerID, the owning user's ID.
      /// </summary>
      public string CommandGetPublicResponseByOwner
      {
         get { return "OFCSP_FIELD_RESPONSE_PUBLIC_BY_OWNER"; }
      }
      public string CommandGetAllResponseByOwner
      {
         get { return "OFCSP_FIELD_RESPONSE_ALL_BY_OWNER"; }
      }
      public string ParamUserOwnerID
      {
         get { return "iID_USER_OWNER"; }
      }
      public string ParamFieldGroupID
      {
         get { return "iID_FIELD_GROUP"; }
      }
   }
}
