/*
 * Fills a GS_PROPOSAL_IMPORT from delimited text by matching it against an XML template whose
 * content elements name simple fields as $Name$ and groups as #Name#. Every LoadFromFile overload
 * ends by building one reader, which keeps the template, the text and the target in fields.
 * ReadItem sets the simple fields first, then reads each group's item count from those fields,
 * cuts out that many values and builds list elements recursively through ReadList. Properties are
 * found and set by reflection, so template names must match public property names.
 */
using System.IO;
using System.Xml;
using PririNor.SGV.Entities;
using PririNor.Collections;
using System.Reflection;
using System;
using System.Collections;
using System.Text;

namespace PririNor.SGV.Framework.TemplateHandler
{
	public class GSReader
	{
		private XmlDocument _objTemplateXml;
		private string _sFileContent;
		private GS_PROPOSAL_IMPORT _objTemplate;

		internal static GS_PROPOSAL_IMPORT GetFromFile(Stream objContentFile, Assembly objXMLAssembly)
		{
			GS_PROPOSAL_IMPORT objTemplate = new GS_PROPOSAL_IMPORT();
			LoadFromFile(objContentFile, objXMLAssembly, objTemplate);
			return objTemplate;
		}

		/// <summary>
		/// Manifest resource names are namespace-qualified file names joined with a dot; the stream
		/// is null when no resource has that name.
		/// </summary>
		private static Stream GetXMLStream(string sXMLNamespace, string sXMLName, Assembly objAssembly)
		{
			string sXMLFullName = sXMLNamespace + "." + sXMLName;
			return objAssembly.GetManifestResourceStream(sXMLFullName);
		}

		internal static GS_PROPOSAL_IMPORT GetFromFile(XmlDocument objTemplateXml, string sFileContent)
		{
			GS_PROPOSAL_IMPORT objTemplate = new GS_PROPOSAL_IMPORT();
			LoadFromFile(objTemplateXml, sFileContent, objTemplate);
			return objTemplate;
		}

		internal static GS_PROPOSAL_IMPORT GetFromFile(Stream objXMLFile, Stream objContentFile)
		{
			GS_PROPOSAL_IMPORT objProposal = new GS_PROPOSAL_IMPORT();
			LoadFromFile(objXMLFile, objContentFile, objProposal);
			return objProposal;
		}

		internal static void LoadFromFile(Stream objContentFile, Assembly objXMLAssembly, GS_PROPOSAL_IMPORT objTemplate)
		{
			// The template is the XCDParserTemplate.xml resource embedded in the assembly that
			// called this method.
			Stream objXMLFile = GSReader.GetXMLStream("PririNor.SGV.Framework.TemplateHandler", "XCDParserTemplate.xml", Assembly.GetCallingAssembly());
			LoadFromFile(objXMLFile, objContentFile, objTemplate);
		}

		internal static void LoadFromFile(Stream objContentFile, string sTemplateXML, GS_PROPOSAL_IMPORT objTemplate)
		{
			XmlDocument objTemplateXml = new XmlDocument();
			// With no resolver, external DTDs or entities named in the template are not fetched
			// during loading.
			objTemplateXml.XmlResolver = null;
			// Load(string) treats the argument as a file path or URI, not as XML text.
			objTemplateXml.Load(sTemplateXML);

			TextReader tr = GSReader.ReadStream(objContentFile);
			string sContent = tr.ReadToEnd();
			// Closing the reader also closes the caller's content stream, so that stream cannot be
			// read again after loading.
			tr.Close();
			GSReader.LoadFromFile(objTemplateXml, sContent, objTemplate);
		}

		internal static void LoadFromFile(XmlDocument objTemplateXml, string sFileContent, GS_PROPOSAL_IMPORT objTemplate)
		{
			GSReader objReader = new GSReader(objTemplateXml);
			objReader.Read(sFileContent, objTemplate);
		}

