/*
 * Loads rainwater reference data from XML files embedded in the assembly. ParseCities groups each
 * city intensity entry by its return time. ParseRunoffCoefficients turns each child of the root
 * into one coefficient keyed by its surface type. Each public method builds a new dictionary per
 * call and passes it to a per-node loader that fills it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.data
{
    public class OFCRainwaterDataParser
    {
        private static string CITIES_FILE_NAME = "cities";
        private static string RUNOFF_COEFFICIENTS_FILE_NAME = "runoff_coefficients";

        private static XmlDocument ReadResourceAsXmlDocument(string sResourceCode)
        {
            XmlDocument xmlDocument = null;

            // For example the code "cities" becomes
            // "PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.Data.cities.xml"; the name must
            // match the embedded resource exactly.
            string sResourceName = "PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.Data." + sResourceCode + ".xml";

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            System.IO.Stream dataStream = assembly.GetManifestResourceStream(sResourceName);

            // A missing resource leaves the result null instead of throwing.
            if (dataStream != null)
            {
                xmlDocument = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the XML are not
                // fetched during Load.
                xmlDocument.XmlResolver = null;

                xmlDocument.Load(dataStream);
            }

            return xmlDocument;
        }

        public static Dictionary<int, List<OFCCity>> ParseCities()
        {
            Dictionary<int, List<OFCCity>> dicCities = new Dictionary<int, List<OFCCity>>();

            XmlDocument xmlDocument = ReadResourceAsXmlDocument(CITIES_FILE_NAME);

            // Index 1 takes the document's second child node, so the root element is expected to
            // follow one earlier node such as an XML declaration; each of its children is treated
            // as a city.
            foreach (XmlNode xmlNode in xmlDocument.ChildNodes[1])
            {
                LoadCityFromXmlNode(xmlNode, ref dicCities);
            }

            return dicCities;
        }

        private static void LoadCityFromXmlNode(XmlNode xmlCityNode, ref Dictionary<int, List<OFCCity>> dicCities)
        {
            // Children without a name attribute add nothing.
            if (xmlCityNode.Attributes["name"] != null)
            {
                string sName = xmlCityNode.Attributes["name"].Value;
                int iReturnTime;
                OFCCity ofcCity;
                int iIntensity;
                List<OFCCity> lstOfcCity;

                foreach (XmlNode xmlIntensityData in xmlCityNode)
                {
                    if (xmlIntensityData.Name == "intensity_data")
                    {
                        iReturnTime = 0;
                        ofcCity = null;

                        // An entry without rainwater_intensity creates no city and is dropped;
                        // int.Parse throws on non-integer text.
                        if (xmlIntensityData.Attributes["rainwater_intensity"] != null)
                        {
                            iIntensity = int.Parse(xmlIntensityData.Attributes["rainwater_intensity"].Value);

                            ofcCity = new OFCCity(sName, iIntensity);
                        }

                        // Without return_time the entry is grouped under key 0.
                        if (xmlIntensityData.Attributes["return_time"] != null)
                        {
                            iReturnTime = int.Parse(xmlIntensityData.Attributes["return_time"].Value);
                        }

                        if (ofcCity != null)
                        {
                            // Example: city A and city B, both with return_time 10, yield {10: [A,
                            // B]}; a city with entries for 10 and 25 appears in both lists as
                            // separate OFCCity objects.
                            if (dicCities.Keys.Contains(iReturnTime))
                            {
                                lstOfcCity= dicCities[iReturnTime];
                                lstOfcCity.Add(ofcCity);
                            }
                            else
                            {
                                lstOfcCity = new List<OFCCity>();
                                lstOfcCity.Add(ofcCity);

                                dicCities.Add(iReturnTime, lstOfcCity);
                            }
                        }
                    }
                }
            }
        }

        public static Dictionary<OFCSurfaceType, OFCRunoffCoefficient> ParseRunoffCoefficients()
        {
            Dictionary<OFCSurfaceType, OFCRunoffCoefficient> dicCoefficients = new Dictionary<OFCSurfaceType, OFCRunoffCoefficient>();

            XmlDocument xmlDocument = ReadResourceAsXmlDocument(RUNOFF_COEFFICIENTS_FILE_NAME);

            foreach (XmlNode xmlNode in xmlDocument.ChildNodes[1])
            {
                LoadRunoffCoefficientsFromXmlNode(xmlNode, ref dicCoefficients);
            }

            return dicCoefficients;
        }

        private static void LoadRunoffCoefficientsFromXmlNode(XmlNode xmlRunoffCoefficientsNode, ref Dictionary<OFCSurfaceType, OFCRunoffCoefficient> dicRunoffCoefficients)
        {
            // Missing attributes fall back to an empty name and 0.0 bounds rather than failing.
            string sSurfaceTypeName = string.Empty;
            double dMinValue = 0.0;
            double dMaxValue = 0.0;
            OFCRunoffCoefficient runoffCoefficient = null;

            if (xmlRunoffCoefficientsNode.Attributes["name"] != null)
            {
                sSurfaceTypeName = xmlRunoffCoefficientsNode.Attributes["name"].Value;
            }

            if (xmlRunoffCoefficientsNode.Attributes["min_value"] != null)
            {
                // Invariant culture makes "0.75" parse with a dot decimal separator whatever the
                // machine's locale.
                dMinValue = double.Parse(xmlRunoffCoefficientsNode.Attributes["min_value"].Value, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (xmlRunoffCoefficientsNode.Attributes["max_value"] != null)
            {
                dMaxValue = double.Parse(xmlRunoffCoefficientsNode.Attributes["max_value"].Value, System.Globalization.CultureInfo.InvariantCulture);
            }

            runoffCoefficient = new OFCRunoffCoefficient(sSurfaceTypeName, dMinValue, dMaxValue);

            // Dictionary.Add throws ArgumentException if two nodes produce the same Type, so each
            // surface type must appear only once.
            dicRunoffCoefficients.Add(runoffCoefficient.Type, runoffCoefficient);
        }
    }
}
