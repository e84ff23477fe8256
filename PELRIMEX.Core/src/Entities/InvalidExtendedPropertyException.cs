/*
 * Reports an extended property that is not valid for a category. Every constructor puts both names
 * into the message in the same fixed format.
 */
using System;

namespace PELRIMEX.Core.Entities
{
	public class InvalidExtendedPropertyException : Exception
    {
        public InvalidExtendedPropertyException(string sCategory, string sExtendedProperty) :base(
            string.Format("Invalid extended property [{0}] for the category {1}.", sExtendedProperty, sCategory))
        {

        }

        /// <summary>
        /// This overload, and the next one for the property, reads the Identifier of the object
        /// passed in instead of taking a plain string.
        /// </summary>
        public InvalidExtendedPropertyException(Category objCategory, string sExtendedProperty)
            : base(
                string.Format("Invalid extended property [{0}] for the category {1}.", sExtendedProperty, objCategory.Identifier))
        {
        }
        public InvalidExtendedPropertyException(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty)
            : base(
                string.Format("Invalid extended property [{0}] for the category {1}.", objExtendedProperty.Identifier, objCategory.Identifier))
        {

        }
    }
}