		internal static void LoadFromFile(Stream objXMLFile, Stream objContentFile, GS_PROPOSAL_IMPORT objTemplate)
		{
			XmlDocument objTemplateXml = new XmlDocument();
			objTemplateXml.XmlResolver = null;
			objTemplateXml.Load(objXMLFile);

			TextReader objReader = GSReader.ReadStream(objContentFile);
			string sFileContent = objReader.ReadToEnd();
			objReader.Close();
			LoadFromFile(objTemplateXml, sFileContent, objTemplate);
		}

		private GSReader(XmlDocument objTemplateXml)
		{
			this._objTemplateXml = objTemplateXml;
		}

		private void Read(string sFileContent, GS_PROPOSAL_IMPORT objTemplate)
		{
			// ReadFirstContent and the methods below it read these fields instead of taking
			// parameters, so they must be set first.
			this._sFileContent = sFileContent;
			this._objTemplate = objTemplate;
			this.ReadFirstContent();
		}

		private void ReadFirstContent()
		{
			XmlNode objTemplateNode = null;
			try
			{
				// Only the first template element anywhere in the document serves as the root item
				// description.
				objTemplateNode = this._objTemplateXml.GetElementsByTagName("template")[0];
			}
			catch
			{
				throw new Exception("Error while reading template from XML");
			}
			this.ReadItem(objTemplateNode, this._objTemplate, this._sFileContent);
		}

        private void ReadItem(XmlNode objNodeItem, object objItem, string sItemContent)
        {
			ArrayList objProperties = this.GetSimpleProperties(objNodeItem, sItemContent);
			int iCount = objProperties.Count;
			for (int i = 0; i < iCount; i++)
			{
				GSProperty objProp = (GSProperty)objProperties[i];
				this.SetPropertyValue(objProp.Name, objItem, objProp.Value);
			}
			// Groups are read after the simple fields because GetGroupProperties takes each
			// group's count from a property that the simple pass has just set on this item.
			ArrayList objGroupProperties = this.GetGroupProperties(objNodeItem, objItem, sItemContent);
			int iGroupCount = objGroupProperties.Count;
			for (int i = 0; i < iGroupCount; i++)
			{
				GSGroupProperty objGroupProperty = (GSGroupProperty)objGroupProperties[i];
				XmlNode objInnerNodeItem = this.GetElementByID(objNodeItem, objGroupProperty.Name);
                ReadList(objInnerNodeItem, objItem, objGroupProperty);
			}
		}

		private void ReadList(XmlNode objItem, object objParentItem, GSGroupProperty objGroupProperty)
		{
			// Each string from the group's value becomes the whole content of one new list
			// element, read against the same group node.
			string[] asItems = objGroupProperty.GetItemsValues();
			int iCount = 0;
            iCount = asItems.Length;
			GSList objList = (GSList)this.GetPropertyValue(objGroupProperty.Name, objParentItem);
			// Elements are created by full type name from the assembly that defines the element
			// type, so that type needs a public parameterless constructor and must derive from
			// GSAItem.
			Assembly objAssembly = objList.GetElementType().Assembly;
			for (int i = 0; i < iCount; i++)
			{
				GSAItem objData = (GSAItem)objAssembly.CreateInstance(objList.GetElementType().FullName);
				this.ReadItem(objItem, objData, asItems[i]);
				objList.Add(objData);
			}
		}

