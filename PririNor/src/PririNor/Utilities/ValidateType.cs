using System;

namespace PririNor.Utilities {
    /// <summary>
    /// Enum type to identify the type of control that represents a field.
    /// </summary>
    public enum ValidateType { 
        /// <summary>
        /// Members start at 1, so the default value 0 matches no member.
        /// </summary>
        String      = 1, 
        Integer     = 2, 
        Double      = 3, 
        Boolean     = 4, 
        DateTime    = 5 
    };
}
