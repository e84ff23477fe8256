using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public abstract class AXmlDB : IXmlDB
    {
        #region Class Variables
        /// <summary>
        /// Joins the parts of a composite key. For example, {"12", "A"} becomes "12_A".
        /// </summary>
        protected const char CONST_C_IDENTIFIER_SEPARATOR = '_';
        private const string CONST_S_DATETIME_FORMAT = "yyyyMMddHHmmss";
        /// <summary>
        /// One shared document acts as the factory for every node and attribute created here, so
        /// nodes from different calls can be appended to one another. It is static, and all
        /// access goes through _objDocumentLocker.
        /// </summary>
        private static XmlDocument _objDocument = new XmlDocument();
        private static readonly object _objDocumentLocker = new object();

        private static readonly object _objStreamLocker = new object();
        /// <summary>
        /// File contents are cached as raw bytes keyed by path, holding at most 256 entries. All
        /// access goes through _objStreamLocker.
        /// </summary>
        private static CacheManager<string, byte[]> _mapStreamByFile = new CacheManager<string, byte[]>(/* max size */256);
        #endregion Class Variables
        #region Abstract Methods
        public abstract void SaveNode(XmlNode objNode);

        public abstract void RemoveNode(string[] arrIdentifiers);
        public abstract void RemoveNode(string sIdentifier);
        public abstract void RemoveNode(XmlNode objNode);

        public abstract void RemoveNode(XmlTagType objTagType, string sIdentifier);
        public abstract void RemoveNode(XmlTagType objTagType, string[] arrIdentifiers);


        public abstract XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier);
        public abstract XmlReader GetNodeReader(XmlTagType objTagType, string[] arrIdentifiers);

        public abstract XmlReader GetNodeReader(string sIdentifier);
        public abstract XmlReader GetNodeReader(string[] arrIdentifiers);

        public abstract XmlNode GetNode(XmlTagType objTagType, string sIdentifier);
        public abstract XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache);
        public abstract XmlNode GetNode(XmlTagType objTagType, string[] arrIdentifiers);

        public abstract XmlNode GetNode(string sIdentifier);
        public abstract XmlNode GetNode(string[] arrIdentifiers);

        public abstract XmlNode GetNodeRoot();
        public abstract string GetXmlPath();
        public abstract List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead);


        public abstract List<XmlNode> GetAllNodes(string[] arrAttributes, Regex[] arrSearchValues);

        public abstract List<XmlNode> GetAllNodes();
        public abstract List<XmlNode> GetAllNodes(bool bUseCache);

        public abstract void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute);
        public abstract void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute);

        public abstract void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute);
        public abstract void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute);

        public abstract Int32 GetFirstLevelChildrenCount();

        public abstract void Reset();
        public abstract void Commit(bool bBackupFirst);
        public abstract void Abort();
        public abstract DateTime GetDatabaseLastModificationDate();
        public abstract bool IsDatabaseCreated();
        public abstract Int32 GetTotalChangesCount();
        #endregion Abstract Methods

       
        #region XmlDOMHelpers

        public static XmlNode ReadNode(XmlReader objReader)
        {
            lock (_objDocumentLocker)
            {
                return _objDocument.ReadNode(objReader);
            }
        }

        /// <summary>
        /// Copies the element name and attributes into a node owned by the shared document, without
        /// its children.
        /// </summary>
        public static XmlElement CreateNodeWithAttributes(XmlReader objReader)
        {
            XmlElement objNode = CreateNewEmptyElement(objReader.Name);

            for (var i = 0; i < objReader.AttributeCount; i++)
            {
                objReader.MoveToAttribute(i);
                XmlAttribute objAttribute;
                lock (_objDocumentLocker)
                {
                    objAttribute = _objDocument.CreateAttribute(objReader.Name);
                }
                objAttribute.Value = objReader.Value;
                objNode.Attributes.Append(objAttribute);
            }
            // Returns the caller's reader from the last attribute to the element, so its position
            // is unchanged for the caller.
            objReader.MoveToElement();

            return objNode;
        }

        public static XmlReader CreateAttributesXmlReader(XmlReader objReader)
        {
            // Gives a standalone reader over the attributes only, which stays valid after the
            // source reader moves on.
            return GetReaderFromNode(CreateNodeWithAttributes(objReader));
        }

        public static XmlElement CreateNewEmptyElement(string sName)
        {
            lock (_objDocumentLocker)
            {
                return _objDocument.CreateElement(sName);
            }
        }

        public static XmlElement CreateNewEmptyElement(string sName, XmlNode objParentNode)
        {
            XmlElement objNewNode;
            lock (_objDocumentLocker)
            {
                objNewNode = _objDocument.CreateElement(sName);
            }
            objParentNode.AppendChild(objNewNode);
            return objNewNode;
        }

        private static XmlAttribute CreateAttribute(string sName, string sValue)
        {
            XmlAttribute objAttribute;
            lock (_objDocumentLocker)
            {
                objAttribute = _objDocument.CreateAttribute(sName);
            }
            objAttribute.Value = sValue;
            return objAttribute;
        }

        public static void AppendStringAttribute(XmlNode objNode, string sAttName, string sValue)
        {
            // Line breaks are removed only when an attribute is appended. Replacing an existing
            // value through SetStringAttribute keeps them.
            XmlAttribute objAttribute = CreateAttribute(sAttName, sValue.Replace("\r", string.Empty).Replace("\n", string.Empty));
            objNode.Attributes.Append(objAttribute);
        }

        public static void AppendBooleanAttribute(XmlNode objNode, string sAttName, bool bValue)
        {
            XmlAttribute objAttribute = CreateAttribute(sAttName, bValue.ToString(CultureInfo.InvariantCulture));
            objNode.Attributes.Append(objAttribute);
        }

        public static void AppendIntegerAttribute(XmlNode objNode, string sAttName, int iValue)
        {
            XmlAttribute objAttribute = CreateAttribute(sAttName, iValue.ToString(CultureInfo.InvariantCulture.NumberFormat));
            objNode.Attributes.Append(objAttribute);
        }

        public static void AppendDoubleAttribute(XmlNode objNode, string sAttName, double dValue)
        {
            XmlAttribute objAttribute = CreateAttribute(sAttName, dValue.ToString(CultureInfo.InvariantCulture.NumberFormat));
            objNode.Attributes.Append(objAttribute);
        }

        public static void AppendLongAttribute(XmlNode objNode, string sAttName, long lValue)
        {
            XmlAttribute objAttribute = CreateAttribute(sAttName, lValue.ToString(CultureInfo.InvariantCulture.NumberFormat));
            objNode.Attributes.Append(objAttribute);
        }

        public static void AppendDateTimeAttribute(XmlNode objNode, string sAttName, DateTime dtValue)
        {
            XmlAttribute objAttribute = CreateAttribute(sAttName, ConvertDateToString(dtValue));
            objNode.Attributes.Append(objAttribute);
        }


        public static string ConvertDateToString(DateTime dtValue)
        {
            // Stored as UTC with second precision, so milliseconds are dropped and the value is
            // fourteen digits long.
            return dtValue.ToUniversalTime().ToString(CONST_S_DATETIME_FORMAT);
        }

        public static void SetStringAttribute(XmlNode objNode, string sAttName, string sValue)
        {
            // Replaces the value in place, which keeps the attribute's position in the element.
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = sValue;
            }
            else
            {
                AppendStringAttribute(objNode, sAttName, sValue);
            }
        }

        public static void SetBooleanAttribute(XmlNode objNode, string sAttName, bool bValue)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = bValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                AppendBooleanAttribute(objNode, sAttName, bValue);
            }
        }

        public static void SetIntegerAttribute(XmlNode objNode, string sAttName, int iValue)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = iValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                AppendIntegerAttribute(objNode, sAttName, iValue);
            }
        }

        public static void SetDoubleAttribute(XmlNode objNode, string sAttName, double dValue)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = dValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                AppendDoubleAttribute(objNode, sAttName, dValue);
            }
        }

        public static void SetLongAttribute(XmlNode objNode, string sAttName, long lValue)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = lValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                AppendLongAttribute(objNode, sAttName, lValue);
            }
        }

        public static void SetDateTimeAttribute(XmlNode objNode, string sAttName, DateTime dtValue)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                objNode.Attributes[sAttName].Value = ConvertDateToString(dtValue);
            }
            else
            {
                AppendDateTimeAttribute(objNode, sAttName, dtValue);
            }
        }

        public static string GetStringAttribute(XmlNode objNode, string sAttName)
        {
            return objNode.Attributes[sAttName].Value;
        }

        public static long GetLongAttribute(XmlNode objNode, string sAttName)
        {
            // Throws if the attribute is missing or its text is not an invariant-culture integer.
            return Int64.Parse(objNode.Attributes[sAttName].Value, CultureInfo.InvariantCulture.NumberFormat);
        }

        public static bool GetBooleanAttribute(XmlNode objNode, string sAttName)
        {
            return Boolean.Parse(objNode.Attributes[sAttName].Value);
        }

        public static int GetIntegerAttribute(XmlNode objNode, string sAttName)
        {
            return Int32.Parse(objNode.Attributes[sAttName].Value, CultureInfo.InvariantCulture.NumberFormat);
        }

        public static double GetDoubleAttribute(XmlNode objNode, string sAttName)
        {
            return Double.Parse(objNode.Attributes[sAttName].Value, CultureInfo.InvariantCulture.NumberFormat);
        }

        public static DateTime GetDatetimeAttribute(XmlNode objNode, string sAttName)
        {
            // Parsed as written, without a UTC assumption, so the result has Kind Unspecified even
            // though it was stored as UTC.
            return DateTime.ParseExact(objNode.Attributes[sAttName].Value, CONST_S_DATETIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public static string GetOptionalStringAttribute(XmlNode objNode, string sAttName, string sDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                return GetStringAttribute(objNode, sAttName);
            }

            return sDefault;
        }

        public static bool GetOptionalBooleanAttribute(XmlNode objNode, string sAttName, bool bDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                bool bReturn = bDefault;
                // Any text other than "True" or "False", in any letter case, falls back to the
                // default.
                if (bool.TryParse(objNode.Attributes[sAttName].Value, out bReturn))
                {
                    return bReturn;
                }
            }

            return bDefault;
        }

        public static int GetOptionalIntegerAttribute(XmlNode objNode, string sAttName, int iDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                int iReturn = iDefault;
                // NumberStyles.Float accepts exponents and signs, so "1e3" reads as 1000, while
                // "1.5" fails and yields the default.
                if (int.TryParse(objNode.Attributes[sAttName].Value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out iReturn))
                {
                    return iReturn;
                }
            }

            return iDefault;
        }

        public static long GetOptionalLongAttribute(XmlNode objNode, string sAttName, long lDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                long lReturn = lDefault;
                // Accepts thousands separators and exponents, for example "1,000" or "2E3".
                if (long.TryParse(objNode.Attributes[sAttName].Value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out lReturn))
                {
                    return lReturn;
                }
            }

            return lDefault;
        }

        public static double GetOptionalDoubleAttribute(XmlNode objNode, string sAttName, double dDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                double dReturn = dDefault;
                if (double.TryParse(objNode.Attributes[sAttName].Value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out dReturn))
                {
                    return dReturn;
                }
            }

            return dDefault;
        }

        public static DateTime GetOptionalDateTimeAttribute(XmlNode objNode, string sAttName, DateTime dtDefault)
        {
            if (objNode.Attributes[sAttName] != null)
            {
                DateTime dtReturn = dtDefault.ToUniversalTime();
                // AssumeUniversal and the following conversion give a UTC value. The default is
                // returned without conversion.
                if (DateTime.TryParseExact(objNode.Attributes[sAttName].Value, CONST_S_DATETIME_FORMAT, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal, out dtReturn))
                {
                    return dtReturn.ToUniversalTime();
                }
            }

            return dtDefault;
        }
        #endregion XmlDOMHelpers

        #region DatabaseHelpers
        
        /// <summary>
        /// Builds a composite key from its parts. For example, {"12", "A", "3"} gives "12_A_3".
        /// </summary>
        public static string GetIdentifier(string[] arrIdentifiers)
        {
            var objIdentifier = new StringBuilder();
            foreach (string sIdentifier in arrIdentifiers)
            {
                objIdentifier.Append(sIdentifier);
                objIdentifier.Append(CONST_C_IDENTIFIER_SEPARATOR);
            }

            // Each part adds a trailing separator, so the last character is always a surplus one.
            objIdentifier.Remove(objIdentifier.Length - 1, 1);//Removes last separator
            return objIdentifier.ToString();
        }

        /// <summary>
        /// Builds the key from the attributes of the element the reader is on. Null or empty tag
        /// names are skipped.
        /// </summary>
        public static string GetIdentifier(XmlReader objReader, string[] arrIdentifierAttributeTag)
        {
            var objIdentifier = new StringBuilder();
            foreach (string sAttributeTag in arrIdentifierAttributeTag)
            {
                if (!string.IsNullOrEmpty(sAttributeTag))
                {
                    // A missing attribute appends nothing, so it becomes an empty segment. For
                    // example, attributes a, missing and c give "a__c".
                    objIdentifier.Append(objReader[sAttributeTag]);
                    objIdentifier.Append(CONST_C_IDENTIFIER_SEPARATOR);
                }
            }

            // No usable tag names means no key at all, and an empty string is returned.
            if (objIdentifier.Length == 0)
            {
                return string.Empty;
            }

            objIdentifier.Remove(objIdentifier.Length - 1, 1);//Removes last separator
            return objIdentifier.ToString();
        }

        /// <summary>
        /// Same as the reader overload, but every named attribute must exist on the node.
        /// </summary>
        public static string GetIdentifier(XmlNode objNode, string[] arrIdentifierAttributeTag)
        {
            var objIdentifier = new StringBuilder();
            foreach (string sAttributeTag in arrIdentifierAttributeTag)
            {
                if (!string.IsNullOrEmpty(sAttributeTag))
                {
                    objIdentifier.Append(objNode.Attributes[sAttributeTag].Value);
                    objIdentifier.Append(CONST_C_IDENTIFIER_SEPARATOR);
                }
            }

            if (objIdentifier.Length == 0)
            {
                return string.Empty;
            }

            objIdentifier.Remove(objIdentifier.Length - 1, 1);//Removes last separator

            return objIdentifier.ToString();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlNodeExecutionHandler evToExecute)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();

                evToExecute(ReadNode(objItemReader), null);

                objItemReader.Close();
                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtreeAndChildren(XmlReader objSubtreeReader, string sItemTag, XmlNodeExecutionHandler evToExecute, IList<XmlReader> lstParentReaders)
        {
            // Also stops when ReadToDescendant lands on an end tag, so an empty match never
            // reaches the callback.
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            while (bRead)
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();

                // The attribute copy is taken before ReadNode, because ReadNode moves the reader
                // past the element.
                XmlReader objAttReader = CreateAttributesXmlReader(objItemReader);

                evToExecute(ReadNode(objItemReader), lstParentReaders);

                // Only elements with content recurse. The item's attribute reader is added to the
                // shared list before descending, so callbacks at deeper levels see their
                // ancestors.
                if (!objItemReader.IsEmptyElement)
                {
                    lstParentReaders.Add(objAttReader);
                    // The same list instance is passed down, so entries added at one level stay
                    // visible to deeper calls until the item is finished.
                    DoExecuteOnSubtreeAndChildren(objItemReader, sItemTag, evToExecute, lstParentReaders);
                    lstParentReaders.RemoveAt(lstParentReaders.Count - 1);
                }
                objItemReader.Close();

                bRead = ReadNextSibling(objSubtreeReader) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlReaderExecutionHandler evToExecute)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();
                // The attribute subtree reader is opened on the item before the callback receives
                // the item reader itself.
                XmlReader objAttributesReader = objItemReader.ReadSubtree();
                objAttributesReader.Read();

                evToExecute(objItemReader, null);

                objItemReader.Close();
                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtreeAndChildren(XmlReader objSubtreeReader, string sItemTag, XmlReaderExecutionHandler evToExecute, IList<XmlReader> lstParentReaders)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            while (bRead)
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();

                XmlReader objAttReader = CreateAttributesXmlReader(objItemReader);

                // Only elements with the item tag reach the callback, although every element with
                // content is descended into.
                if (objItemReader.Name.Equals(sItemTag))
                {
                    evToExecute(objItemReader, lstParentReaders);
                }

                if (!objItemReader.IsEmptyElement)
                {
                    lstParentReaders.Add(objAttReader);
                    DoExecuteOnSubtreeAndChildren(objItemReader, sItemTag, evToExecute, lstParentReaders);
                    lstParentReaders.RemoveAt(lstParentReaders.Count - 1);
                }
                objItemReader.Close();

                bRead = ReadNextSibling(objSubtreeReader) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                // A node is taken if any one attribute matches its pattern. Each attribute must be
                // present, and the value is lowercased before matching.
                for (int i = 0; i < arrAttributes.Length; ++i)
                {
                    string sValue = objSubtreeReader[arrAttributes[i]];
                    // Values are lowercased first, so patterns must use lowercase to match
                    // letters.
                    Match objMatch = arrSearchValues[i].Match(sValue.ToLower());
                    if (objMatch.Success)
                    {
                        XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                        evToExecute(ReadNode(objItemReader), null);
                        objItemReader.Close();
                        // One match is enough; stopping here avoids handling the same node twice.
                        break;
                    }
                }

                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }


        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtreeAndChildren(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute, IList<XmlReader> lstParentReaders)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            while (bRead)
            {
                // Unlike the non-recursive variant, here every listed attribute must match.
                bool bMatchAll = true;
                for (int i = 0; i < arrAttributes.Length; ++i)
                {
                    string sValue = objSubtreeReader[arrAttributes[i]];
                    Match objMatch = arrSearchValues[i].Match(sValue.ToLower());
                    if (!objMatch.Success)
                    {
                        bMatchAll = false;
                        break;
                    }
                }

                if (bMatchAll)
                {
                    XmlReader objItemReader = objSubtreeReader.ReadSubtree();

                    // Taken from the outer reader while it still sits on the start tag, before
                    // ReadNode advances it.
                    XmlReader objAttReader = CreateAttributesXmlReader(objSubtreeReader);

                    evToExecute(ReadNode(objItemReader), lstParentReaders);

                    if (!objItemReader.IsEmptyElement)
                    {
                        lstParentReaders.Add(objAttReader);
                        DoExecuteOnSubtreeAndChildren(objItemReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, lstParentReaders);
                        lstParentReaders.RemoveAt(lstParentReaders.Count - 1);
                    }
                    objItemReader.Close();
                    
                }

                bRead = ReadNextSibling(objSubtreeReader) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                for (int i = 0; i < arrAttributes.Length; ++i)
                {
                    string sValue = objSubtreeReader[arrAttributes[i]];
                    Match objMatch = arrSearchValues[i].Match(sValue.ToLower());
                    if (objMatch.Success)
                    {
                        XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                        evToExecute(objItemReader, null);
                        objItemReader.Close();
                        break;
                    }
                }

                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }


        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        private static void DoExecuteOnSubtreeAndChildren(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute, IList<XmlReader> lstParentReaders)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            while (bRead)
            {
                // Any single attribute match selects the node and its subtree, as in the
                // non-recursive variant.
                for (int i = 0; i < arrAttributes.Length; ++i)
                {
                    string sValue = objSubtreeReader[arrAttributes[i]];
                    Match objMatch = arrSearchValues[i].Match(sValue.ToLower());
                    if (objMatch.Success)
                    {
                        XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                        // Captured before the callback reads on, because the callback may consume
                        // the item reader.
                        XmlReader objAttReader = CreateAttributesXmlReader(objSubtreeReader);

                        evToExecute(objItemReader, lstParentReaders);
                        if (!objItemReader.IsEmptyElement)
                        {
                            lstParentReaders.Add(objAttReader);
                            DoExecuteOnSubtreeAndChildren(objItemReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, lstParentReaders);
                            lstParentReaders.RemoveAt(lstParentReaders.Count - 1);
                        }
                        objItemReader.Close();
                        break;
                    }
                }


                bRead = ReadNextSibling(objSubtreeReader) && objSubtreeReader.NodeType != XmlNodeType.EndElement;
            }

            objSubtreeReader.Close();
        }
        #endregion DatabaseHelpers
        #region Complex Database Methods
        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlNodeExecutionHandler evToExecute)
        {
            DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, evToExecute, new List<XmlReader>());
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlNodeExecutionHandler evToExecute, bool bIncludeSubtree)
        {
            if (bIncludeSubtree)
            {
                DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, evToExecute, new List<XmlReader>());
            }
            else
            {
                DoExecuteOnSubtree(objSubtreeReader, sItemTag, evToExecute);
            }
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlReaderExecutionHandler evToExecute)
        {
            DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, evToExecute, new List<XmlReader>());
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, XmlReaderExecutionHandler evToExecute, bool bIncludeSubtree)
        {
            if (bIncludeSubtree)
            {
                DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, evToExecute, new List<XmlReader>());
            }
            else
            {
                DoExecuteOnSubtree(objSubtreeReader, sItemTag, evToExecute);
            }
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
        {
            DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, new List<XmlReader>());
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute, bool bIncludeSubtree)
        {
            if (bIncludeSubtree)
            {
                DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, new List<XmlReader>());
            }
            else
            {
                DoExecuteOnSubtree(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute);
            }
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
        {
            DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, new List<XmlReader>());
        }

        /// <summary>
        /// Executes the given event for each node starting at the base position.
        /// If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="evToExecute">The ev to execute.</param>
        public static void ExecuteOnSubtree(XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute, bool bIncludeSubtree)
        {
            if (bIncludeSubtree)
            {
                DoExecuteOnSubtreeAndChildren(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute, new List<XmlReader>());
            }
            else
            {
                DoExecuteOnSubtree(objSubtreeReader, sItemTag, arrAttributes, arrSearchValues, evToExecute);
            }

        }

        /// <summary>
        /// Adds all items in a subtree to the list. If the objSubtreeReader is not empty, it will be closed.
        /// </summary>
        /// <param name="lstNodes">The LST nodes.</param>
        /// <param name="objSubtreeReader">The obj subtree reader.</param>
        /// <param name="sItemTag">The item tag.</param>
        public static void FillFromSubtree(List<XmlNode> lstNodes, XmlReader objSubtreeReader, string sItemTag)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();
                lstNodes.Add(ReadNode(objItemReader));
                objItemReader.Close();

                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Adds all items in a subtree to the list. If the objSubtreeReader is not empty, it will be closed.
        /// </summary>
        /// <param name="lstNodes">The LST nodes.</param>
        /// <param name="objSubtreeReader">The obj subtree reader.</param>
        /// <param name="sItemTag">The item tag.</param>
        public static void FillFromSubtree(List<XmlNode> lstNodes, XmlReader objSubtreeReader, string sItemTag, int iStartPosition, int iLastPosition, ref int iTotalAlreadyRead)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            // Paging window, inclusive at both ends and zero based. A node is kept when start <=
            // count <= last. For example, start 10 and last 19 keep positions 10 to 19, which is
            // 10 nodes.
            int iStart = iStartPosition - 1; //Remove one as the current is already readed
            // Adding one turns the inclusive last position into an exclusive bound for the break
            // test.
            int iLast = iLastPosition + 1;

            while (bRead)
            {
                // The count is passed by ref, so several subtrees read one after another share a
                // single running position.
                if (iTotalAlreadyRead > iStart)
                {
                    if (iTotalAlreadyRead >= iLast)
                    {
                        // Stops as soon as the window is full, so the rest of the file is never
                        // walked.
                        break;
                    }
                    XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                    objItemReader.Read();
                    lstNodes.Add(ReadNode(objItemReader));
                    objItemReader.Close();
                }
                // Every item is counted, including those before the window, so the position stays
                // global.
                ++iTotalAlreadyRead;
                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Adds all items in a subtree to the list. If the objSubtreeReader is not empty, it will be closed.
        /// </summary>
        /// <param name="lstNodes">The LST nodes.</param>
        /// <param name="objSubtreeReader">The obj subtree reader.</param>
        /// <param name="sItemTag">The item tag.</param>
        public static void FillFromSubtree(List<XmlNode> lstNodes, XmlReader objSubtreeReader, string sItemTag, string[] arrAttributes, Regex[] arrSearchValues)
        {

            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            while (bRead)
            {
                // Any one matching attribute adds the node, and only once, because of the break.
                for (int i = 0; i < arrAttributes.Length; ++i)
                {
                    string sValue = objSubtreeReader[arrAttributes[i]];
                    Match objMatch = arrSearchValues[i].Match(sValue.ToLower());
                    if (objMatch.Success)
                    {
                        XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                        lstNodes.Add(ReadNode(objItemReader));
                        objItemReader.Close();
                        break;
                    }
                }

                bRead = ReadNextSibling(objSubtreeReader);
            }

            objSubtreeReader.Close();
        }

        /// <summary>
        /// Gets the node from a subtree or null if no match. If the reader is not empty, it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The reader. It has to be located on that tag.</param>
        /// <param name="sIdentifier">The s identifier.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="arrIdentifiersAttributeTags">The array identifiers attribute tags.</param>
        /// <returns></returns>
        public static XmlNode GetFromSubtree(XmlReader objSubtreeReader, string sIdentifier, string sItemTag, string[] arrIdentifiersAttributeTags)
        {
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            XmlNode objNext = null;

            while (bRead)
            {
                string sReadIdentifier = GetIdentifier(objSubtreeReader, arrIdentifiersAttributeTags);
                // Keys are compared case-insensitively, so "Ab_1" matches "AB_1".
                if (sIdentifier.Equals(sReadIdentifier, StringComparison.InvariantCultureIgnoreCase))
                {
                    // ReadNode consumes the whole matched element from the subtree reader before
                    // it is closed.
                    objNext = ReadNode(objSubtreeReader);
                    break;
                }

               // ReadToFollowing, unlike a sibling step, also finds items nested at any depth
               // below earlier items.
               bRead = objSubtreeReader.ReadToFollowing(sItemTag);
            }

            objSubtreeReader.Close();
            return objNext;
        }

        /// <summary>
        /// Gets the node readed for the given item from a subtree or null if no match. If the reader is not empty, then
        /// reader is not closed when the item is found and must be closed after use.
        /// Otherwise it will be closed.
        /// </summary>
        /// <param name="objSubtreeReader">The obj subtree reader.</param>
        /// <param name="sIdentifier">The s identifier.</param>
        /// <param name="sItemTag">The item tag.</param>
        /// <param name="arrIdentifiersAttributeTags">The array identifiers attribute tags.</param>
        /// <returns></returns>
        public static XmlReader GetItemReaderFromSubtree(XmlReader objSubtreeReader, string sIdentifier, string sItemTag, string[] arrIdentifiersAttributeTags)
        {
            // On a match the caller owns the returned item reader and must close it. The outer
            // reader is then left open under it.
            bool bRead = objSubtreeReader.ReadToDescendant(sItemTag);
            XmlReader objNext = null;

            try
            {
                while (bRead)
                {
                    string sReadIdentifier = GetIdentifier(objSubtreeReader, arrIdentifiersAttributeTags);
                    if (sIdentifier.Equals(sReadIdentifier, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The subtree reader limits the caller to the matched item. Reading it to
                        // the end leaves the outer reader just after that item.
                        objNext = objSubtreeReader.ReadSubtree();
                        objNext.Read();
                        break;
                    }
                    bRead = objSubtreeReader.ReadToFollowing(sItemTag);
                }
            }
            finally
            {
                //if there was no match, close the reader
                if (objNext == null)
                {
                    objSubtreeReader.Close();
                }
            }
            return objNext;
        }

        public static XmlNode GetXMLRoot(XmlReader objSubtreeReader)
        {
            List<string> lstRootTags = new List<string>();
            XmlNode objNext = null;
            // Returns null unless the reader is on, or can move to, a start element.
            if (objSubtreeReader.IsStartElement())
            {
                XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                objItemReader.Read();
                objNext = ReadNode(objItemReader);
                return objNext;
            }

            return objNext;
        }

        /// <summary>
        /// Returns the matched item with copies of its ancestors linked above it through
        /// ParentNode. Ancestor copies carry only attributes, plus the non-item sibling elements
        /// read after the match.
        /// </summary>
        public static XmlNode GetFromSubtreeWithParent(XmlReader objSubtreeReader, string sIdentifier, string sItemTag, string[] arrIdentifiersAttributeTags)
        {
            List<string> lstRootTags = new List<string>();
            List<XmlNode> lstParents = new List<XmlNode>();
            bool bRead = objSubtreeReader.Read();
            // Depths are stored relative to the first node read, so lstParents[d] holds the latest
            // open element at relative depth d.
            int iStartDepth = objSubtreeReader.Depth;
            // Slot 0 starts with a copy of the starting element, attributes only.
            lstParents.Add(GetNodeFromReader(objSubtreeReader));
            XmlNode objNext = null;

            while (bRead)
            {
                //if it is an element
                if (objSubtreeReader.IsStartElement())
                {
                    //check if it matches the current XMLNode
                    if (sItemTag.Equals(objSubtreeReader.LocalName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Checks if this it is the object we are looking for
                        string sReadIdentifier = GetIdentifier(objSubtreeReader, arrIdentifiersAttributeTags);
                        if (sIdentifier.Equals(sReadIdentifier, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //If yes, then read it and build its parent
                            //save its depth
                            int iDepth = objSubtreeReader.Depth;
                            // A subtree reader keeps ReadNode from running past the matched
                            // element.
                            XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                            objItemReader.Read();
                            objNext = ReadNode(objItemReader);

                            // Links the found node under the recorded ancestors, from its depth up
                            // to the root.
                            LoadParentNodes(objNext, iDepth, lstParents);
                            // Moves past the matched item so the second loop starts on what
                            // follows it.
                            bRead = objSubtreeReader.Read();
                            break; //match found, exit
                        }
                        //otherwise, create the xmlnode with all attributes and children and add it to the list
                        int iCurrentDepth = objSubtreeReader.Depth - iStartDepth;
                        XmlNode objItem = GetNodeFromReader(objSubtreeReader);
                        if (iCurrentDepth < lstParents.Count)
                        {
                            lstParents[iCurrentDepth] = objItem;
                        }
                        else
                        {
                            lstParents.Add(objItem);
                        }
                    }
                    else
                    //if it does not matches, add the xml node to the parents list
                    {
                        try
                        {
                            // Depth 0 is the document root, which slot 0 already holds.
                            if (objSubtreeReader.Depth > 0)
                            {
                                int iCurrentDepth = objSubtreeReader.Depth - iStartDepth;
                                XmlNode objItem = GetNodeFromReader(objSubtreeReader);
                                if (iCurrentDepth < lstParents.Count)
                                {
                                    lstParents[iCurrentDepth] = objItem;
                                }
                                else
                                {
                                    lstParents.Add(objItem);
                                }
                            }
                        }
                        catch (IndexOutOfRangeException)
                        {
                            //index is higher, something is wrong with the parent list
                        }
                    }
                }
                bRead = objSubtreeReader.Read();
            }

            //if the current node are children of the required one, browse till it is not children of them
            while (bRead)
            {
                //save depth of parent node
                int iDepth = objSubtreeReader.Depth;

                if (objSubtreeReader.IsStartElement() && !sItemTag.Equals(objSubtreeReader.LocalName, StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        if (objSubtreeReader.Depth > 0)
                        {
                            int iCurrentDepth = objSubtreeReader.Depth - iStartDepth;
                            XmlReader objItemReader = objSubtreeReader.ReadSubtree();
                            objItemReader.Read();
                            XmlNode objItem = ReadNode(objItemReader);
                            // The parent of an element at relative depth d sits at slot d - 1.
                            lstParents[iCurrentDepth - 1].AppendChild(objItem);
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                        //index is higher, something is wrong with the parent list
                    }
                }
                bRead = objSubtreeReader.Read();

                //search till the node depth is the same as the parent
                while (bRead && objSubtreeReader.Depth > iDepth)
                {
                    bRead = objSubtreeReader.Read();
                }

                //if we are back to root, exit
                if (objSubtreeReader.Depth == 1 && !objSubtreeReader.IsStartElement())
                    break;
            }
            objSubtreeReader.Close();

            return objNext;
        }

        /// <summary>
        /// Copies only the name and attributes of the current element, never its children. The
        /// reader is left on the last attribute.
        /// </summary>
        private static XmlNode GetNodeFromReader(XmlReader objReader)
        {
            XmlNode objNextNode = CreateNewEmptyElement(objReader.LocalName);
            for (bool bMoreAttributes = objReader.MoveToFirstAttribute(); bMoreAttributes; bMoreAttributes = objReader.MoveToNextAttribute())
            {
                string sTag = objReader.LocalName;
                AppendStringAttribute(objNextNode, sTag, objReader.Value);
            }
            return objNextNode;
        }

        private static void LoadParentNodes(XmlNode objNode, int iCurrentDepth, List<XmlNode> lstParentNodes)
        {
            XmlNode objParent = null;
            // Walks from the slot just above the node down to slot 0, wrapping each level in its
            // parent. For example, depth 2 appends the node to slot 1, then slot 1 to slot 0.
            for (int i = iCurrentDepth - 1; i > -1; i--) //-1 since root have depth 0
            {
                objParent = lstParentNodes[i];
                objParent.AppendChild(objNode);
                objNode = objParent;
            }
        }
        /// <summary>
        /// Moves the reader past the current element and all its descendants onto the next node at
        /// the same depth. It returns false once the reader climbs above the starting depth or
        /// reaches the end of input, and every sibling loop in this class depends on that rule.
        /// </summary>
        public static bool ReadNextSibling(XmlReader objReader)
        {
            int iInitialDepth = objReader.Depth;
            while (objReader.Read() && objReader.Depth > iInitialDepth) ;

            //Returned to the root tag again
            if (objReader.Depth == iInitialDepth && !objReader.IsStartElement())
            {
                // An end tag at the starting depth means the current element had content. One more
                // read is needed, and it counts as a sibling only if it is still at that depth.
                return objReader.Read() && objReader.Depth == iInitialDepth;
            }
            else if (objReader.Depth < iInitialDepth)//Last node in the depth line
            {
                return false;
            }

            return true;
        }

        public static XmlReader GetReaderFromNode(XmlNode objNode)
        {
            // Parses the node's own XML as a fragment. After the first Read the reader is on the
            // element itself.
            XmlReader objReader = new XmlTextReader(objNode.OuterXml, objNode.NodeType, null);
            objReader.Read();
           
            return objReader;
        }

        #endregion complex methods
        #region File Helpers
        /// <summary>
        /// Commits without taking a backup first.
        /// </summary>
        public void Commit()
        {
            Commit(false);
        }

        public static void TryBackup(string sFilePath)
        {
            try
            {
                string sBackupDirectoryPath = GetBackupFolder();
                System.IO.Directory.CreateDirectory(sBackupDirectoryPath);
                // The name is the full file name, a local timestamp and the extension again. For
                // example, db.xml becomes db.xml-<yyyyMMddHHmmss>.xml, and two backups in the same
                // second overwrite each other.
                string sFileName = System.IO.Path.GetFileName(sFilePath) + "-" + DateTime.Now.ToString("yyyyMMddHHmmss");
                string sFileExtension = System.IO.Path.GetExtension(sFilePath);
                string sBackupFilePath = System.IO.Path.Combine(sBackupDirectoryPath, sFileName + sFileExtension);
                System.IO.File.Copy(sFilePath, sBackupFilePath, true);
            }
            catch(Exception){}
        }

        public static string GetBackupFolder()
        {
            // Backups go under the user's temporary folder, in a fixed subfolder.
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelrimex-backup");
        }
        #endregion FileHelpers

        #region Read From Disk
        /// <summary>
        /// Gets a document xml reader from a file path. Returns null if it could not be readed
        /// </summary>
        /// <param name="sXmlPath">The s XML path.</param>
        /// <returns></returns>
        protected static XmlReader GetDocumentReader(string sXmlPath)
        {
            return GetDocumentReader(sXmlPath, true);
        }

        public class DatabaseLockedForReadingException : Exception
        {
            public DatabaseLockedForReadingException(Exception objInnerException) : base("Database is locked for reading", objInnerException)
            {
            }
        }

        /// <summary>
        /// Gets a document xml reader from a file path. Returns null if it could not be readed
        /// </summary>
        /// <param name="sXmlPath">The s XML path.</param>
        /// <returns></returns>
        protected static XmlReader GetDocumentReader(string sXmlPath, bool bUseCache)
        {
            try
            {
                byte[] arrFile = null;

                // Cache lookup and fill happen under one lock, so concurrent readers of the same
                // path see one consistent byte array.
                lock (_objStreamLocker)
                {
                    // When bUseCache is false the file is always read again from disk, and the
                    // fresh bytes replace the cached entry.
                    if (_mapStreamByFile.Contains(sXmlPath) && bUseCache != false)
                    {
                        arrFile = _mapStreamByFile.GetItem(sXmlPath);
                    }
                    else
                    {
                        arrFile = File.ReadAllBytes(sXmlPath);
                        _mapStreamByFile.Update(sXmlPath, arrFile);
                    }
                }


                // Each call wraps the cached bytes in a new MemoryStream, so readers never share a
                // stream position. Setting XmlResolver to null stops external resources from being
                // resolved while parsing.
                var objReader = new XmlTextReader(new MemoryStream(arrFile))
                                {
                                    WhitespaceHandling = WhitespaceHandling.Significant,
                                    XmlResolver = null,
                                    Normalization = false,
                                };

                return objReader;
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (UnauthorizedAccessException e)
            {
                throw new DatabaseLockedForReadingException(e);
            }

            return null;
        }

        public static void ClearCache(string sXmlPath)
        {
            lock (_objStreamLocker)
            {
                if (_mapStreamByFile.Contains(sXmlPath))
                {
                    _mapStreamByFile.Remove(sXmlPath);
                }
            }
        }

        public static void ClearAllCache()
        {
            lock (_objStreamLocker)
            {
                _mapStreamByFile.Clear();
            }
        }
        #endregion Read From Disk
        #region XML Helpers 
        protected static void WriteRootAttributes(XmlTextWriter objWriter, XmlReader objDocumentReader, Dictionary<string, string> mapRootAttributes, string sRootTag)
        {
            try
            {
                // If the root tag is never found the reader sits at the end, and no tag attributes
                // are merged.
                objDocumentReader.ReadToFollowing(sRootTag);
                WriteAttributes(objWriter, mapRootAttributes, objDocumentReader);
            }
            finally
            {
                // The reader is always closed, even if writing throws.
                objDocumentReader.Close();
            }
        }

        protected static Dictionary<string, string> ReadRootAttributes(XmlReader objDocumentReader, string sRootTag)
        { 

            try
            {
                objDocumentReader.ReadToFollowing(sRootTag);                
                return ReadAttributes(objDocumentReader);
            }
            finally
            {
                objDocumentReader.Close();
            }
        }

        protected static void WriteAttributes(XmlTextWriter objWriter, Dictionary<string, string> mapAttributes)
        {
            foreach (var objPair in mapAttributes)
            {
                objWriter.WriteAttributeString(objPair.Key, objPair.Value);
            }
        }

        protected static void WriteAttributes(XmlTextWriter objWriter, Dictionary<string, string> mapAttributes, XmlReader objTagReader)
        {
            //Loads the current tag read
            if (objTagReader.HasAttributes)
            {
                for (bool bAttributesMore = objTagReader.MoveToFirstAttribute(); bAttributesMore; bAttributesMore = objTagReader.MoveToNextAttribute())
                {
                    // Keys already in the map win over the tag's own attributes. The caller's map
                    // is changed in place.
                    if (!mapAttributes.ContainsKey(objTagReader.LocalName))
                    {
                        mapAttributes[objTagReader.LocalName] = objTagReader.Value;
                    }
                }

                // Moves back to the element so the reader stays usable after the attributes are
                // read.
                objTagReader.MoveToElement();
            }

            WriteAttributes(objWriter, mapAttributes);
        }

        protected static Dictionary<string, string> ReadAttributes(XmlReader objTagReader)
        {
            // Keys ignore case, so attributes differing only in case collapse, and the last one
            // read wins.
            var mapRetVal = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            if (objTagReader.HasAttributes)
            {
                for (bool bAttributesMore = objTagReader.MoveToFirstAttribute(); bAttributesMore; bAttributesMore = objTagReader.MoveToNextAttribute())
                {
                    mapRetVal[objTagReader.LocalName] = objTagReader.Value;
                }
            }


            return mapRetVal;
        }
        #endregion
    }
}
