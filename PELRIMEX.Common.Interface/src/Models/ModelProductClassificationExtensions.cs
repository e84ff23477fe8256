/*
 * Adds an AddRange extension for observable graphic collections: the source is first copied with
 * ToList, then each item is added singly, raising one collection-changed event per item.
 */
namespace PELRIMEX.Common.Interface.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    internal static class ModelProductClassificationExtensions
    {
        public static void AddRange(this ObservableCollection<AModelProductGraphic> lstTarget, IEnumerable<AModelProductGraphic> lstRange)
        {
            foreach (AModelProductGraphic objAModelProductGraphic in lstRange.ToList())
                lstTarget.Add(objAModelProductGraphic);
        }
    }
}
