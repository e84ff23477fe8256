/*
 * Stores a response to a configurable field as two linked records: the response entity itself, and
 * a value record whose concrete class depends on the field's type. Loading, posting and deleting a
 * response each load the OFC_FIELD first, read its FieldType, and ask
 * OFCAResponseValue.GetInstance for the matching value class. That lookup uses a type map built
 * once from an embedded XML resource. The response keeps the value record's ID in ValueID and the
 * value's payload in Value. Subclasses supply the permission and existence checks through the
 * abstract Check methods, while the sealed overrides fix the order of the database steps. The
 * multi-selection value class stores its list of options as a separator-joined string of option
 * IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

using PelreNor.Basics.Entities;
using PelreNor.Exception;

using PririNor.Database;
using PririNor.Utilities;
using PririNor.Collections;


namespace PelreNor.Fields.API
{
    public abstract class OFCAFieldResponse : OFCFieldBasicEntity, OFCIInvokeProperty
    {
        protected OFC_FIELD _objField;
        
        /// <summary>
        /// ID of the value record that holds this response's payload; 0 after Clear, and replaced
        /// with the value's newly assigned ID on the first post.
        /// </summary>
        private int _iResponseValueID;
        protected object _objResponseObject;
        public object Value
        {
            get
            {
                return _objResponseObject;
            }
            set
            {
                _objResponseObject = value;
            }
        }
        public OFC_FIELD Field
        {
            get
            {
                return _objField;
            }
            set
            {
                _objField = value;
            }
        }
        /// <summary>
        /// Non-public, so callers can reach it by name only through InvokeGetProperty and
        /// InvokeSetProperty below, whose binding flags look up non-public instance properties.
        /// </summary>
        protected int ValueID
        {
            get
            {
                return _iResponseValueID;
            }
            set
            {
                _iResponseValueID = value;
            }
        }

        protected abstract void CheckImplementationForDelete(OFCSessionKey objKey);
        protected abstract void CheckResponseExistance(OFCSessionKey objKey);

        protected abstract void CheckImplementationForLoad(OFCSessionKey objKey);

        /// <summary>
        /// Refuses to load an entity for which IsNew is true, throwing
        /// OFCItemDoesNotExistsException before the subclass check runs.
        /// </summary>
        protected sealed override void CheckForLoad(OFCSessionKey objKey)
        {
            if (IsNew())
            {
                throw new OFCItemDoesNotExistsException();
            }
            CheckImplementationForLoad(objKey);
        }
        /// <summary>
        /// The field must be loaded before its FieldType picks the value class. The value record is
        /// then read by _iResponseValueID, and its payload becomes Value.
        /// </summary>
        protected sealed override void DoLoad(OFCSessionKey objKey)
        {
            GSDatabaseManager.Load(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
            _objField.Load(objKey);
            OFCAResponseValue objValue = OFCAResponseValue.GetInstance(_objField.FieldType);
            objValue.ID = _iResponseValueID;
            objValue.Load(objKey);
            _objResponseObject = objValue.Value;
        }
        
        /// <summary>
        /// Runs its steps in a fixed order: the not-new guard, the existence check, a reload of
        /// this record and its field, then the subclass delete check. The records are removed only
        /// if none of these throws.
        /// </summary>
        public void Delete(OFCSessionKey objKey)
        {
            if (IsNew())
            {
                throw new OFCItemDoesNotExistsException();
            }
            CheckResponseExistance(objKey);
            GSDatabaseManager.Load(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
            _objField.Load(objKey);
            CheckImplementationForDelete(objKey);
            DoDeleteResponseAndValue(objKey);
        }
        /// <summary>
        /// Loads the value record by its ID before deleting anything, then removes the response row
        /// followed by the value row; virtual, so subclasses can change how the pair is removed.
        /// </summary>
        protected virtual void DoDeleteResponseAndValue(OFCSessionKey objKey)
        {
            OFCAResponseValue objValue = OFCAResponseValue.GetInstance(_objField.FieldType);
            objValue.ID = _iResponseValueID;
            objValue.Load(objKey);
            GSDatabaseManager.Delete(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
            objValue.Delete(objKey);
        }


        protected abstract void CheckImplementationForPost(OFCSessionKey objKey);

        /// <summary>
        /// The existence check runs before the subclass post check; either one can stop the post by
        /// throwing.
        /// </summary>
        protected sealed override void CheckForPost(OFCSessionKey objKey)
        {
            CheckResponseExistance(objKey);
            CheckImplementationForPost(objKey);
        }
        /// <summary>
        /// A stored response is reloaded from the database before its value ID is used, and the
        /// value record is then posted with the current Value. Only a new response takes the
        /// value's newly assigned ID and saves itself, so the value must be posted first; an
        /// existing response row is not written again here.
        /// </summary>
        protected sealed override void DoPost(OFCSessionKey objKey)
        {
            if (!IsNew())
            {
                GSDatabaseManager.Load(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
            }
            _objField.Load(objKey);
            OFCAResponseValue objValue = OFCAResponseValue.GetInstance(_objField.FieldType);
            objValue.ID = _iResponseValueID;
            objValue.Value = _objResponseObject;
            objValue.Post(objKey);
            // Example: a new response posts its value, which is given ID 42; 42 goes into
            // _iResponseValueID before the response row is saved.
            if (IsNew())
            {
                _iResponseValueID = objValue.ID;
                GSDatabaseManager.Save(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
            }
        }

        private Assembly GetTypeAssembly()
        {
            return GetType().Assembly;
        }
        /// <summary>
        /// Relies on InitializeObjects having created _objField; the field object is cleared in
        /// place rather than replaced.
        /// </summary>
        protected override void Clear()
        {
            _iResponseValueID = 0;
            _objResponseObject = null;
            _objField.ClearFields();
        }
        protected override void InitializeObjects()
        {
            _objField = new OFC_FIELD();
        }

        /// <summary>
        /// Looks only at non-public instance properties, such as ValueID. A public name like Value
        /// makes GetProperty return null, and the chained call then throws NullReferenceException.
        /// </summary>
        public virtual object InvokeGetProperty(string sPropertyName)
        {
            return GetType().GetProperty(sPropertyName, BindingFlags.Instance | BindingFlags.NonPublic ).GetGetMethod(true).Invoke(this, null);
        }

        public virtual void InvokeSetProperty(string sPropertyName, object objValue)
        {
            GetType().GetProperty(sPropertyName, BindingFlags.Instance | BindingFlags.NonPublic ).GetSetMethod(true).Invoke(this, new object[] { objValue });
        }
    }

    /// <summary>
    /// Base for the per-type value records. Every subclass shown declares no members of its own and
    /// differs only in its type.
    /// </summary>
    internal abstract class OFCAResponseValue : OFCFieldBasicEntity
    {
        /// <summary>
        /// Names used to find the embedded mapping resource and to read each mapping element's
        /// field-type and class-name attributes.
        /// </summary>
        private static string CONST_S_VALUE_MAPPING_FILE_NAME = "OFCResponseValueTypeMapping.xml";
        private static string CONST_S_VALUE_MAPPING_ITEM_TAG = "ofcvalue";
        private static string CONST_S_RESPONSE_VALUE_CLASS_ATTRIBUTE = "ResponeValueType";
        private static string CONST_S_FIELD_TYPE_ATTRIBUTE = "FieldType";

        /// <summary>
        /// Maps each field type to its value class; null until the first GetInstance call builds
        /// it, then shared by all callers.
        /// </summary>
        private static Dictionary<OFCFieldType, Type> _mapValueTypesByFieldType;

        /// <summary>
        /// On first use, indexing the still-null dictionary throws NullReferenceException; the
        /// catch builds the map and retries once. A field type with no entry raises
        /// KeyNotFoundException, which is not caught.
        /// </summary>
        public static OFCAResponseValue GetInstance(OFCFieldType objFieldType)
        {
            try
            {
                return GetInstance( _mapValueTypesByFieldType[ objFieldType ] );
            }
            catch (NullReferenceException)
            {
                CreateValueTypesMapping();
                return GetInstance(_mapValueTypesByFieldType[objFieldType]);
            }
        }
        /// <summary>
        /// Creates the instance by full name through the type's own assembly, which needs a public
        /// parameterless constructor; the cast fails if the mapped type does not derive from
        /// OFCAResponseValue.
        /// </summary>
        private static OFCAResponseValue GetInstance(Type objResponseValueType)
        {
            return (OFCAResponseValue)objResponseValueType.Assembly.CreateInstance( objResponseValueType.FullName );
        }

        /// <summary>
        /// Uses the first manifest resource of this assembly whose name contains the mapping file
        /// name, so a namespace prefix on the resource name does not matter. If no resource
        /// matches, a plain System.Exception is thrown.
        /// </summary>
        private static void CreateValueTypesMapping()
        {
            Assembly objAssembly = Assembly.GetExecutingAssembly();
            string[] saResourceNames = objAssembly.GetManifestResourceNames();
            foreach (string sResourceName in saResourceNames)
            {
                if (sResourceName.Contains(CONST_S_VALUE_MAPPING_FILE_NAME))
                {
                    System.IO.Stream objStream = objAssembly.GetManifestResourceStream(sResourceName);
                    try
                    {
                        System.Xml.XmlDocument objDoc = new System.Xml.XmlDocument();
                        // Keeps the XML reader from resolving external references while parsing
                        // the resource.
                        objDoc.XmlResolver = null;
                        objDoc.Load(objStream);
                        LoadValueTypesMappingFromXML(objAssembly, objDoc);
                    }
                    finally
                    {
                        // The stream is closed even if parsing or mapping throws.
                        objStream.Close();
                    }
                    return;
                }
            }
            throw new System.Exception();
        }
        /// <summary>
        /// Replaces the whole map with a new dictionary sized to the number of mapping elements; a
        /// field type listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static void LoadValueTypesMappingFromXML(Assembly objCurrentAssembly, System.Xml.XmlDocument objDocument)
        {
            System.Xml.XmlNodeList objNodes =  objDocument.GetElementsByTagName(CONST_S_VALUE_MAPPING_ITEM_TAG);
            _mapValueTypesByFieldType = new Dictionary<OFCFieldType, Type>(objNodes.Count);
            foreach (System.Xml.XmlNode objNode in objNodes)
            {
                OFCFieldType objOFCFieldType = GetCommandType(objNode);
                Type objOFCResponseType = GetResponseValueType(objCurrentAssembly, objNode);
                _mapValueTypesByFieldType.Add(objOFCFieldType, objOFCResponseType);
            }
        }
        /// <summary>
        /// Parses the field-type attribute ignoring case, so "text" and "Text" both give
        /// OFCFieldType.Text; an unknown name throws ArgumentException.
        /// </summary>
        private static OFCFieldType GetCommandType(System.Xml.XmlNode objNode)
        {
            return (OFCFieldType)Enum.Parse(typeof(OFCFieldType), objNode.Attributes[CONST_S_FIELD_TYPE_ATTRIBUTE].InnerText, true);
        }
        /// <summary>
        /// Resolves the class name in this assembly, ignoring case and throwing if the type is not
        /// found, so every mapped value class must live in the same assembly as this code.
        /// </summary>
        private static Type GetResponseValueType(Assembly objCurrentAssembly, System.Xml.XmlNode objNode)
        {
            return objCurrentAssembly.GetType(objNode.Attributes[CONST_S_RESPONSE_VALUE_CLASS_ATTRIBUTE].InnerText, true, true);
        }
      
        protected OFCAResponseValue()
        {
        }
        protected override void Clear()
        {
            _objValue = null;
        }
        protected override void InitializeObjects()
        {
        }

        /// <summary>
        /// Value records run no checks of their own on load or post; OFCAFieldResponse does its
        /// checks before it calls them.
        /// </summary>
        protected override void CheckForLoad(OFCSessionKey objKey)
        {
        }
        protected override void CheckForPost(OFCSessionKey objKey)
        {
        }

        protected object _objValue;
        public object Value
        {
            get
            {
                return _objValue;
            }
            set
            {
                _objValue = value;
            }
        }


        /// <summary>
        /// Internal, so only code in this assembly, such as DoDeleteResponseAndValue, can remove a
        /// value record directly.
        /// </summary>
        internal virtual void Delete(OFCSessionKey objKey)
        {
            GSDatabaseManager.Delete(this, GetDatabase(), GetXMLManager().GetXMLNamespace(), GetTypeAssembly());
        }
        private Assembly GetTypeAssembly()
        {
            return GetType().Assembly;
        }
    }

    internal class OFC_BOOLEAN_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_INTEGER_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_DOUBLE_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_DATETIME_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_TEXT_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_BINARY_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_IMAGE_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }
    internal class OFC_SINGLE_SELECTION_FIELD_RESPONSE_VALUE : OFCAResponseValue
    {
    }

    /// <summary>
    /// Value holds an OFC_FIELD_OPTION[]. The private ValuesExploded turns it into, and back from,
    /// a string of option IDs joined by the configured separator, and is reached by name through
    /// the InvokeGetProperty/InvokeSetProperty pair below.
    /// </summary>
    internal class OFC_MULTI_SELECTION_FIELD_RESPONSE_VALUE : OFCAResponseValue, OFCIInvokeProperty
    {
        private static string CONST_S_APPENDING_FORMAT = "{0}{1}";
        private string ValuesExploded
        {
            get
            {
                return GetValuesExploded();
            }
            set
            {
                SetValuesExploded(value);
            }
        }
        /// <summary>
        /// Empty input gives an empty array. Otherwise each piece is parsed as an int, and a
        /// non-numeric or empty piece throws FormatException. Each option is then loaded with a
        /// null session key. Example: with separator ',' the string "3,7" gives two loaded options
        /// with IDs 3 and 7.
        /// </summary>
        private void SetValuesExploded(string sValue)
        {
            List<OFC_FIELD_OPTION> lstOptions = new List<OFC_FIELD_OPTION>();
            if (sValue.Length > 0)
            {
                string[] saIDValues = sValue.Split(GetConfig().ListSeparatorChar);
                foreach (string sValueID in saIDValues)
                {
                    OFC_FIELD_OPTION objOption = new OFC_FIELD_OPTION();
                    objOption.ID = Convert.ToInt32(sValueID);
                    objOption.Load(null);
                    lstOptions.Add(objOption);
                }
            }
            _objValue = lstOptions.ToArray();
        }
        /// <summary>
        /// Value must hold an OFC_FIELD_OPTION[]. Options for which IsNew is true are skipped. Each
        /// kept ID is followed by the separator, and the last separator is trimmed: IDs 3 and 7
        /// build "3,7," and then "3,7". With no kept options the result is an empty string.
        /// </summary>
        private string GetValuesExploded()
        {
            OFC_FIELD_OPTION[] objValueArray = (OFC_FIELD_OPTION[])Value;
            StringBuilder objStringBuilder = new StringBuilder();
            char cSep = GetConfig().ListSeparatorChar;
            foreach (OFC_FIELD_OPTION objOption in objValueArray)
            {
                if (!objOption.IsNew())
                {
                    objStringBuilder.AppendFormat(CONST_S_APPENDING_FORMAT, objOption.ID, cSep);
                }
            }
            if (objStringBuilder.Length > 0)
            {
                objStringBuilder.Remove(objStringBuilder.Length - 1, 1);
            }
            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Binds non-public instance properties only, which is how the private ValuesExploded is
        /// reached by name.
        /// </summary>
        public virtual object InvokeGetProperty(string sPropertyName)
        {
            return GetType().GetProperty(sPropertyName, BindingFlags.Instance | BindingFlags.NonPublic ).GetGetMethod(true).Invoke(this, null);
        }

        public virtual void InvokeSetProperty(string sPropertyName, object objValue)
        {
            GetType().GetProperty(sPropertyName, BindingFlags.Instance | BindingFlags.NonPublic ).GetSetMethod(true).Invoke(this, new object[] { objValue });
        }

    }

}
