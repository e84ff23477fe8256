/*
 * Turns an object graph into an XmlDocument by reflection and reads such a document back into new
 * objects. On writing, a property whose type has a registered converter, or is an enum, becomes an
 * attribute of the current element; lists get one child element per item, and other objects become
 * nested elements written recursively. On reading, child elements and then attributes are matched
 * to properties by name. Nested objects are built with parameterless constructors, and interface
 * or abstract types are resolved through an IXmlConverterInterfaceMapper. The converter registry
 * is static and is built once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml;
using System.Reflection;

namespace PELRIMEX.Core.Utils {
    public class XmlConverter {
        /// <summary>
        /// Fourteen digits, from the year down to the seconds; milliseconds and the time zone are
        /// not kept. Values are written in UTC and read back assuming UTC.
        /// </summary>
        private const string CONST_S_DATETIME_FORMAT = "yyyyMMddHHmmss";

        /// <summary>
        /// One converter per supported value type; the full name of ConverterType is its registry
        /// key. WriteToXml reads the property from objItem and adds an attribute, and ReadFromXml
        /// parses the InnerText of a node (an attribute or an element) and calls the property's
        /// setter.
        /// </summary>
        private interface IXmlTypeConverter {
            void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument);
            void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty);
            string XType { get; }
            Type ConverterType { get; }
        }

        private abstract class BaseXmlTypeConverter : IXmlTypeConverter {
            public abstract void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument);
            public abstract void ReadFromXml(object objItem, XmlNode objValueNode, PropertyInfo objProperty);
            public abstract string XType { get; }
            public abstract Type ConverterType { get; }

            /// <summary>
            /// The attribute is named after the property and appended with no value, so each
            /// converter fills in the value afterwards.
            /// </summary>
            protected XmlAttribute CreateAndAddEmptyAttribute(XmlDocument objDocument, XmlNode objCurrentNode, PropertyInfo objProperty) {
                XmlAttribute objAttribute = objDocument.CreateAttribute(objProperty.Name);
                objCurrentNode.Attributes.Append(objAttribute);
                return objAttribute;
            }
        }

        /// <summary>
        /// Stores the XType label given to the constructor and reports typeof(T) as the registry
        /// key, so subclasses supply only the write and read logic.
        /// </summary>
        private abstract class XmlTypeConverter<T> : BaseXmlTypeConverter where T : struct {
            private string _sXType;
            public XmlTypeConverter(string sXType) {
                _sXType = sXType;
            }

            public override string XType {
                get { return _sXType; }
            }

            public override Type ConverterType {
                get { return typeof(T); }
            }
        }

        /// <summary>
        /// Reuses a plain converter for the nullable form of T. Boxing a non-null Nullable&lt;T&gt;
        /// yields a boxed T, so the casts the wrapped converter makes on the property value still
        /// work.
        /// </summary>
        private class NullableXmlConverter<T> : IXmlTypeConverter where T : struct {
            private string _sXType;
            private Type _objConverterType;
            private XmlTypeConverter<T> _objBaseConverter;
            public NullableXmlConverter(XmlTypeConverter<T> objBaseConverter) {
                _objBaseConverter = objBaseConverter;
                _sXType = "Nullable<" + _objBaseConverter.XType + ">";
                _objConverterType = typeof(Nullable<T>);
            }

            public void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                // A null value adds no attribute at all, so reading leaves the property at
                // whatever the new object's constructor set.
                if (objValue != null) {
                    _objBaseConverter.WriteToXml(objItem, objCurrentNode, objProperty, objDocument);
                }
            }

            public void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                // There is no null handling on read: an attribute that exists but fails to parse
                // gets the wrapped converter's fallback (0, false or DateTime.MinValue), never
                // null. Reflection accepts the boxed T for a T? setter.
                _objBaseConverter.ReadFromXml(objItem, objNode, objProperty);
            }

            public string XType {
                get { return _sXType; }
            }

            public Type ConverterType {
                get { return _objConverterType; }
            }
        }

        private class IntXmlTypeConverter : XmlTypeConverter<int> {
            public IntXmlTypeConverter() : base("int") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlAttribute objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] {});
                objAttribute.Value = objValue.ToString();
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                int iValue;
                // Text that is empty, non-numeric or outside the int range, such as "2147483648",
                // falls back to 0 instead of throwing.
                if (!Int32.TryParse(objNode.InnerText, out iValue)) {
                    iValue = 0;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { iValue });
            }
        }

        private class DoubleXmlTypeConverter : XmlTypeConverter<Double> {
            public DoubleXmlTypeConverter() : base("double") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlAttribute objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                objAttribute.InnerText = ((Double)objValue).ToString(CultureInfo.InvariantCulture);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                double dValue;
                // Number | AllowExponent accepts a sign, a '.' decimal point, ',' group
                // separators, surrounding spaces and an exponent, so "1,000.5" gives 1000.5 and
                // "1.5E3" gives 1500. The float and decimal converters parse the same way. Any
                // other text falls back to 0.
                if (!Double.TryParse(objNode.InnerText, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out dValue)) {
                    dValue = 0;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { dValue });
            }
        }

        private class DecimalXmlTypeConverter : XmlTypeConverter<Decimal> {
            public DecimalXmlTypeConverter() : base("decimal") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                // A decimal keeps its scale in the text, so 1.50m is written as "1.50" and parses
                // back to 1.50.
                objAttribute.InnerText = ((Decimal)objValue).ToString(CultureInfo.InvariantCulture.NumberFormat);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                decimal dValue;
                if (!Decimal.TryParse(objNode.InnerText, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out dValue)) {
                    dValue = 0;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { dValue });
            }
        }

        private class FloatXmlTypeConverter : XmlTypeConverter<float> {
            public FloatXmlTypeConverter() : base("float") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                objAttribute.InnerText = ((float)objValue).ToString(CultureInfo.InvariantCulture);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                float fValue;
                if (!float.TryParse(objNode.InnerText, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out fValue)) {
                    fValue = 0;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { fValue });
            }
        }

        private class LongXmlTypeConverter : XmlTypeConverter<long> {
            public LongXmlTypeConverter() : base("long") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                objAttribute.InnerText = ((long)objValue).ToString(CultureInfo.InvariantCulture);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                long iValue;
                // An exponent and a decimal point are allowed, but the result must be whole: "1E3"
                // gives 1000 and "1.0" gives 1, while "1.5" fails and falls back to 0.
                if (!Int64.TryParse(objNode.InnerText, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out iValue)) {
                    iValue = 0;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { iValue });
            }
        }

        private class BoolXmlTypeConverter : XmlTypeConverter<bool> {
            public BoolXmlTypeConverter() : base("bool") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                // Written as "True" or "False".
                objAttribute.InnerText = ((bool)objValue).ToString(CultureInfo.InvariantCulture);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                bool bValue;
                // Boolean.TryParse ignores case and surrounding spaces, so "true" and " FALSE "
                // both parse; any other text, such as "1", gives false.
                if (!Boolean.TryParse(objNode.InnerText, out bValue)) {
                    bValue = false;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { bValue });
            }
        }

        private class DateTimeXmlTypeConverter : XmlTypeConverter<DateTime> {
            public DateTimeXmlTypeConverter() : base("date") { }
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                // A value whose Kind is Local or Unspecified is shifted from local time to UTC
                // before formatting; a Utc value is written as it is.
                objAttribute.InnerText = ((DateTime)objValue).ToUniversalTime().ToString(CONST_S_DATETIME_FORMAT);
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                DateTime objValue;
                // AssumeUniversal reads the text as UTC and, without AdjustToUniversal, returns it
                // converted to local time. Text that does not match the format exactly gives
                // DateTime.MinValue.
                if (!DateTime.TryParseExact(objNode.InnerText, CONST_S_DATETIME_FORMAT, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal, out objValue)) {
                    objValue = DateTime.MinValue;
                }

                objProperty.GetSetMethod().Invoke(objItem, new object[] { objValue });
            }
        }

        private class StringXmlTypeConverter : BaseXmlTypeConverter {
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                // A null string is written as empty text, so it reads back as "" rather than null.
                objAttribute.InnerText = objValue == null ? string.Empty : objValue.ToString();
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                // The text is set unchanged, with no trimming; an empty attribute sets an empty
                // string.
                objProperty.GetSetMethod().Invoke(objItem, new object[] { objNode.InnerText });
            }

            public override string XType {
                get {
                    return "string";
                }
            }

            public override Type ConverterType {
                get { return typeof(String); }
            }

        }

        private class EnumXmlTypeConverter : BaseXmlTypeConverter {
            public override void WriteToXml(object objItem, XmlNode objCurrentNode, PropertyInfo objProperty, XmlDocument objDocument) {
                XmlNode objAttribute = CreateAndAddEmptyAttribute(objDocument, objCurrentNode, objProperty);
                object objValue = objProperty.GetGetMethod().Invoke(objItem, new object[] { });
                Type objEnumType = Nullable.GetUnderlyingType(objProperty.PropertyType) ?? objProperty.PropertyType;
                // A null value and values that match no named member are written as empty text.
                // This includes combined flag values, which have no single name.
                objAttribute.InnerText = objValue != null && Enum.IsDefined(objEnumType, objValue) ? Enum.GetName(objEnumType, objValue) : string.Empty;
            }

            public override void ReadFromXml(object objItem, XmlNode objNode, PropertyInfo objProperty) {
                // Empty text leaves the property untouched, so an enum written as empty text (null
                // or unnamed) reads back as the value the constructor gave it.
                if (!String.IsNullOrEmpty(objNode.InnerText)) {
                    Type objEnumType = Nullable.GetUnderlyingType(objProperty.PropertyType) ?? objProperty.PropertyType;
                    object value = null;
                    try {
                        // The last argument makes the name match ignore case. Enum.Parse also
                        // accepts numeric text, so "5" parses to the value 5 even when no member
                        // has that value.
                        value = System.Enum.Parse(objEnumType, objNode.InnerText, true);
                    } catch (ArgumentException) { // enum value is not valid any more, use 1st one
                        // The fallback is the first value in Enum.GetValues order, which sorts by
                        // underlying value rather than by declaration.
                        value = Enum.GetValues(objEnumType).GetValue(0);
                    }

                    objProperty.GetSetMethod().Invoke(objItem, new object[] { value });
                }
            }

            public override string XType {
                get {
                    return "enum";
                }
            }

            /// <summary>
            /// The enum converter is never put in the registry; callers use it when the property
            /// type is an enum or a nullable enum.
            /// </summary>
            public override Type ConverterType {
                get {
                    return typeof(Enum);
                }
            }
        }

        /// <summary>
        /// Maps a type's full name, compared ignoring case, to its converter. It holds the plain
        /// and nullable numeric, bool and DateTime converters and the string converter.
        /// </summary>
        private static Dictionary<string, IXmlTypeConverter> _mapTypeConvertersByTypeName;
        private static StringXmlTypeConverter _objStringConverter;
        private static EnumXmlTypeConverter _objEnumConverter;
        /// <summary>
        /// Runs once, before the class is first used. Both maps are created here, so every static
        /// method can rely on them existing.
        /// </summary>
        static XmlConverter() {
            _mapTypeByName = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
            _mapTypeConvertersByTypeName = new Dictionary<string, IXmlTypeConverter>(StringComparer.InvariantCultureIgnoreCase);
            List<IXmlTypeConverter> lstTypeConverters = new List<IXmlTypeConverter>();
            lstTypeConverters.Add(new IntXmlTypeConverter());
            lstTypeConverters.Add(new DoubleXmlTypeConverter());
            lstTypeConverters.Add(new DecimalXmlTypeConverter());
            lstTypeConverters.Add(new FloatXmlTypeConverter());
            lstTypeConverters.Add(new LongXmlTypeConverter());
            lstTypeConverters.Add(new BoolXmlTypeConverter());
            lstTypeConverters.Add(new DateTimeXmlTypeConverter());

            // Each nullable wrapper gets its own instance of the plain converter. Nullable<T> has
            // a different full name from T, so the two forms have separate registry entries.
            lstTypeConverters.Add(new NullableXmlConverter<Int32>(new IntXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<Double>(new DoubleXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<Decimal>(new DecimalXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<Single>(new FloatXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<long>(new LongXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<bool>(new BoolXmlTypeConverter()));
            lstTypeConverters.Add(new NullableXmlConverter<DateTime>(new DateTimeXmlTypeConverter()));

            _objStringConverter = new StringXmlTypeConverter();
            lstTypeConverters.Add(_objStringConverter);

            foreach (IXmlTypeConverter objConverter in lstTypeConverters) {
                _mapTypeConvertersByTypeName[objConverter.ConverterType.FullName] = objConverter;
            }

            _objEnumConverter = new EnumXmlTypeConverter();
        }

        private static bool HasConverter(Type objType) {
            return _mapTypeConvertersByTypeName.ContainsKey(objType.FullName);
        }

        /// <summary>
        /// A null type, or one without a registered converter, falls back to the string converter,
        /// which passes the raw text to the setter.
        /// </summary>
        private static IXmlTypeConverter GetConverter(Type objType) {
            if (objType == null || !_mapTypeConvertersByTypeName.ContainsKey(objType.FullName)) {
                return _objStringConverter;
            }

            return _mapTypeConvertersByTypeName[objType.FullName];
        }

        /// <summary>
        /// Creates a new document representing the current state of objInstance.
        /// </summary>
        public static XmlDocument ConvertToDocument(object objInstance) {
            // Passes an empty extra-property map, so only public read-write properties are
            // written.
            return ConvertToDocument(objInstance, new Dictionary<Type, IList<string>>());
        }

        /// <summary>
        /// Creates a new document representing the current state of objInstance. This method uses the given mapping to access extra properties
        /// that are not defined in objInstance interface/type itself.
        /// </summary>
        /// <param name="objInstance">Instance that should be represented as document.</param>
        /// <param name="mapExtraProperties">Mapping of extra properties that are not defined in the ObjectType of objInstance itself. Key - Type or Interface, Value - list of extra property names.</param>
        public static XmlDocument ConvertToDocument(object objInstance, Dictionary<Type, IList<string>> mapExtraProperties) {
            XmlDocument objDocument = new XmlDocument();

            // The root element takes the short name of the runtime type, without its namespace.
            // Reading ignores that name and fills whatever object it is given.
            XmlNode objRoot = objDocument.CreateElement(objInstance.GetType().Name);
            objDocument.AppendChild(objRoot);
            // A fresh parents list is used for each document, so objects written by an earlier
            // call are not skipped.
            WriteProperties(objInstance, objRoot, objDocument, mapExtraProperties, new List<object>());

            return objDocument;
        }

        /// <summary>
        /// Loads the given document into the given empty item, whose properties are all of concrete types.
        /// </summary>
        public static void LoadFromDocument(XmlDocument objDocument, object objEmptyItem) {
            LoadFromDocument(objDocument, objEmptyItem, null);
        }

        /// <summary>
        /// Loads the given document into the given empty item.
        /// Missing types will be created as empty item.
        /// </summary>
        public static void LoadFromDocument(XmlDocument objDocument, object objEmptyItem, IXmlConverterInterfaceMapper objMapper) {
            // The root element is read, whatever XML declaration or comment comes before it.
            ReadProperties(objEmptyItem, objDocument.DocumentElement, objMapper);
        }

        private static void WriteProperties(object objItem, XmlNode objCurrentNode, XmlDocument objDocument, Dictionary<Type, IList<string>> mapExtraProperties, IList<object> lstParents) {
            // Items are added and never removed, so the list holds every object written so far in
            // this document, not only the ancestors of objItem.
            lstParents.Add(objItem);
            // Public instance properties, inherited ones included.
            PropertyInfo[] arrProperties = objItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo objProp in arrProperties) {
                // Indexers are skipped. Only read-write properties are written, unless the extra
                // property map names the property.
                if (objProp.GetIndexParameters().Length == 0 && ((objProp.CanRead && objProp.CanWrite) || IsExtraProperty(objItem, objProp, mapExtraProperties))) {
                    Type objPropType = objProp.PropertyType;

                    // Types with a registered converter, and enums, become attributes on the
                    // current node; everything else becomes a child element. Enums are tested
                    // after the registry because no enum type is registered.
                    if (HasConverter(objPropType)) {
                        GetConverter(objPropType).WriteToXml(objItem, objCurrentNode, objProp, objDocument);
                    } else if (IsEnum(objPropType)) {
                        _objEnumConverter.WriteToXml(objItem, objCurrentNode, objProp, objDocument);
                    } else { // Check for array support
                        object objValue = objProp.GetGetMethod().Invoke(objItem, new object[] { });
                        // A null list or object writes no element, so reading leaves that property
                        // as the constructor set it.
                        if (objValue != null) {
                            if (IsList(objPropType)) {
                                // An empty list still writes its empty element; reading it back
                                // then adds nothing.
                                XmlNode objListNode = objDocument.CreateElement(objProp.Name);
                                objCurrentNode.AppendChild(objListNode);
                                foreach (object objListItem in (objValue as System.Collections.IList)) {
                                    // The element name comes from the list's declared generic
                                    // argument (an array's element type), not from each item's
                                    // runtime type.
                                    Type objItemType = objPropType.IsArray ? objPropType.GetElementType() : objPropType.GetGenericArguments()[0];
                                    XmlNode objNode = objDocument.CreateElement(objItemType.Name);
                                    objListNode.AppendChild(objNode);
                                    // Only registered types count as simple here. An enum item is
                                    // recursed into and, having no read-write properties, gives an
                                    // empty element. Simple items are formatted by
                                    // Convert.ToString with the invariant culture, so a DateTime
                                    // item uses its general invariant format rather than the
                                    // fourteen-digit one.
                                    if (IsPrimitive(objItemType)) {
                                        // A simple value is written as the element's text.
                                        objNode.InnerText = Convert.ToString(objListItem, CultureInfo.InvariantCulture);
                                    } else {
                                        WriteProperties(objListItem, objNode, objDocument, mapExtraProperties, lstParents);
                                    }
                                }
                            } else if (!lstParents.Contains(objValue)) { // ignore child propeties, they point to their parent which would lead to an endless loop
                                // Contains compares with Equals, so an object already written
                                // anywhere in this document, or one equal to it, gets no element
                                // here. List items are not checked this way.
                                XmlNode objNode = objDocument.CreateElement(objProp.Name);
                                objCurrentNode.AppendChild(objNode);
                                WriteProperties(objValue, objNode, objDocument, mapExtraProperties, lstParents);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the runtime type itself or any interface it implements; a base class used as a
        /// key is not checked. Property names compare exactly, case included.
        /// </summary>
        private static bool IsExtraProperty(object objItem, PropertyInfo objProperty, Dictionary<Type, IList<string>> mapExtraProperties) {
            Type objType = objItem.GetType();
            if (mapExtraProperties.ContainsKey(objType) && mapExtraProperties[objType].Contains(objProperty.Name)) {
                return true;
            }

            Type[] arrInterfaces = objType.GetInterfaces();
            foreach (Type objInterface in arrInterfaces) {
                if (mapExtraProperties.ContainsKey(objInterface) && mapExtraProperties[objInterface].Contains(objProperty.Name)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Child elements are read first, then attributes. When a name appears as both, the
        /// attribute value wins. A property without a setter (written through the extra property
        /// map) is skipped, except a list, which is filled in place.
        /// </summary>
        private static void ReadProperties(object objEmptyItem, XmlNode objCurrentNode, IXmlConverterInterfaceMapper objMapper) {
            // ChildNodes also yields text and comment nodes. Their names, such as "#text", match
            // no property, so they are skipped.
            foreach (XmlNode objNode in objCurrentNode.ChildNodes) {
                PropertyInfo objProperty = GetProperty(objEmptyItem, objNode.Name);
                if (objProperty != null && (objProperty.CanWrite || (IsList(objProperty.PropertyType) && !objProperty.PropertyType.IsArray))) {
                    Type objPropertyType = objProperty.PropertyType;
                    if (!IsPrimitive(objPropertyType)) {
                        if (IsList(objPropertyType)) {
                            // For a list that is not an array, the instance must already exist,
                            // set up by the object's constructor; the items read are appended
                            // after any it already holds.
                            System.Collections.IList objListObj = objProperty.GetValue(objEmptyItem, new object[] { }) as System.Collections.IList;
                            if (objPropertyType.IsArray) {
                                // An array can't grow: its items are read into a list, then set
                                // as a new array.
                                objListObj = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(objPropertyType.GetElementType()));
                                ReadNonPrimitiveProperties(objListObj, objNode, objMapper);
                                Array arrItems = Array.CreateInstance(objPropertyType.GetElementType(), objListObj.Count);
                                objListObj.CopyTo(arrItems, 0);
                                objProperty.SetValue(objEmptyItem, arrItems, new object[] { });
                            } else {
                                ReadNonPrimitiveProperties(objListObj, objNode, objMapper);
                            }
                        } else if (!IsEnum(objPropertyType)) {
                            // Interface and abstract types can't be created, so the mapper
                            // supplies a concrete type. This, and the same step for list items,
                            // are the only places objMapper is used.
                            if (objPropertyType.IsInterface || objPropertyType.IsAbstract) {
                                objPropertyType = objMapper.GetConcreteType(objPropertyType);
                            }
                            // Needs a public parameterless constructor. The new object replaces
                            // whatever the property held; it is not merged into it.
                            object objNewPropertyItem = objPropertyType.InvokeMember(null, BindingFlags.CreateInstance, null, null, new object[] { });
                            ReadProperties(objNewPropertyItem, objNode, objMapper);
                            objProperty.SetValue(objEmptyItem, objNewPropertyItem, new object[] { });
                        } else {
                            _objEnumConverter.ReadFromXml(objEmptyItem, objNode, objProperty);
                        }
                    } else {
                        // A registered type written as a child element instead of an attribute is
                        // read from the element's InnerText through the same converter.
                        GetConverter(objPropertyType).ReadFromXml(objEmptyItem, objNode, objProperty);
                    }
                }
            }
            foreach (XmlAttribute objAttribute in objCurrentNode.Attributes) {
                PropertyInfo objProperty = GetProperty(objEmptyItem, objAttribute.Name);
                // Attributes need a public setter, so one written for a read-only extra property
                // is skipped. Attributes that match no property, such as namespace declarations,
                // are ignored.
                if (objProperty != null && objProperty.GetSetMethod() != null) {
                    if (!IsEnum(objProperty.PropertyType)) {
                        GetConverter(objProperty.PropertyType).ReadFromXml(objEmptyItem, objAttribute, objProperty);
                    } else {
                        _objEnumConverter.ReadFromXml(objEmptyItem, objAttribute, objProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Fills lstItems from the children of objCurrentNode. The item type comes from the generic
        /// argument of the runtime list class, for example List&lt;Foo&gt; behind a property
        /// declared as IList&lt;Foo&gt;.
        /// </summary>
        private static void ReadNonPrimitiveProperties(System.Collections.IList lstItems, XmlNode objCurrentNode, IXmlConverterInterfaceMapper objMapper) {
            Type objListTypeArg = lstItems.GetType().GetGenericArguments()[0];

            if (objListTypeArg == null) {
                return;
            }

            // Lists of enums or nested lists are skipped on reading.
            if (objListTypeArg.IsEnum || IsList(objListTypeArg)) {
                return;
            }

            if (IsPrimitive(objListTypeArg)) {
                // Each element's text is one simple value.
                foreach (XmlNode objNode in objCurrentNode.ChildNodes) {
                    // Uses Convert.ChangeType with the invariant culture, so "42" in an int list
                    // gives 42. Text that can't be converted throws, unlike attribute values,
                    // which fall back to a default.
                    lstItems.Add(Convert.ChangeType(objNode.InnerText, objListTypeArg, CultureInfo.InvariantCulture));
                }
                return;
            }

            if (objListTypeArg.IsInterface || objListTypeArg.IsAbstract) {
                objListTypeArg = objMapper.GetConcreteType(objListTypeArg);
            }

            // Element names are ignored: every child node, whatever its name, becomes one new
            // item.
            foreach (XmlNode objNode in objCurrentNode.ChildNodes) {
                object objNewPropertyItem = objListTypeArg.InvokeMember(null, BindingFlags.CreateInstance, null, null, new object[] { });
                ReadProperties(objNewPropertyItem, objNode, objMapper);
                lstItems.Add(objNewPropertyItem);
            }
        }

        /// <summary>
        /// Caches element names against resolved types, compared ignoring case. Only successful
        /// lookups are stored.
        /// </summary>
        private static Dictionary<string, Type> _mapTypeByName;
        /// <summary>
        /// Resolves a node's name as a full type name, namespace included, in each loaded assembly,
        /// ignoring case; the first assembly that has the type wins. A miss scans all assemblies
        /// again on every call. Exceptions from a single assembly are swallowed and the search
        /// moves on.
        /// </summary>
        private static Type FindType(XmlNode objNode) {
            string sType = objNode.Name;

            if (_mapTypeByName.ContainsKey(sType)) {
                return _mapTypeByName[sType];
            }

            Assembly[] arrAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly objAssembly in arrAssemblies) {
                try {
                    Type objType = objAssembly.GetType(sType, false, true); // search ignoring case, cant be too bad
                    if (objType != null) {
                        _mapTypeByName[sType] = objType;
                        return objType;
                    }
                } catch {
                    // ignore
                }
            }

            return null;
        }

        /// <summary>
        /// Makes the same test as HasConverter: "primitive" means having a registered converter.
        /// String, DateTime and the nullable forms count, but enums do not.
        /// </summary>
        private static bool IsPrimitive(Type objType) {
            return _mapTypeConvertersByTypeName.ContainsKey(objType.FullName);
        }

        /// <summary>
        /// True only if the node has at least one text child and no element child. Comments are
        /// ignored, and a node holding only CDATA gives false, because CDATA is its own node type.
        /// </summary>
        private static bool IsTextNode(XmlNode objNode) {
            bool hasText = false;
            foreach (XmlNode objChild in objNode.ChildNodes) {
                if (objChild.NodeType == XmlNodeType.Element) {
                    return false; // a text node should never contain an element
                } else if (objChild.NodeType == XmlNodeType.Text) {
                    hasText = true;
                }
            }

            return hasText;
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; first, so a nullable enum property counts as an enum.
        /// </summary>
        private static bool IsEnum(Type objType) {
            return (Nullable.GetUnderlyingType(objType) ?? objType).IsEnum;
        }

        /// <summary>
        /// True for IList&lt;T&gt; itself and for any type that implements it, so T[] and
        /// List&lt;T&gt; qualify; a non-generic list or a plain IEnumerable&lt;T&gt; does not.
        /// </summary>
        private static bool IsList(Type objType) {
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(IList<>)) {
                return true;
            }

            Type[] arrInterfaces = objType.GetInterfaces();
            foreach (Type objInterface in arrInterfaces) {
                if (objInterface.IsGenericType && objInterface.GetGenericTypeDefinition() == typeof(IList<>)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An exact, case-sensitive match is tried first. Failing that, the first property whose
        /// name matches ignoring case is used, so a node named "name" fills Name.
        /// </summary>
        private static PropertyInfo GetProperty(object objEmptyItem, string sPropertyName) {
            PropertyInfo objProperty = objEmptyItem.GetType().GetProperty(sPropertyName);

            if (objProperty != null) {
                return objProperty;
            }

            PropertyInfo[] arrProperties = objEmptyItem.GetType().GetProperties();
            foreach (PropertyInfo objProp in arrProperties) {
                if (objProp.Name.Equals(sPropertyName, StringComparison.InvariantCultureIgnoreCase)) {
                    return objProp;
                }
            }

            return null;
        }
    }
}
