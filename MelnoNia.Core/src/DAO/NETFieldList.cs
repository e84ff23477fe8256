/*
 * Holds the column name of the changed-date field.
 */
namespace MelnoNia.Core.DAO
{
   internal class NETFieldList
   {
      public static string ChangedDateField()
      {
         return "DT_CHANGED";
      }
   }
}
