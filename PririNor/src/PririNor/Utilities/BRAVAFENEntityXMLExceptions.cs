using System;
using PririNor.Database;
using PririNor.Collections;

namespace PririNor.Utilities
{
    // Excessões que serão lançadas quando existirem erros de preenchimento de propriedades no XMLDocument
    public class BRAVAFENEntityPropertyNotFilledException : Exception
    {
        /// <summary>
        /// The inner exception is kept so the original cause stays visible to the caller: a null
        /// value, an unloaded list or an invalid field name.
        /// </summary>
        internal BRAVAFENEntityPropertyNotFilledException(string sPropertyName, Exception excInner)
            : base(string.Format("Property '{0}' cannot be null.", sPropertyName), excInner)
        {
            // exceção de property não preenchida, gerada caso seja null
        }
    }

    /// <summary>
    /// Thrown when a required XML attribute is absent, and also when the node's attributes cannot
    /// be read at all.
    /// </summary>
    public class BRAVAFENEntityXMLAttributeNotFilledException : Exception
    {
        internal BRAVAFENEntityXMLAttributeNotFilledException(string sAttribute)
            : base(string.Format("Attribute '{0}' not filled.", sAttribute))
        {
            // exceção que informa que um dos atributos obrigatórios do XML não
            // foi inicializado
        }
    }

    /// <summary>
    /// Thrown when an attribute is present but its value cannot be used.
    /// </summary>
    public class BRAVAFENEntityXMLAttributeIncorrectlyFilledException : Exception
    {
        internal BRAVAFENEntityXMLAttributeIncorrectlyFilledException(string sAttribute)
            : base(string.Format("Attribute '{0}' was incorrectly filled.", sAttribute))
        {
            // exceção que informa que um dos atributos obrigatórios do XML está preenchido com valor inválido
        }
    }
    /// <summary>
    /// Raised while resolving a public property, and caught inside the item mapping so it can fall
    /// back to another accessor.
    /// </summary>
    public class PropertyNotFoundException : Exception
    {
        internal PropertyNotFoundException()
        {
        }
    }
    public class BRAVAFENEntityNotFoundInDatabaseException : Exception
    {
        internal BRAVAFENEntityNotFoundInDatabaseException()
        {
        }
    }
}