		/// <summary>
		/// Pairs each content value with the template slot at the same position and drops values
		/// once the template runs out. The slot named by InnerListName also takes the surplus
		/// values. Example with ';' and inner delimiter ',': template "$A$;$L$;$B$" and text
		/// "1;x;y;z;2" give a surplus of 2, so A=1, L="x,y,z", and i skips ahead so that B="2".
		/// </summary>
		private ArrayList GetSimpleProperties(XmlNode objItem, string sFileContent)
		{
			char cPrefixValueDelimiter = '$';
			char cSuffixValueDelimiter = '$';

			XmlNode objContent = this.GetContent(objItem);
			char cContentDelimiter = this.GetContentDelimiter(objContent);
			string sInnerListName = this.GetInnerListName(objContent);
			char cInnerListDelimiter = this.GetInnerListDelimiter(objContent);

			string[] asTemplateValues = objContent.InnerText.Split(cContentDelimiter);
			string[] asContentValues = sFileContent.Split(cContentDelimiter);
			ArrayList objProperties = new ArrayList();
			int iTotalDelimiterCount = 0;
			for (int i = 0; i < asContentValues.Length; i++)
			{
				string sPropertyName;
				try
				{
					sPropertyName = GetInnerValue(asTemplateValues[iTotalDelimiterCount], 
						cPrefixValueDelimiter, cSuffixValueDelimiter);
					iTotalDelimiterCount++;
				}
				catch (IndexOutOfRangeException)
				{
					continue;
				}
				// Group slots (#Name#) and plain text give no name here but still use up their
				// content value.
				if(sPropertyName == null || sPropertyName.Trim() == string.Empty)
					continue;
				string sPropertyValue = asContentValues[i];
				if( sPropertyName.CompareTo(sInnerListName) == 0 )
				{
					int iCountProperty = Math.Max(0, asContentValues.Length - asTemplateValues.Length);
					for (int j = i + 1; j <= i + iCountProperty; j++)
					{
						sPropertyValue += cInnerListDelimiter + asContentValues[j];
					}
					i += iCountProperty;
				}
				GSProperty objProp = new GSProperty();
				objProp.Name = sPropertyName;
				objProp.Value = sPropertyValue;
				objProperties.Add(objProp);
			}
			return objProperties;
		}

		private ArrayList GetGroupProperties(XmlNode objNodeItem, object objParentItem, string sContent)
		{
			// iPosition tracks the content index. It advances once for each template slot, and a
			// group slot covers all of its own values, so groups are expected to come after the
			// fields counted before them.
			int iPosition = -1;
			char cPrefixValueDelimiter = '#';
			char cSuffixValueDelimiter = '#';
			
			XmlNode objContent = this.GetContent(objNodeItem);
			char cContentDelimiter = this.GetContentDelimiter(objContent);

			string[] asTemplateValues = objContent.InnerText.Split(cContentDelimiter);
			string[] asContentValues = sContent.Split(cContentDelimiter);
			ArrayList objItems = new ArrayList();
			for (int i = 0; i < asTemplateValues.Length; i++)
			{
				
				iPosition++;
				string sPropertyValue = asTemplateValues[i];
				string sPropertyName = this.GetInnerValue(sPropertyValue, cPrefixValueDelimiter, cSuffixValueDelimiter);
				if(sPropertyName == null || sPropertyName.Trim() == string.Empty)
					continue;
				XmlNode objItem = this.GetElementByID(objNodeItem, sPropertyName);
				int iGroupListCount = 0;
				// The count comes from the parent property named by the group node's countProperty
				// attribute; Convert.ToInt32 gives 0 for a null value.
				iGroupListCount = Convert.ToInt32(this.GetPropertyValue(objItem.Attributes["countProperty"].InnerText, objParentItem));
				GSGroupProperty objGroupProperty = new GSGroupProperty();
				objGroupProperty.Name = sPropertyName;
				string sValue = "";
				// Example with ';': template "$N$;#G#;$B$", text "2;a;b;x" and N=2. At the group
				// iPosition is 1, the value becomes "a;b", and iPosition ends at 3 and is stepped
				// back to 2, so the next slot's increment lands on "x".
				for (int j = 0; j < iGroupListCount; j++)
				{
					if(j > 0)
						sValue += cContentDelimiter;
					sValue += asContentValues[iPosition];
					iPosition++;
				}
				// With a zero count nothing is consumed, and the group still gets an empty value.
				if (iGroupListCount > 0)
					iPosition--;
                objGroupProperty.Value = sValue;
                objGroupProperty.Delimiter = cContentDelimiter;
				objItems.Add(objGroupProperty);
			}
			return objItems;
		}

		/// <summary>
		/// Returns the text between the first prefix and the next suffix, or null when there is no
		/// prefix, fewer than two characters follow it, or the name would be empty: "x$Name$y"
		/// gives "Name" and "$$" gives null.
		/// </summary>
		private string GetInnerValue(string sValue, char cPrefixDelimiter, char cSuffixDelimiter)
		{
			int iStart = sValue.IndexOf(cPrefixDelimiter);
			if (iStart == -1 || sValue.Length < iStart + 3)
				return null;
			string sNewValue = sValue.Substring(iStart + 1);
			int iEnd = sNewValue.IndexOf(cSuffixDelimiter);
			if( iEnd < 1)
				return null;
			return sNewValue.Substring(0, iEnd);
		}

