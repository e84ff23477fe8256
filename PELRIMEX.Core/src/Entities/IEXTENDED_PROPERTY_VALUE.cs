using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Typed value of one extended property with conversion helpers.
    /// </summary>
    public interface IEXTENDED_PROPERTY_VALUE
    {
        /// <summary>
        /// Definition this value belongs to.
        /// </summary>
        IEXTENDED_PROPERTY ExtendedProperty { get; }

        /// <summary>
        /// The raw value; the As methods return converted forms of it.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// <para>Returns the string representation of the value of the extended property.</para>
        /// </summary>
        string AsString();

        /// <summary>
        /// <para>Returns the string representation of the value of the extended property, but as if the current culture would have been set to the invariant culture.</para>
        /// </summary>
        string AsInvariantString();

        /// <summary>
        /// <para>Returns the integer representation of the value of the extended property.</para>
        /// <para>If the extended property does not contain an integer number it will return 0.</para>
        /// </summary>
        int AsInteger();

        /// <summary>
        /// <para>Returns the double representation of the value of the extended property.</para>
        /// <para>If the extended property does not contain a double number it will return 0.0</para>
        /// </summary>
        double AsDouble();

        /// <summary>
        /// <para>Returns the list representation of the value of the extended property.</para>
        /// <para>If the extended property does not represent a IEnumerable object it will return the empty implementation of the List class.</para>
        /// </summary>
        List<string> AsList();

        /// <summary>
        /// <para>Returns the DateTime representation of the value of the extended property.</para>
        /// </summary>
        DateTime AsDateTime();

        /// <summary>
        /// <para>Returns the boolean representation of the value of the extended property.</para>
        /// </summary>
        bool AsBoolean();
    }
}
