/*
 * Reads two XML resources embedded in the assembly, a nested category tree and a flat list of
 * classes, and turns them into schedule categories, class lists and a WPF tree. Each public method
 * reloads the resources it needs, so nothing is kept between calls. Categories are matched by the
 * en-US form of a name against the tree's name attributes, while the categories handed back carry
 * the localized name. A class belongs to a category when its id attribute equals that category's
 * name, and a category's full class set also takes in the classes of every category nested under
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;
using Window = System.Windows.Window;

namespace ZenleRix.Interface.ScheduleBOM.Data
{
    public class XMLDataReader
    {
        #region Fields

        /// <summary>
        /// Resource codes that ReadResourceAsXmlDocument wraps into a full name, so "Categories" is
        /// read from ZenleRix.ScheduleBOM.Model.Data.Categories.xml.
        /// </summary>
        private static string CATEGORIE_FILE_NAME = "Categories";
        private static string CLASSES_FILE_NAME = "Classes";

        #endregion

        #region READ_RESOURCE

        /// <summary>
        /// Round-trips the loaded XmlDocument through its markup so the classes resource can be
        /// queried with LINQ to XML; returns null when the resource is absent.
        /// </summary>
        private static XDocument ReadResourceAsXDocument(string sResourceCode)
        {
            XmlDocument doc = ReadResourceAsXmlDocument(sResourceCode);
            XDocument docResult = null;
            if (doc != null)
                docResult = XDocument.Parse(doc.OuterXml);
            return docResult;
        }
        
        /// <summary>
        /// Returns null rather than throwing when no embedded resource has the built name, for
        /// example when the code is misspelled.
        /// </summary>
        private static XmlDocument ReadResourceAsXmlDocument(string sResourceCode)
        {
            XmlDocument docResult = null;
            // Get the resource stream for the embedded xml file. 
            string sResourceName = "ZenleRix.ScheduleBOM.Model.Data." + sResourceCode + ".xml";
            Assembly curAsm = Assembly.GetExecutingAssembly();
            var stream = curAsm.GetManifestResourceStream(sResourceName);
            if (stream != null)
            {
                docResult = new XmlDocument();
                // With no resolver, Load does not fetch any external DTD or entity that the markup
                // refers to.
                docResult.XmlResolver = null;
                // Load the stream into the XmlDocument.
                docResult.Load(stream);
            }
            return docResult;
        }

        #endregion

        #region INTERFACE_METHODS

        /// <summary>
        /// Takes the name attribute of the tree's root element and passes it back through
        /// CreateCategoryFromName, which reloads the resource and fills in the root category's
        /// classes.
        /// </summary>
        public static OFCScheduleCategory FirstFoundCategory()
        {
            OFCScheduleCategory oCategory = null;
            XmlDocument xDoc = ReadResourceAsXmlDocument(CATEGORIE_FILE_NAME);
            oCategory = CreateCategoryFromName(xDoc.DocumentElement.Attributes["name"].Value);
            return oCategory;
        }
        
        /// <summary>
        /// Leaves the result null when no node in the tree matches name.
        /// </summary>
        public static OFCScheduleCategory CreateCategoryFromName(string name)
        {
            OFCScheduleCategory oCategory = null;
            XmlDocument xDoc = ReadResourceAsXmlDocument(CATEGORIE_FILE_NAME);
            XmlElement xRoot = xDoc.DocumentElement;
            searchCategoryByName(xRoot, name, ref oCategory);
            return oCategory;
        }

        public static List<string> ParentEntityClassName(OFCScheduleCategory category)
        {
            List<string> lstResult = new List<string>();
            XmlDocument xDoc = ReadResourceAsXmlDocument(CATEGORIE_FILE_NAME);
            XmlElement xRoot = xDoc.DocumentElement;
            XmlNode xNode = null;
            bool bObjectEntityFound = false;
            goToCategory(xRoot, category, ref xNode);
            
            // Walks up from the category's parent, never the category itself, and stops at the
            // first ancestor that has any classes. The XmlDocument node above the root has no
            // attributes, which ends the walk with an empty list. Example: for a category under
            // MEP under the root, if MEP has no classes and the root has classes A (Entity) and B,
            // the result is [A].
            while (!bObjectEntityFound)
            {
                xNode = xNode.ParentNode;
                if (xNode.Attributes == null)
                    break;
                List<OFCScheduleClassType> lstClass = classesInCategoryName(xNode.Attributes["name"].Value);
                if (lstClass.Count > 0)
                {
                    lstResult.Clear();
                    bObjectEntityFound = true;
                }
                foreach (OFCScheduleClassType sClassType in lstClass)
                    if (sClassType.InheritType.Equals(BRAVAFENScheduleInherits.Entity))
                        lstResult.Add(sClassType.Name);
            }
            return lstResult;
        }

        /// <summary>
        /// Ids come in preorder, the category's own name first and then every nested name. Matching
        /// classes are appended id by id, so they come out grouped by category in tree order.
        /// </summary>
        public static List<OFCScheduleClassType> AllCategoryClasses(OFCScheduleCategory oCategory)
        {
            List<OFCScheduleClassType> classes = new List<OFCScheduleClassType>();
            XDocument xDoc = ReadResourceAsXDocument(CLASSES_FILE_NAME);
            List<string> lstCurrentID = categoryInnerIDs(oCategory);
            IEnumerable<XElement> classElement;
            foreach (string sCurrID in lstCurrentID)
            {
                classElement = xDoc.Element("classes").Elements("class").Where(el => el.Attribute("id").Value == sCurrID);
                foreach (XElement xClass in classElement)
                    classes.Add(createClassFromXElement(xClass));
            }
            return classes;
        }

        public static List<string> FieldClassesFromCategory(OFCScheduleCategory oCategory)
        {
            List<string> lstResult = new List<string>();
            // Only classes attached directly to this category are found here, looked up by its
            // en-US name because class ids hold that form.
            List<OFCScheduleClassType> lstClassTypes = XMLDataReader.classesInCategoryName(BRAVAFENScheduleCultureService.GetCategoryNameEnUS(oCategory.Name));
            foreach (OFCScheduleClassType oClassType in lstClassTypes)
                lstResult.Add(oClassType.Name);
            if (lstClassTypes.FindAll(x => x.InheritType == BRAVAFENScheduleInherits.Entity).Count == 0)
                // the ones that are the base entities don't present them self as inherits entity
                lstResult.AddRange(XMLDataReader.ParentEntityClassName(oCategory));
            return lstResult;
        }

        #endregion

        #region PRIMARY_OPERATION

        /// <summary>
        /// Depth-first search. The return only ends the current branch, so sibling subtrees are
        /// still visited; if a name occurs twice, the last match in document order is left in
        /// oCategory. Each match also loads its classes, which reads the category resource again.
        /// </summary>
        private static void searchCategoryByName(XmlNode xmlNode, string sName, ref OFCScheduleCategory oCategory)
        {
            string sCategoryName = xmlNode.Attributes["name"].Value;
            if (BRAVAFENScheduleCultureService.GetCategoryNameEnUS(sName).CompareTo(sCategoryName) == 0)
            {
                oCategory = new OFCScheduleCategory();
                // The stored name is localized, while the comparison above used the en-US form.
                oCategory.Name = BRAVAFENScheduleCultureService.GetCategoryName(xmlNode.Attributes["name"].Value);
                oCategory.Classes = XMLDataReader.AllCategoryClasses(oCategory);
                return;
            }
            foreach (XmlNode xChildNode in xmlNode.ChildNodes)
                searchCategoryByName(xChildNode, sName, ref oCategory);
        }

        private static List<OFCScheduleClassType> classesInCategoryName(string sCategoryName)
        {
            List<OFCScheduleClassType> lstResult = new List<OFCScheduleClassType>();
            XDocument xDoc = ReadResourceAsXDocument(CLASSES_FILE_NAME);
            // Returns only classes whose id equals this exact name; unlike AllCategoryClasses, it
            // takes in no nested categories.
            IEnumerable<XElement> classElement = xDoc.Element("classes").Elements("class").Where(el => el.Attribute("id").Value == sCategoryName);
            foreach (XElement xClass in classElement)
                if (xClass != null)
                    lstResult.Add(createClassFromXElement(xClass));
            return lstResult;
        }

        private static List<string> categoryInnerIDs(OFCScheduleCategory oCategory)
        {
            List<string> lstString = new List<string>();
            XmlDocument xDoc = ReadResourceAsXmlDocument(CATEGORIE_FILE_NAME);
            XmlElement xRoot = xDoc.DocumentElement;
            XmlNode xNode = null;
            goToCategory(xRoot, oCategory, ref xNode);
            recursiveInnerIDs(xNode, lstString); 
            return lstString;
        }

        /// <summary>
        /// Preorder: a node's name is added before the names of its children.
        /// </summary>
        private static void recursiveInnerIDs(XmlNode xNode, List<String> lstString)
        {
            lstString.Add(xNode.Attributes["name"].Value);            
            foreach (XmlNode xChildNode in xNode.ChildNodes)
                recursiveInnerIDs(xChildNode, lstString);
        }

        /// <summary>
        /// Same traversal as searchCategoryByName: every branch is visited, so the last matching
        /// node wins. When nothing matches, xFoundNode keeps what it held, which is null from the
        /// callers.
        /// </summary>
        private static void goToCategory(XmlNode xNode, OFCScheduleCategory category, ref XmlNode xFoundNode)
        {
            string cat_name_en = BRAVAFENScheduleCultureService.GetCategoryNameEnUS(category.Name);
            if (cat_name_en.CompareTo(xNode.Attributes["name"].Value) == 0)
            {
                xFoundNode = xNode;
                return;
            }
            foreach (XmlNode xChildNode in xNode.ChildNodes)
                goToCategory(xChildNode, category, ref xFoundNode);
        }

        #endregion

        #region AUXILIAR_METHODS

        private static OFCScheduleClassType createClassFromXElement(XElement xElement)
        {
            OFCScheduleClassType oResult = new OFCScheduleClassType();
            try
            {
                oResult.Name = xElement.Attribute("name").Value;
                string bInheritsTestString = xElement.Attribute("inherits").Value;
                // Matches the inherits text against enum member names with CompareTo, so
                // inherits="Entity" gives BRAVAFENScheduleInherits.Entity. Text that matches no
                // member leaves InheritType at its default.
                BRAVAFENScheduleInherits[] enumInherits = (BRAVAFENScheduleInherits[])Enum.GetValues(typeof(BRAVAFENScheduleInherits));
                foreach (BRAVAFENScheduleInherits ei in enumInherits)
                    if (Enum.GetName(typeof(BRAVAFENScheduleInherits), ei).CompareTo(bInheritsTestString) == 0)
                    {
                        oResult.InheritType = ei;
                        break;
                    }
            }
            catch (Exception ex)
            {
                // A missing name or inherits attribute makes Value throw. The exception is written
                // to the console and the partly filled object is still returned, for example with
                // Name set but InheritType at its default.
                Console.WriteLine(ex.StackTrace);
            }
            return oResult;
        }

        #endregion


        #region TREEVIEW BASED METHODS

        /// <summary>
        /// Builds the whole category tree as nested TreeViewItems with localized headers, all
        /// expanded and all wired to selectedAction.
        /// </summary>
        public static System.Windows.Controls.TreeViewItem CategoryAsTreeViewItem(System.Windows.RoutedEventHandler selectedAction)
        {
            System.Windows.Controls.TreeViewItem oResult = new System.Windows.Controls.TreeViewItem();
            XmlDocument xDoc = ReadResourceAsXmlDocument(CATEGORIE_FILE_NAME);
            XmlElement xRoot = xDoc.DocumentElement;
            categoryNameToTreeViewItem(xRoot, oResult, selectedAction);
            return oResult;
        }
        
        private static void categoryNameToTreeViewItem(XmlNode xNode, System.Windows.Controls.TreeViewItem treeViewItem, System.Windows.RoutedEventHandler selectedAction)
        {         
            treeViewItem.Header = BRAVAFENScheduleCultureService.GetCategoryName((xNode.Attributes["name"].Value));
            treeViewItem.IsExpanded = true;
            // Selected is a bubbling routed event, so selecting a nested item also raises it on
            // each ancestor item that holds this handler. The event's original source identifies
            // the item that was actually picked.
            treeViewItem.Selected += selectedAction;
            foreach (XmlNode xChildNode in xNode.ChildNodes)
            {
                System.Windows.Controls.TreeViewItem oChildTreeViewItem = new System.Windows.Controls.TreeViewItem();
                categoryNameToTreeViewItem(xChildNode, oChildTreeViewItem, selectedAction);
                treeViewItem.Items.Add(oChildTreeViewItem);
            }
        }
        #endregion

    }
}
