using System;

namespace PELRIMEX.Core.Utils {
    /// <summary>
    /// Names the concrete type XmlConverter creates when it reads a property or list item declared as
    /// an interface or abstract type.
    /// </summary>
    public interface IXmlConverterInterfaceMapper {
        Type GetConcreteType(Type objInterfaceType);
    }
}
