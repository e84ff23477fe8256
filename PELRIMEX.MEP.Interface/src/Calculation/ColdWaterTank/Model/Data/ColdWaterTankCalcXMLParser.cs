/*
 * Builds the list of site natures for the cold water tank calculation from an XML file embedded in
 * the executing assembly. LoadSiteNatureList reads the resource and passes each SiteNature element
 * to LoadSiteNatureFromXElement. That method reads the shared attributes, gets an instance from
 * SiteNatureFactory, and lets LoadSpecificDataByType fill the fields of the concrete class.
 * Elements that fail to parse are dropped without stopping the load. Every member is static, and
 * the resource is read again on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures;

namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.Data
{
    public class ColdWaterTankCalcXMLParser
    {
        /// <summary>
        /// Base name of the embedded resource; ReadResourceAsXmlDocument adds the namespace prefix
        /// and the .xml extension.
        /// </summary>
        private static string DATA_FILE_NAME = "ColdWaterTankCalcData";

        /// <summary>
        /// Serialises the loaded XmlDocument with OuterXml and parses the text again as an
        /// XDocument; returns null when the resource is not found.
        /// </summary>
        private static XDocument ReadResourceAsXDocument(string sResourceCode)
        {
            XmlDocument xmlDoc = ReadResourceAsXmlDocument(sResourceCode);
            XDocument oXDocument = null;
            if (xmlDoc != null)
            {
                oXDocument = XDocument.Parse(xmlDoc.OuterXml);
            }
            return oXDocument;
        }

        private static XmlDocument ReadResourceAsXmlDocument(string sResourceCode)
        {
            XmlDocument oXMLDocument = null;
            string sResourcePath = "PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.Data." + sResourceCode + ".xml";
            var oAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream fileStream = oAssembly.GetManifestResourceStream(sResourcePath);
            // GetManifestResourceStream returns null for an unknown name, and the method then
            // returns null instead of throwing.
            if (fileStream != null)
            {
                oXMLDocument = new XmlDocument();
                oXMLDocument.Load(fileStream);
            }
            return oXMLDocument;
        }

        /// <summary>
        /// Requires the resource and its ColdWaterTankCalcData root to be present: a null document
        /// or a missing root makes the Element call throw here, outside any catch.
        /// </summary>
        public static List<ISiteNature> LoadSiteNatureList()
        {
            var lst = new List<ISiteNature>();
            XDocument oRoot = ReadResourceAsXDocument(DATA_FILE_NAME);
            // Only direct SiteNature children of the root are taken, in document order, which
            // becomes the order of the returned list.
            var allSiteNature = from el in oRoot.Element("ColdWaterTankCalcData").Elements("SiteNature") select el;
            lst = new List<ISiteNature>();
            ISiteNature objSiteNature;
            foreach (XElement el in allSiteNature)
            {
                if (LoadSiteNatureFromXElement(el, out objSiteNature))
                {
                    lst.Add(objSiteNature);
                }
            }
            return lst;
        }

        /// <summary>
        /// Returns true with a filled siteNature, or false with siteNature set to null when any
        /// step throws.
        /// </summary>
        private static bool LoadSiteNatureFromXElement(XElement xElement, out ISiteNature siteNature)
        {
            bool bError = false;

            try
            {
                // factory_id and name are required: when either is absent, Attribute returns null
                // and reading .Value throws into the catch.
                var sFactoryID = xElement.Attribute("factory_id").Value;
                var sName = xElement.Attribute("name").Value;
                var bAskQ = false;
                var iMinQ = 0;
                var iMaxQ = 0;
                var iQ = 0;
                // With q present, Q takes its value and MinQ and MaxQ stay 0. Otherwise AskQ is
                // true, min_q and max_q become required, and Q stays 0. For example, min_q="100"
                // max_q="200" gives MinQ=100, MaxQ=200 and Q=0.
                if (xElement.Attribute("q") != null)
                {
                    iQ = Convert.ToInt32(xElement.Attribute("q").Value);
                    bAskQ = false;
                }
                else
                {
                    bAskQ = true;
                    iMinQ = Convert.ToInt32(xElement.Attribute("min_q").Value);
                    iMaxQ = Convert.ToInt32(xElement.Attribute("max_q").Value);
                }
                // factory_id must equal a SiteNatureType member name; Enum.Parse compares it
                // case-sensitively and throws on an unknown name.
                siteNature = SiteNatures.SiteNatureFactory.CreateSiteNature(sName, 
                    bAskQ, 
                    (SiteNatureType)Enum.Parse(typeof(SiteNatureType), sFactoryID));
                // Type-specific attributes are read first, then the three Q fields are assigned
                // for every type.
                LoadSpecificDataByType(xElement, ref siteNature);
                siteNature.MinQ = iMinQ;
                siteNature.MaxQ= iMaxQ;
                siteNature.Q = iQ;
            }
            catch (Exception )
            {
                // Reached for any exception: a missing attribute, a non-numeric value, an unknown
                // factory_id or a failed cast in LoadSpecificDataByType.
                bError = true;
                siteNature = null;
            }

            return !bError;
        }

        /// <summary>
        /// Casts siteNature to the class matching its Type and calls that class's loader. A Type
        /// with no case here gets only the shared fields. An instance of another class throws
        /// InvalidCastException, which the caller turns into a skipped element.
        /// </summary>
        private static void LoadSpecificDataByType(XElement xElement, ref ISiteNature siteNature)
        {
            switch (siteNature.Type)
            {
                case SiteNatureType.SIMPLE_INTEGER:
                    SimpleInteger oSimpleInteger = (SimpleInteger)siteNature;
                    LoadSimpleIntegerData(xElement, ref oSimpleInteger);
                    break;
                
                case SiteNatureType.SIMPLE_DOUBLE:
                    SimpleDouble oSimpleDouble = (SimpleDouble)siteNature;
                    LoadSimpleDoubleData(xElement, ref oSimpleDouble);
                    break;
                
                case SiteNatureType.APARTMENT_BUILDING:
                    ApartmentBuilding oApartmentBuilding = (ApartmentBuilding) siteNature;
                    LoadApartmentBuildingData(xElement, ref oApartmentBuilding);
                    break;

                case SiteNatureType.RESIDENCE:
                    Residence oResidence = (Residence)siteNature;
                    LoadResidenceData(xElement, ref oResidence);
                    break;

                case SiteNatureType.SLAUGHTERHOUSE:
                    Slaughterhouse oSlaughterhouse = (Slaughterhouse)siteNature;
                    LoadSlaughterhouseData(xElement, ref oSlaughterhouse);
                    break;
            }
        }

        /// <summary>
        /// Attributes in these loaders are optional; an absent one leaves the property as the
        /// factory created it.
        /// </summary>
        private static void LoadSimpleIntegerData(XElement xElement, ref SimpleInteger siteNature)
        {
            if (xElement.Attribute("p_sentence") != null)
            {
                siteNature.PSentence = xElement.Attribute("p_sentence").Value;
            }
            if (xElement.Attribute("p_element") != null)
            {
                siteNature.PElement = xElement.Attribute("p_element").Value;
            }
        }

        private static void LoadSimpleDoubleData(XElement xElement, ref SimpleDouble siteNature)
        {
            if (xElement.Attribute("factor") != null)
            {
                // Parsed with the invariant culture, so factor="1.5" reads as 1.5 whatever the
                // machine's regional settings.
                siteNature.Factor = Convert.ToDouble(xElement.Attribute("factor").Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (xElement.Attribute("is_factor_reverse") != null)
            {
                // The comparison is upper-cased against TRUE, so "true" and "True" give true,
                // while "1" or "yes" give false; is_luxury below uses the same test.
                siteNature.IsFactorReverse = xElement.Attribute("is_factor_reverse").Value.ToUpperInvariant().Equals("TRUE");
            }
            if (xElement.Attribute("p_sentence") != null)
            {
                siteNature.PSentence = xElement.Attribute("p_sentence").Value;
            }
            if (xElement.Attribute("p_element") != null)
            {
                siteNature.PElement = xElement.Attribute("p_element").Value;
            }
        }

        private static void LoadApartmentBuildingData(XElement xElement, ref ApartmentBuilding siteNature)
        {
            if (xElement.Attribute("is_luxury") != null)
            {
                siteNature.IsLuxury = xElement.Attribute("is_luxury").Value.ToUpperInvariant().Equals("TRUE");
            }
            if (xElement.Attribute("maid_bedrooms_sentence") != null)
            {
                siteNature.MaidBedroomsSentence = xElement.Attribute("maid_bedrooms_sentence").Value;
            }
            if (xElement.Attribute("bedrooms_sentence") != null)
            {
                siteNature.BedroomsSentence = xElement.Attribute("bedrooms_sentence").Value;
            }
            if (xElement.Attribute("apartments_by_floor_sentence") != null)
            {
                siteNature.ApartmentsByFloorSentence = xElement.Attribute("apartments_by_floor_sentence").Value;
            }
            if (xElement.Attribute("floor_count_sentence") != null)
            {
                siteNature.FloorCountSentence = xElement.Attribute("floor_count_sentence").Value;
            }
        }

        private static void LoadResidenceData(XElement xElement, ref Residence siteNature)
        {
            if (xElement.Attribute("is_luxury") != null)
            {
                siteNature.IsLuxury = xElement.Attribute("is_luxury").Value.ToUpperInvariant().Equals("TRUE");
            }
            if (xElement.Attribute("maid_bedrooms_sentence") != null)
            {
                siteNature.MaidBedroomsSentence = xElement.Attribute("maid_bedrooms_sentence").Value;
            }
            if (xElement.Attribute("bedrooms_sentence") != null)
            {
                siteNature.BedroomsSentence = xElement.Attribute("bedrooms_sentence").Value;
            }
        }

        private static void LoadSlaughterhouseData(XElement xElement, ref Slaughterhouse siteNature)
        {
            if (xElement.Attribute("large_animal_sentence") != null)
            {
                siteNature.LargeAnimalSentence = xElement.Attribute("large_animal_sentence").Value;
            }
            if (xElement.Attribute("small_animal_sentence") != null)
            {
                siteNature.SmallAnimalSentence = xElement.Attribute("small_animal_sentence").Value;
            }
        }
    }
}