		/// <summary>
		/// Only a direct child named content counts; without one, the error names the node and its
		/// id attribute.
		/// </summary>
		private XmlNode GetContent(XmlNode objItem)
		{
			XmlNode objContent = this.GetElementTagName(objItem, "content");
			if (objContent != null)
				return objContent;
			throw new Exception("There is no content element inside the " +
				objItem.Name + " (ID = '" + objItem.Attributes["id"].InnerText + "')");
		}

		/// <summary>
		/// Uses the first character of the delimiter attribute and reads the two characters
		/// backslash-n as a newline. It falls back to a newline when the attribute is missing or
		/// empty.
		/// </summary>
		private char GetContentDelimiter(XmlNode objContent)
		{
			char cDelimiter = '\n';

			try
			{
				string sDelimiter = objContent.Attributes["delimiter"].InnerText;
				cDelimiter = sDelimiter[0];
				if (sDelimiter == "\\n")
					cDelimiter = '\n';
			}
			catch
			{
				cDelimiter = '\n';
			}
			return cDelimiter;
		}

		/// <summary>
		/// A missing InnerListName gives an empty name, which never matches because GetInnerValue
		/// returns only non-empty names.
		/// </summary>
		private string GetInnerListName(XmlNode objContent)
		{
			string sListName = "";

			try
			{
				sListName = objContent.Attributes["InnerListName"].InnerText;
			}
			catch
			{
			}
			return sListName;
		}

		private char GetInnerListDelimiter(XmlNode objContent)
		{
			char cDelimiter = '\n';

			try
			{
				string sDelimiter = objContent.Attributes["InnerListDelimiter"].InnerText;
				cDelimiter = sDelimiter[0];
				if (sDelimiter == "\\n")
					cDelimiter = '\n';
			}
			catch
			{
				cDelimiter = '\n';
			}
			return cDelimiter;
		}

		/// <summary>
		/// A missing property or one without a public setter causes a null dereference here, which
		/// is reported as MissingFieldException. ReadItem passes string values, so the property
		/// must accept a string.
		/// </summary>
		private void SetPropertyValue(string sPropertyName, object objItem, object objValue)
		{
			PropertyInfo objProperty = objItem.GetType().GetProperty(sPropertyName);
			try
			{
				objProperty.GetSetMethod().Invoke(objItem, new object[] { objValue });
			}
			catch (NullReferenceException)
			{
				throw new MissingFieldException(objItem.GetType().Name, sPropertyName);
			}
		}

		private object GetPropertyValue(string sPropertyName, object objItem)
		{
			PropertyInfo objProperty = objItem.GetType().GetProperty(sPropertyName);
			try
			{
				return objProperty.GetGetMethod().Invoke(objItem, null);
			}
			catch (NullReferenceException)
			{
				throw new MissingFieldException(objItem.GetType().Name, sPropertyName);
			}
		}

		/// <summary>
		/// Searches only direct children and returns the first whose id attribute equals sID, or
		/// null.
		/// </summary>
		private XmlNode GetElementByID(XmlNode objParent, string sID)
		{
			int iCount = objParent.ChildNodes.Count;
			for (int i = 0; i < iCount; i++)
			{
				XmlNode objItem = objParent.ChildNodes[i];
				if (objItem.Attributes["id"] != null &&
					objItem.Attributes["id"].InnerText == sID)
					return objItem;
			}
			return null;
		}

		private XmlNode GetElementTagName(XmlNode objParent, string sName)
		{
			int iCount = objParent.ChildNodes.Count;
			for (int i = 0; i < iCount; i++)
			{
				XmlNode objItem = objParent.ChildNodes[i];
				if (objItem.Name == sName)
					return objItem;
			}
			return null;
		}

		private static StreamReader ReadStream(Stream objStream)
		{
			StreamReader objReader =
				new StreamReader(objStream, System.Text.Encoding.UTF8);
			return objReader;
		}
	}
}
