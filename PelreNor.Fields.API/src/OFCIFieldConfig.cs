/*
 * Configuration that an application passes to OFCFieldDefaultDatabaseManager.InitializeDatabase.
 * It holds the command and parameter names that the lists and OFC_FIELD use, the separator for
 * multi-selection ID strings, and the format strings for resource keys.
 */
namespace PelreNor.Fields.API
{
    public interface OFCIFieldConfig
    {
        string CommandGetAllGroups
        {
            get;
        }
        string CommandGetOptionsByField
        {
            get;
        }
        string CommandGetFieldByNameKey
        {
            get;
        }
        string ParamFieldID
        {
            get;
        }
        string ParamFieldNameKey
        {
            get;
        }
        char ListSeparatorChar
        {
            get;
        }
        /// <summary>
        /// Each of these formats must take the name key as {0}.
        /// </summary>
        string ValueFieldNameKeyFormat
        {
            get;
        }
        string ValueFieldGroupNameKeyFormat
        {
            get;
        }
        string ValueFieldOptionNameKeyFormat
        {
            get;
        }
    }
}
