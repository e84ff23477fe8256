namespace PririNor.Utilities {
    /// <summary>
    /// This interface defines methods to invoke SetProperty and GetProperty
    /// methods in a dinamic way.
    /// </summary>
    public interface OFCIInvokeProperty {
        /// <summary>
        /// Properties are named by string, so a renamed property is not caught at compile time.
        /// </summary>
        void InvokeSetProperty(string sPropertyName, object objValue);
        object InvokeGetProperty( string sPropertyName );
    }
}
