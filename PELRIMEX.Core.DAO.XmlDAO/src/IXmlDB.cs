/*
 * Declares the contract for an XML node store and two callback shapes for visiting nodes. Nodes
 * can be fetched, saved or removed in several ways: by one identifier, by an identifier array,
 * with or without a tag type, or by the node itself. A node is read back either as an XmlNode or
 * as an XmlReader. ExecuteOnAllNodes can filter nodes by attributes and regular expressions and
 * invoke a delegate on each.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Xml;

namespace PELRIMEX.Core.DAO.XmlDAO
{

    public delegate void XmlNodeExecutionHandler(XmlNode objNode, IList<XmlReader> lstParentReaders);
    /// <summary>
    /// Same shape as the node handler, but the item arrives as an XmlReader instead of an XmlNode.
    /// </summary>
    public delegate void XmlReaderExecutionHandler(XmlReader objNodeReader, IList<XmlReader> lstParentReaders);

    public interface IXmlDB
    {
        void SaveNode(XmlNode objNode);
        void RemoveNode(string[] arrIdentifiers);
        void RemoveNode(string sIdentifier);
        void RemoveNode(XmlNode objNode);
        void RemoveNode(XmlTagType objTagType, string sIdentifier);
        void RemoveNode(XmlTagType objTagType, string[] arrIdentifiers);
        XmlNode GetNodeRoot();
        string GetXmlPath();
        XmlNode GetNode(string sIdentifier);
        XmlNode GetNode(string[] arrIdentifiers); 
        XmlNode GetNode(XmlTagType objTagType, string sIdentifier);
        XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache);
        XmlNode GetNode(XmlTagType objTagType, string[] arrIdentifiers);
        XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier);
        XmlReader GetNodeReader(XmlTagType objTagType, string[] arrIdentifiers);
        XmlReader GetNodeReader(string sIdentifier);
        XmlReader GetNodeReader(string[] arrIdentifiers);
        /// <summary>
        /// iTotalAlreadyRead is passed by ref, so an implementation can write back a count the
        /// caller sees after the call.
        /// </summary>
        List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead);
        /// <summary>
        /// Attribute names and search patterns arrive as two separate arrays rather than as pairs.
        /// </summary>
        List<XmlNode> GetAllNodes(string[] arrAttributes, Regex[] arrSearchValues);
        List<XmlNode> GetAllNodes();
        List<XmlNode> GetAllNodes(bool bUseCache);
        void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute);
        void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute);
        void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute);
        void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute);
        int GetFirstLevelChildrenCount();
        void Reset();
        void Commit();
        void Commit(bool bBackupFirst);
        void Abort();
        DateTime GetDatabaseLastModificationDate();
        bool IsDatabaseCreated();
        int GetTotalChangesCount();
    }
}
