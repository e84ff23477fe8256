/*
 * Maps each "item" element of an entity's XML description to one property of an entity type and
 * one field of a database command, and copies values between them in either direction.
 * GetEntitieXMLItemList builds one instance per element. Construction reads the property, column,
 * type and optional attributes. It then chooses how the property is reached (a public CLR
 * property, the entity's invoke interface, or its optional-property store) and picks a typed
 * reader from a static map keyed by the lowercased type. LoadDataToCommand and LoadDataToItem pass
 * the instance to that reader, which reads Property and FieldName back from it. Optional items
 * swallow every failure during a copy, while required ones turn null and field failures into
 * BRAVAFENEntityPropertyNotFilledException.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;
using PririNor.Database;
using PririNor.Collections;

namespace PririNor.Utilities
{
    /// <summary>
    /// Every field is set once by StartValues and only read afterwards. Because the constructors
    /// are protected, code outside the class gets instances through GetEntitieXMLItemList.
    /// </summary>
    internal class BRAVAFENEntityXMLItem
    {
        /// <summary>
        /// Must stay lowercase, because IsObjectType lowercases its input before comparing and the
        /// same string is the "object" key in the reader map, so changing its case would break both
        /// lookups.
        /// </summary>
        private static string CONST_S_OBJECT_TYPE = "object";
        private OFCIProperty _objProperty;
        private OFCIEntityXMLItemReader _objItemReader;
        private string _sPropertyName;
        private string _sFieldName;
        private bool _bOptional;
        /// <summary>
        /// Shared by every instance and built lazily on the first GetXMLItemReader call. The
        /// readers it holds keep no state, so one of each serves all items.
        /// </summary>
        private static Hashtable _mapXMLItemReaders;

        // Classe auxiliar que abstrai a troca de valores entre a Property da entidade
        // e o campo do comando de database
        private abstract class OFCIEntityXMLItemReader
        {
            /// <summary>
            /// Reads the entity value through objXMLItem.Property and writes it into the command
            /// field named objXMLItem.FieldName. A null value unboxed to a value type raises
            /// NullReferenceException, which the caller's LoadDataToCommand handles according to
            /// the item's Optional flag.
            /// </summary>
            public abstract void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand);

            /// <summary>
            /// Works in the reverse direction: it reads the command field with the typed accessor
            /// and stores the value through objXMLItem.Property.
            /// </summary>
            public abstract void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand);

            /// <summary>
            /// Exceptions from FieldByName are not caught here. They reach the item's
            /// LoadDataToCommand or LoadDataToItem, which wrap an invalid field name for required
            /// items.
            /// </summary>
            protected GSADatabaseField GetField(GSIDatabaseCommand dbcCommand, string sFieldName)
            {
                return dbcCommand.FieldByName(sFieldName);
            }
        }

        // Classes auxiliares que abstraem a obtenção e carga dos campos de database e entidades para comandos
        private class BRAVAFENIntegerXMLItem : OFCIEntityXMLItemReader
        {
            /// <summary>
            /// The boxed property value is unboxed to Int32, so a property of another numeric type,
            /// for example Int64, raises InvalidCastException, which the caller rethrows unless the
            /// item is optional.
            /// </summary>
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                GetField(dbcCommand, objXMLItem.FieldName).AsInteger = ((Int32)(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsInteger);
            }
        }

        private class BRAVAFENDoubleXMLItem : OFCIEntityXMLItemReader
        {
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                GetField(dbcCommand, objXMLItem.FieldName).AsDouble = ((Double)(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsDouble);
            }
        }

        private class BRAVAFENStringXMLItem : OFCIEntityXMLItemReader
        {
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                // Unlike the value-type readers, the string cast lets null through to the AsString
                // setter instead of raising NullReferenceException.
                GetField(dbcCommand, objXMLItem.FieldName).AsString = ((String)(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsString);
            }
        }

        private class BRAVAFENDateTimeXMLItem : OFCIEntityXMLItemReader
        {
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                // A null DateTime property raises NullReferenceException on unboxing, which is
                // reported as an unfilled property for required items.
                GetField(dbcCommand, objXMLItem.FieldName).AsDateTime = ((DateTime)(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsDateTime);
            }
        }

        private class BRAVAFENBooleanXMLItem : OFCIEntityXMLItemReader
        {
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                GetField(dbcCommand, objXMLItem.FieldName).AsBoolean = ((Boolean)(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsBoolean);
            }
        }
        private class BRAVAFENBinaryXMLItem : OFCIEntityXMLItemReader
        {
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                // A null byte array passes the cast and reaches the AsBinary setter as null.
                GetField(dbcCommand, objXMLItem.FieldName).AsBinary = ((Byte[])(objXMLItem.Property.InvokeGetProperty(objItem)));
            }

            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                objXMLItem.Property.InvokeSetProperty(objItem, GetField(dbcCommand, objXMLItem.FieldName).AsBinary);
            }
        }

        // Tipagem de object: utiliza o ID da entidade vinculada
        private class BRAVAFENObjectXMLItem : OFCIEntityXMLItemReader
        {
            /// <summary>
            /// Stores the linked entity's ID in an integer field. A null linked entity makes the ID
            /// read throw NullReferenceException, which is reported as unfilled for required items.
            /// </summary>
            public override void LoadDataToCommand(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                GetField(dbcCommand, objXMLItem.FieldName).AsInteger = ((GSAItem)objXMLItem.Property.InvokeGetProperty(objItem)).ID;
            }
            
            /// <summary>
            /// Does not create or replace the linked entity: it reads the existing object through
            /// the getter and overwrites only its ID, so the entity must already hold an instance
            /// in that property.
            /// </summary>
            public override void LoadDataToItem(BRAVAFENEntityXMLItem objXMLItem, GSAItem objItem, GSIDatabaseCommand dbcCommand)
            {
                ((GSAItem)objXMLItem.Property.InvokeGetProperty(objItem)).ID = GetField(dbcCommand, objXMLItem.FieldName).AsInteger;
            }
            
        }

        // Classes auxiliares que abstraem atribuição e obtenção de valores de properties de objetos/individuos
        public interface OFCIProperty
        {
            /// <summary>
            /// Called from each implementing constructor to resolve or record how the named
            /// property is reached on objType. Only the public-property variant looks at sDataType.
            /// </summary>
            void LoadPropertyInfo(Type objType, string sDataType, string sPropertyName);

            /// <summary>
            /// Both calls take the entity instance. Which of the three implementations runs is
            /// fixed once, when StartValues builds the item.
            /// </summary>
            void InvokeSetProperty(GSAItem objItem, Object objValue);

            Object InvokeGetProperty(GSAItem objItem);
        }

        /// <summary>
        /// Reaches a real public CLR property through cached getter and setter MethodInfo, so each
        /// copy costs one reflective Invoke.
        /// </summary>
        private class BRAVAFENPublicProperty : OFCIProperty
        {
            private MethodInfo _objPropGetter;
            private MethodInfo _objPropSetter;

            /// <summary>
            /// Accepts the property when the type declares a public property of that name, or when
            /// the XML type is "object" even without one. Checking for accessors is left to
            /// LoadPropertyInfo.
            /// </summary>
            internal static bool IsEligible(Type objType, string sDataType, string sPropertyName)
            {
                PropertyInfo objClassProp = objType.GetProperty(sPropertyName);
                if ((objClassProp == null) && (!IsObjectType(sDataType)))
                {
                    return false;
                }

                return true;
            }

            public BRAVAFENPublicProperty(Type objType, string sDataType, string sPropertyName)
            {
                LoadPropertyInfo(objType, sDataType, sPropertyName);
            }

            /// <summary>
            /// Throws PropertyNotFoundException when the property is absent or lacks a public
            /// getter or setter, and GetProperty catches it to fall back to another kind of access.
            /// When sDataType is "object" it does not throw, and any missing accessor stays null.
            /// </summary>
            public void LoadPropertyInfo(Type objType, string sDataType, string sPropertyName)
            {
                try
                {
                    PropertyInfo objClassProp = objType.GetProperty(sPropertyName);

                    // Example: property="Parent" with type="Object" and no such property returns
                    // here with both MethodInfo fields null.
                    if (objClassProp == null)
                    {
                        if (!IsObjectType(sDataType))
                            throw new PropertyNotFoundException();
                        else
                            return;
                    }

                    _objPropGetter = objClassProp.GetGetMethod();
                    _objPropSetter = objClassProp.GetSetMethod();

                    // A read-only public property, with a getter but no setter, ends here with
                    // PropertyNotFoundException for non-object types, so GetProperty falls back to
                    // optional or invokable access.
                    if ((_objPropSetter == null) || (_objPropGetter == null))
                    {
                        if (!IsObjectType(sDataType))
                            throw new PropertyNotFoundException();
                    }

                }
                catch (NullReferenceException)
                {
                    // These three handlers cover failures of Type.GetProperty itself (a null type,
                    // a null name, or several properties matching the name) and apply the same
                    // rule as the checks above.
                    if ((_objPropGetter == null) && (!IsObjectType(sDataType)))
                        throw new PropertyNotFoundException();
                }
                catch (ArgumentNullException)
                {
                    if ((_objPropGetter == null) && (!IsObjectType(sDataType)))
                        throw new PropertyNotFoundException();
                }
                catch (AmbiguousMatchException)
                {
                    if ((_objPropGetter == null) && (!IsObjectType(sDataType)))
                        throw new PropertyNotFoundException();
                }
            }

            /// <summary>
            /// For an "object" item whose property was not found the accessors are null, so this
            /// call raises NullReferenceException, which the owning item treats as an unfilled
            /// property.
            /// </summary>
            public void InvokeSetProperty(GSAItem objItem, Object objValue)
            {
                _objPropSetter.Invoke(objItem, new Object[] { objValue });
            }

            public Object InvokeGetProperty(GSAItem objItem)
            {
                return _objPropGetter.Invoke(objItem, null);
            }
        }

        /// <summary>
        /// Used for required items whose name is not a usable public property. The entity instance
        /// itself must implement OFCIInvokeProperty, otherwise the cast in each call throws
        /// InvalidCastException, which the owning item rethrows.
        /// </summary>
        private class BRAVAFENInvokableProperty : OFCIProperty
        {
            private string _sPropertyName;

            public BRAVAFENInvokableProperty(Type objType, string sPropertyName)
            {
                LoadPropertyInfo(objType, null, sPropertyName);
            }

            public void LoadPropertyInfo(Type objType, string sDataType, string sPropertyName)
            {
                _sPropertyName = sPropertyName;
            }

            public void InvokeSetProperty(GSAItem objItem, Object objValue)
            {
                ((OFCIInvokeProperty)((Object)objItem)).InvokeSetProperty(_sPropertyName, objValue);
            }

            public Object InvokeGetProperty(GSAItem objItem)
            {
                return ((OFCIInvokeProperty)((Object)objItem)).InvokeGetProperty(_sPropertyName);
            }
        }

        /// <summary>
        /// Used for optional items without a usable public property. Values go to and come from the
        /// entity's optional-property store, keyed by the XML property name.
        /// </summary>
        private class BRAVAFENOptionalProperty : OFCIProperty
        {
            private string _sPropertyName;

            public BRAVAFENOptionalProperty(Type objType, string sPropertyName)
            {
                LoadPropertyInfo(objType, null, sPropertyName);
            }

            public void LoadPropertyInfo(Type objType, string sDataType, string sPropertyName)
            {
                _sPropertyName = sPropertyName;
            }

            public void InvokeSetProperty(GSAItem objItem, Object objValue)
            {
                objItem.SetOptionalProperty(_sPropertyName, objValue);
            }

            public Object InvokeGetProperty(GSAItem objItem)
            {
                return objItem.GetOptionalProperty(_sPropertyName);
            }
        }

        // instancia principal que abstrai a obtenção dos dados de um nó do XMLDocument
        // coloca nas propriedades da classe definida e nos campos indicado
        public static BRAVAFENEntityXMLItem[] GetEntitieXMLItemList(Type objEntityType, XmlDocument objEntityDocument)
        {
            // GetElementsByTagName searches all descendants of the root element, so nested "item"
            // elements are included, in document order. A document with none yields an empty
            // array.
            XmlNodeList objItems = objEntityDocument.DocumentElement.GetElementsByTagName("item");
            BRAVAFENEntityXMLItem[] objResult = new BRAVAFENEntityXMLItem[objItems.Count];

            for (int iCount = 0; iCount < objItems.Count; iCount++)
            {
                // Each element is parsed immediately, so a missing required attribute on any
                // element aborts the whole list with the exception raised for that element.
                objResult[iCount] = new BRAVAFENEntityXMLItem(objEntityType, objItems[iCount]);
            }

            return objResult;
        }
        // função que obtém o valor do atributo no nó do XML
        public static string GetAttributeInnerText(XmlNode objNode, string sAttribute)
        {
            try
            {
                // Any exception while reading, such as one from a null node, becomes the same
                // BRAVAFENEntityXMLAttributeNotFilledException as a missing attribute. An
                // attribute that is present but empty is returned as an empty string.
                if (objNode.Attributes[sAttribute] != null)
                    return objNode.Attributes[sAttribute].InnerText;
                else
                    throw new BRAVAFENEntityXMLAttributeNotFilledException(sAttribute);
            }
            catch
            {
                throw new BRAVAFENEntityXMLAttributeNotFilledException(sAttribute);
            }
        }

        // Obtém o valor do atributo do XML caso exista, ou vazio caso não exista
        public static string GetAttributeOrDefaultInnerText(XmlNode objNode, string sAttribute)
        {
            // Unlike GetAttributeInnerText, a missing attribute yields string.Empty. Only an
            // exception during the lookup becomes BRAVAFENEntityXMLAttributeNotFilledException.
            try
            {
                if (objNode.Attributes[sAttribute] != null)
                    return objNode.Attributes[sAttribute].InnerText;
                else
                    return string.Empty;
            }
            catch
            {
                throw new BRAVAFENEntityXMLAttributeNotFilledException(sAttribute);
            }
        }


        /// <summary>
        /// Parses one "item" element. The other constructor takes the same values directly and
        /// skips the XML.
        /// </summary>
        protected BRAVAFENEntityXMLItem(Type objEntityType, XmlNode objNode)
        {
            StartValues(objEntityType, objNode);
        }

        protected BRAVAFENEntityXMLItem(Type objEntityType, string sFieldName, string sPropertyName, string sType, bool bOptional)
        {
            StartValues(objEntityType, sFieldName, sPropertyName, sType, bOptional);
        }

        // Inicialização do objeto Item do XMLDocument
        private void StartValues(Type objEntityType, XmlNode objNode)
        {
            // The three required attributes are read in this order, so when several are missing
            // the exception names "property" first.
            string sPropertyName = GetAttributeInnerText(objNode, "property");
            string sFieldName = GetAttributeInnerText(objNode, "column");
            string sType = GetAttributeInnerText(objNode, "type");
            bool bOptional = false;
            // obtém o valor de atributo optional - caso não exista ou fique com valor inválido, o atributo em questão não é opcional
            try
            {
                String DefaultOptionalValue = GetAttributeOrDefaultInnerText(objNode, "optional").ToLower();
                // A missing or unparsable value leaves bOptional false. For example,
                // optional="TRUE" gives true, while "yes", "1" or an empty string give false.
                Boolean.TryParse(DefaultOptionalValue, out bOptional);
            }
            catch (BRAVAFENEntityXMLAttributeNotFilledException)
            {
                // ignora atributo opcional não informado
            }
            catch (FormatException)
            {
                throw new BRAVAFENEntityXMLAttributeIncorrectlyFilledException("optional");
            }

            // inicializa demais atributos
            StartValues(objEntityType, sFieldName, sPropertyName, sType, bOptional);
        }

        private void StartValues(Type objEntityType, string sFieldName, string sPropertyName, string sType, bool bOptional)
        {
            // Access is chosen before the reader. A public property with both getter and setter,
            // or an item typed "object" even without such a property, gets the public variant;
            // otherwise optional items use the optional-property store and required items use the
            // invoke interface. Example: type="string" and property="Code" with only a getter,
            // plus optional="true", ends as BRAVAFENOptionalProperty.
            _objProperty = GetProperty(objEntityType, sType, sPropertyName, bOptional);
            // The reader is looked up by the lowercased type. A type missing from the map gives a
            // null reader here rather than an exception.
            _objItemReader = GetXMLItemReader(sType);
            _sPropertyName = sPropertyName;
            _sFieldName = sFieldName;
            _bOptional = bOptional;
        }

        /// <summary>
        /// Copies the entity value into the command field. For required items, a null value,
        /// BRAVAFENPropertyListNotLoadedException or an invalid field name becomes
        /// BRAVAFENEntityPropertyNotFilledException with the original as inner exception, and any
        /// other exception is rethrown. For optional items every exception is swallowed.
        /// </summary>
        public void LoadDataToCommand(GSAItem objItem, GSIDatabaseCommand dbcCommand)
        {
            try
            {
                _objItemReader.LoadDataToCommand(this, objItem, dbcCommand);
            }
            catch (NullReferenceException exception)
            {
                // A property retornou nula, verifica se esste valor pode estar nulo
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (BRAVAFENPropertyListNotLoadedException exception)
            {
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (GSDatabaseInvalidFieldName exception)
            {
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (Exception exception)
            {
                if (!_bOptional)
                    throw exception;
            }
        }

        // Método que obtém o valor objeto do comando e carrega-o para o Item
        public void LoadDataToItem(GSAItem objItem, GSIDatabaseCommand dbcCommand)
        {
            // Uses the same exception policy as LoadDataToCommand in the opposite direction. For
            // optional items a failed read leaves the entity property unchanged.
            try
            {
                _objItemReader.LoadDataToItem(this, objItem, dbcCommand);
            }
            catch (NullReferenceException exception)
            {
                // A property retornou nula, verifica se esste valor pode estar nulo
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (BRAVAFENPropertyListNotLoadedException exception)
            {
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (GSDatabaseInvalidFieldName exception)
            {
                if (!_bOptional)
                    throw new BRAVAFENEntityPropertyNotFilledException(_sPropertyName, exception);
            }
            catch (Exception exception)
            {
                if (!_bOptional)
                    throw exception;
            }
        }

        // Propriedades "Property" utilizadas para integração da aplicação
        public OFCIProperty Property
        {
            // Readers call Property and FieldName on the item passed to them, which is how a
            // shared stateless reader reaches per-item settings.
            get { return _objProperty; }
        }

        public string FieldName
        {
            get { return _sFieldName; }
        }

        public bool Optional
        {
            get { return _bOptional; }
        }

        /// <summary>
        /// Reads the required "type" attribute of a node and resolves it in the same way as the
        /// string overload.
        /// </summary>
        private static OFCIEntityXMLItemReader GetXMLItemReader(XmlNode objNode)
        {
            return GetXMLItemReader(GetAttributeInnerText(objNode, "type"));
        }

        private static OFCIEntityXMLItemReader GetXMLItemReader(string sType)
        {
            try
            {
                // Until the map exists, indexing the null static field throws
                // NullReferenceException. The handler below builds the map and repeats the lookup,
                // so the first call builds the map.
                return (OFCIEntityXMLItemReader)_mapXMLItemReaders[sType.ToLower()];
            }
            catch (NullReferenceException)
            {
                LoadXMLItemReadersMap();
                return (OFCIEntityXMLItemReader)_mapXMLItemReaders[sType.ToLower()];
            }
            catch (Exception)
            {
                // Any other failure during the lookup is reported as an incorrectly filled "type"
                // attribute.
                throw new BRAVAFENEntityXMLAttributeIncorrectlyFilledException("type");
            }
        }

        /// <summary>
        /// Keys are lowercase because lookups lowercase the XML type. Supporting a new type means
        /// adding a reader class and a key here, and Hashtable.Add rejects a duplicate key.
        /// </summary>
        private static void LoadXMLItemReadersMap()
        {
            _mapXMLItemReaders = new Hashtable();
            _mapXMLItemReaders.Add("string", new BRAVAFENStringXMLItem());
            _mapXMLItemReaders.Add("int", new BRAVAFENIntegerXMLItem());
            _mapXMLItemReaders.Add("double", new BRAVAFENDoubleXMLItem());
            _mapXMLItemReaders.Add("datetime", new BRAVAFENDateTimeXMLItem());
            _mapXMLItemReaders.Add("boolean", new BRAVAFENBooleanXMLItem());
            _mapXMLItemReaders.Add("binary", new BRAVAFENBinaryXMLItem());
            _mapXMLItemReaders.Add(CONST_S_OBJECT_TYPE, new BRAVAFENObjectXMLItem());
        }

        /// <summary>
        /// Comparison is case-insensitive through ToLower, so "Object" and "OBJECT" both match.
        /// </summary>
        internal static bool IsObjectType(string sDataType)
        {
            return sDataType.ToLower() == CONST_S_OBJECT_TYPE;
        }

        // trata o valor de retorno da property que pode ser obrigatório ou opcional
        private static OFCIProperty GetProperty(Type objEntityType, string sPropertyType, string sPropertyName, bool bOptional)
        {
            // obtém as informações de metódo entidade caso exista
            try
            {
                //realiza leitura de propriedade caso seja um tipo válido.
                if (BRAVAFENPublicProperty.IsEligible(objEntityType, sPropertyType, sPropertyName))
                    return new BRAVAFENPublicProperty(objEntityType, sPropertyType, sPropertyName);
            }
            catch (PropertyNotFoundException)
            {
                // intencionalmente ignora propriedades não encontradas
            }

            // é preenchido caso o atributo do XML seja optional
            if (bOptional)
                return new BRAVAFENOptionalProperty(objEntityType, sPropertyName);
            else
                return new BRAVAFENInvokableProperty(objEntityType, sPropertyName);
        }
    }
}
