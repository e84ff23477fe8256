using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// A parameter of a family, holding one value for each product part number.
    /// </summary>
    public interface IPRODUCT_PARAMETER : IIDSEntity
    {
        IPRODUCT_FAMILY Family { get; }

        /// <summary>
        /// Returns whether or not there is a value for the given part number.
        /// </summary>
        /// <param name="sPartNumber">The part number of the product.</param>
        /// <returns>Returns true if there is a value, false otherwise.</returns>
        Boolean ContainsValue(String sPartNumber);

        /// <summary>
        /// Returns an enumerable of all part numbers that have a value.
        /// </summary>
        /// <returns>The enumerable.</returns>
        IEnumerable<String> GetPartNumbers();

        /// <summary>
        /// Returns the value for the specified product part number.
        /// </summary>
        /// <param name="sPartNumber">The part number of the product.</param>
        /// <returns>The value.</returns>
        String GetValue(String sPartNumber);

        /// <summary>
        /// The name GetParameter looks up in the owning family.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// This parameter's formula.
        /// </summary>
        String Formula { get; }

        String Group { get; }

        Boolean Locked { get; }

        Boolean Remove { get; }

        Boolean Reporting { get; }

        Int32 Creation { get; }

        Int32 Discipline { get; }

        /// <summary>
        /// The Revit-related values are kept as plain integers.
        /// </summary>
        Int32 RevitCategory { get; }

        Int32 RevitGroup { get; }

        Int32 RevitParameterStatus { get; }

        Int32 RevitStorageType { get; }

        Int32 RevitType { get; }

        Int32 Type { get; }
    }
}
