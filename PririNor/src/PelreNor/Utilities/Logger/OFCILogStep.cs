namespace PelreNor.Utilities.Logger{
    /// <summary>
    /// Every class that can be used as a log step object must implement this interface
    /// </summary>
    public interface OFCILogStep{
        /// <summary>
        /// Specifies the number of this step.
        /// </summary>
        /// <returns>The number of this step.</returns>
         string GetNumber();
        /// <summary>
        /// Specifies the name of this step.
        /// </summary>
        /// <returns>The name of this step.</returns>
         string GetName();
        /// <summary>
        /// Creates a string that represents all the step object.
        /// The string must obey the following format:
        /// STEP NUMBER {*} STEP NAME {*} ... {*} ... {*} STEP DETAILS
        /// </summary>
        /// <returns>The string that represents the object</returns>
         string ToString();
    }
}
