/*
 * Loads the hydraulic pump coefficient tables from XML files embedded in the assembly and turns
 * them into in-memory lists: materials with their diameter classes, and fitting types.
 * ParseMaterials and ParseFittings each read one resource and pass every child of the document's
 * second top-level node to a LoadFromXmlNode overload. That overload keeps only entries carrying
 * both a name and a numeric coefficient. For materials, the classes resource is also read, and
 * classes are attached to a material by matching names. Numbers are parsed with the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.Data
{
    /// <summary>
    /// Classe para parser do arquivo XML
    /// </summary>
    /// <typeparam name="T">enum</typeparam>
    public class OFCHydraulicPumpParser<T> where T : IConvertible
    {
        /// <summary>
        /// Resource codes, not full names: ReadResourceAsXmlDocument adds the Data namespace prefix
        /// and the .xml extension to each.
        /// </summary>
        private static string MATERIALS_FILE_NAME = "materials_coefficients";
        private static string MATERIALS_CLASSES_FILE_NAME = "materials_classes";
        private static string FITTINGS_FILE_NAME = "fittings_coefficients";

        /// <summary>
        /// Lê o arquivo XML e retorna o XmlDocument
        /// </summary>
        /// <param name="sResourceCode"></param>
        /// <returns></returns>
        private static XmlDocument ReadResourceAsXmlDocument(string sResourceCode)
        {
            // Carrega arquivo de coeficientes a partir do assembly
            XmlDocument xmlDoc = null;
            // Example: the code "fittings_coefficients" becomes the full manifest name ending in
            // "Data.fittings_coefficients.xml". Manifest resource names are matched
            // case-sensitively, so the embedded file name must match exactly.
            string sResourceName = "PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model.Data." + sResourceCode + ".xml";
            Assembly asmExecuting = Assembly.GetExecutingAssembly();
            Stream isXmlCoefficients = asmExecuting.GetManifestResourceStream(sResourceName);
            // If no resource has that name, the stream is null and the method returns null without
            // loading anything.
            if (isXmlCoefficients != null)
            {
                xmlDoc = new XmlDocument();
                // With no resolver set, external entities or DTDs referenced by the file are not
                // fetched during Load.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(isXmlCoefficients);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Retorna a lista de materiais
        /// </summary>
        /// <returns></returns>
        public static List<OFCMaterial> ParseMaterials()
        {
            var lstMaterials = new List<OFCMaterial>();
            // The loop below walks the children of ChildNodes[1], the document's second top-level
            // node, and not the first.
            XmlDocument xmlDoc = ReadResourceAsXmlDocument(MATERIALS_FILE_NAME);

            // Navega nos nós do XML.
            foreach (XmlNode xmlNodeFirstLevel in xmlDoc.ChildNodes[1])
            {
                LoadFromXmlNode(xmlNodeFirstLevel, ref lstMaterials);
            }

            return lstMaterials;
        }

        /// <summary>
        /// Retorna a lista de acessórios
        /// </summary>
        /// <returns></returns>
        public static List<RichEnum<OFCFittingType>> ParseFittings()
        {
            var lstFittingTypes = new List<RichEnum<OFCFittingType>>();
            XmlDocument xmlDoc = ReadResourceAsXmlDocument(FITTINGS_FILE_NAME);

            // Navega nos nós do XML.
            foreach (XmlNode xmlNodeFirstLevel in xmlDoc.ChildNodes[1])
            {
                // The type argument is spelled out so that the generic overload runs with T =
                // OFCFittingType, which matches this list's element type whatever T the enclosing
                // class was built with.
                OFCHydraulicPumpParser<OFCFittingType>.LoadFromXmlNode(xmlNodeFirstLevel, ref lstFittingTypes);
            }

            return lstFittingTypes;
        }

        /// <summary>
        /// Reads the name and coefficient attributes of one material node. A node missing either
        /// attribute, or with an empty name, is skipped silently and the list is left unchanged.
        /// </summary>
        private static void LoadFromXmlNode(XmlNode xmlNode, ref List<OFCMaterial> lstMaterials)
        {
            // Carrega informações do tipo de material.
            string name = String.Empty;
            // NaN is the marker for "no coefficient attribute", and the check at the branch below
            // tests for it.
            double equivalentLength = Double.NaN;
            if (xmlNode.Attributes["name"] != null)
            {
                name = xmlNode.Attributes["name"].Value;
            }
            if (xmlNode.Attributes["coefficient"] != null)
            {
                // The invariant culture makes "0.5" parse as 0.5 even when the thread culture uses
                // a comma decimal separator. Malformed text throws a FormatException.
                equivalentLength = double.Parse(xmlNode.Attributes["coefficient"].Value,
                    CultureInfo.InvariantCulture);
            }

            if (!String.IsNullOrEmpty(name) && !double.IsNaN(equivalentLength))
            {
                // Carrega materiais a partir de classes.
                var dicMaterialClasses = new Dictionary<string, OFCMaterialClass>();
                // The classes resource is loaded and parsed again for each material node that
                // passes the check above.
                XmlDocument xmlDocClasses = ReadResourceAsXmlDocument(MATERIALS_CLASSES_FILE_NAME);

                string materialClassName = string.Empty;
                // Class elements without a name attribute are ignored.
                foreach (XmlNode xmlNodeClass in xmlDocClasses.ChildNodes[1])
                {
                    if (xmlNodeClass.Attributes["name"] != null)
                    {
                        materialClassName = xmlNodeClass.Attributes["name"].Value;
                        var materialClass = new OFCMaterialClass(materialClassName);

                        // The first child of a class element holds its diameter entries. The inner
                        // text is the diameter and the optional nominal attribute defaults to 0.0.
                        // Example: an entry with text 26.6 and nominal 25 adds the pair (26.6,
                        // 25).
                        foreach (XmlNode node in xmlNodeClass.ChildNodes[0])
                        {
                            var diameter = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                            var nominal = 0.0;
                            if (node.Attributes["nominal"] != null)
                            {
                                nominal = double.Parse(node.Attributes["nominal"].Value, CultureInfo.InvariantCulture);
                            }

                            materialClass.Diameters.Add(diameter, nominal);
                        }

                        // Dictionary.Add throws an ArgumentException if two class elements share
                        // the same name.
                        dicMaterialClasses.Add(materialClassName, materialClass);
                    }
                }

                // Instancia material.
                var materialType = new RichEnum<OFCMaterialType>(name, equivalentLength);
                var material = new OFCMaterial(materialType);
                // The material's first child lists class references. Each reference whose name
                // matches a loaded class appends that class instance, and unknown names are
                // skipped.
                foreach (XmlNode node in xmlNode.ChildNodes[0])
                {
                    if (node.Attributes["name"] != null && dicMaterialClasses.ContainsKey(node.Attributes["name"].Value))
                    {
                        material.Classes.Add(dicMaterialClasses[node.Attributes["name"].Value]);
                    }
                }

                // The material is added only when its RichEnum's Name is non-null; otherwise it is
                // dropped.
                if(materialType.Name != null)
                    lstMaterials.Add(material);
            }
        }

        /// <summary>
        /// Applies the same name and coefficient rules as the material overload, producing one
        /// RichEnum&lt;T&gt; per qualifying node with no child parsing.
        /// </summary>
        private static void LoadFromXmlNode(XmlNode xmlNode, ref List<RichEnum<T>> lstEnums)
        {
            // Carrega informações do tipo.
            string name = String.Empty;
            double equivalentLength = double.NaN;
            if (xmlNode.Attributes["name"] != null)
            {
                name = xmlNode.Attributes["name"].Value;
            }
            if (xmlNode.Attributes["coefficient"] != null)
            {
                equivalentLength =
                    double.Parse(xmlNode.Attributes["coefficient"].Value, CultureInfo.InvariantCulture);
            }

            if (!String.IsNullOrEmpty(name) && !double.IsNaN(equivalentLength))
            {
                var enumObject = new RichEnum<T>(name, equivalentLength);
                // Only enum objects whose Name is non-null reach the list.
                if (enumObject.Name != null)
                    lstEnums.Add(enumObject);
            }
        }
    }
}
