/*
 * Looks up electrical design values in XML tables embedded in the assembly: wire sections that can
 * carry a current, demand, grouping and temperature factors, minimum and ground sections,
 * conductor dimensions, conduit sizes and protection current ratings. Each table is read once into
 * a static XElement when the class is first used, through ReadResourceAsXmlDocument and then
 * ReadResourceAsXDocument, and the public methods only read these shared elements. Most lookups
 * catch every exception and fall back to a neutral value: 1 for factors, 0 or an empty collection
 * for capacities and dimensions, and the input section for the ground wire.
 * FindCircuitAvailableWireSection chains temperature correction, capacity filtering and a
 * per-circuit-type minimum section, while SetPanelAndCircuitOwner links panels and circuits into
 * an ownership tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// All members are static and share the read-only tables below; if a resource is missing its
    /// field is null, and each method's null check or catch block then produces its fallback value.
    /// </summary>
    public class OFCElectricalService
    {
        #region private fields 

        //wire conduction capability
        private const string CONST_S_WIRE_CONDUCTION_CAPABILITY_TABLE = "WireConductionCapability";

        //independent circuit demand factor
        private const string CONST_S_INDEPENDENT_CIRCUIT_DEMAND_FACTOR_TABLE = "IndependentCircuitDemandFactor";

        //normal circuit demand factor
        private const string CONST_S_NORMAL_CIRCUIT_DEMAND_FACTOR_TABLE = "NormalCircuitDemandFactor";

        //grouped circuit factor
        private const string CONST_S_GROUPED_CIRCUITS_FACTOR_TABLE = "GroupedCircuitsFactor";

        //temperature factor
        private const string CONST_S_TEMPERATURE_FACTOR_TABLE = "TemperatureFactor";

        //minimum section 
        private const string CONST_S_MINIMUMSECTION_TABLE = "MinimumSection";

        //Conductor dimension
        private const string CONST_S_CONDUCTOR_DIMENSION = "ConductorDimension";

        //Reference thread;
        private const string CONST_S_REFERENCE_THREAD = "ReferenceThread";

        //current switches information
        private const string CONST_S_CURRENT_POWER_LIST = "CurrentPowerList";

        /// <summary>
        /// Each constant serves twice: it completes the manifest resource name in
        /// ReadResourceAsXmlDocument, and it names the root element that ReadResourceAsXDocument
        /// selects, so a table file's root element must carry the same name.
        /// </summary>
        private const string CONST_S_GROUND_SECTION = "GroundSection";

        //Wire conduction capability;
        private static readonly XElement _oWireConductionCapability =
            ReadResourceAsXDocument(CONST_S_WIRE_CONDUCTION_CAPABILITY_TABLE);

        //Independent circuit demand factor
        private static readonly XElement _oIndependentCircuitDemandFactor =
            ReadResourceAsXDocument(CONST_S_INDEPENDENT_CIRCUIT_DEMAND_FACTOR_TABLE);

        //Grouped circuit demand factor
        private static readonly XElement _oGroupedCircuitsFactor =
            ReadResourceAsXDocument(CONST_S_GROUPED_CIRCUITS_FACTOR_TABLE);

        //Normal circuit demand factor
        private static readonly XElement _oNormalCircuitDemandFactor =
            ReadResourceAsXDocument(CONST_S_NORMAL_CIRCUIT_DEMAND_FACTOR_TABLE);

        // Temperature factor
        private static readonly XElement _oTemperatureFactor = ReadResourceAsXDocument(CONST_S_TEMPERATURE_FACTOR_TABLE);

        // Minimum section
        private static readonly XElement _oMinimumSection = ReadResourceAsXDocument(CONST_S_MINIMUMSECTION_TABLE);

        //Reference thread 
        private static readonly XElement _oReferenceThread = ReadResourceAsXDocument(CONST_S_REFERENCE_THREAD);

        //Conductor Dimension
        private static readonly XElement _oConductorDimension = ReadResourceAsXDocument(CONST_S_CONDUCTOR_DIMENSION);

        //Current power lists
        private static readonly XElement _oCurrentPowerList = ReadResourceAsXDocument(CONST_S_CURRENT_POWER_LIST);

        //Ground Section
        private static readonly XElement _oGroundSection = ReadResourceAsXDocument(CONST_S_GROUND_SECTION);

        #endregion

        #region private methods


        /// <summary>
        /// Converts the loaded XmlDocument to LINQ to XML by reparsing its OuterXml, then returns
        /// the root element only if its name equals the resource code.
        /// </summary>
        private static XElement ReadResourceAsXDocument(string sResourceCode)
        {
            XmlDocument oTable = ReadResourceAsXmlDocument(sResourceCode);

            XDocument oXDocument = null;

            if (oTable != null)
            {
                oXDocument = XDocument.Parse(oTable.OuterXml);
            }

            // XDocument.Element looks only at the document's root, so a file whose root has
            // another name yields null, just like a missing resource.
            return oXDocument?.Element(sResourceCode);
        }

        /// <summary>
        /// Builds the manifest name from the fixed namespace prefix, the code and ".xml", e.g.
        /// TemperatureFactor becomes ZenleRix.MEP.Electrical.Model.Data.TemperatureFactor.xml.
        /// </summary>
        private static XmlDocument ReadResourceAsXmlDocument(string sResourceCode)
        {
            XmlDocument doc = null;
            string fullCode = "ZenleRix.MEP.Electrical.Model.Data." + sResourceCode + ".xml";

            Assembly thisExe = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when no resource has that name; in that case
            // null is returned instead of an exception being thrown.
            Stream file = thisExe.GetManifestResourceStream(fullCode);
            if (file != null)
            {
                doc = new XmlDocument();
                doc.Load(file);
            }

            return doc;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the sections whose capacity covers both the corrected current and the protection
        /// current, then raises the first of them to the circuit type's minimum section and drops
        /// every entry below that value. Example: candidates 1.5, 2.5 and 4 with a minimum of 2.5
        /// for the circuit type leave 2.5 and 4. If the table gives no minimum, or a smaller one,
        /// minimumSection stays at the first key and only entries below it are removed.
        /// </summary>
        public static IDictionary<double, string> FindCircuitAvailableWireSection(double dIc, int iHotConductor,
            BRAVAFENElectricalWireInsulationType nWireInsulation, BRAVAFENElectricalWireMaterial nWireMaterial,
            BRAVAFENElectricalInstallationMethod nInstallationMethod, OFCElectricalAmbientTemperature nTemperature,
            double mainCurrentProtection, OFCElectricalCircuitType circuitType)
        {
            IDictionary<double, string> dicWSec = FindAvailableWireSection(dIc, iHotConductor, nWireInsulation,
                nWireMaterial, nInstallationMethod, nTemperature, mainCurrentProtection);
            // An empty result, whether from no match or from any failure, skips the
            // minimum-section step and is returned as it is.
            if (dicWSec.Count > 0)
            {
                double minimumSection = dicWSec.First().Key;
                FindMinimumSection(circuitType, ref minimumSection);
                dicWSec = dicWSec.Where(kv => kv.Key >= minimumSection).ToDictionary(x => x.Key, y => y.Value);
            }

            return dicWSec;
        }

        /// <summary>
        /// Finds the wire sections that can support a given current.
        /// </summary>
        /// <param name="dIc">Current.</param>
        /// <param name="iHotConductor">Quantity of hot conductor</param>
        /// <param name="nWireInsulation">Type of insulation of wire.</param>
        /// <param name="nWireMaterial">Type of wire (copper or aluminum)</param>
        /// <param name="nInstallationMethod">Installation method.</param>
        /// <param name="nTemperature">Ambient temperature.</param>
        /// <returns>A dictionary with the wire section and the nominal section as string ordered by ascending order</returns>
        public static IDictionary<double, string> FindAvailableWireSection(double dIc, int iHotConductor,
            BRAVAFENElectricalWireInsulationType nWireInsulation, BRAVAFENElectricalWireMaterial nWireMaterial,
            BRAVAFENElectricalInstallationMethod nInstallationMethod, OFCElectricalAmbientTemperature nTemperature,
            double mainCurrentProtection)
        {
            IDictionary<double, string> mindicWiresSection;
            try
            {
                // Divides the load current by the temperature factor so it can be compared
                // directly with table capacities; e.g. 20 A with a factor of 0.8 must be matched
                // by a row of at least 25 A. The fallback factor of 1 leaves the current
                // unchanged.
                dIc = dIc / FindTemperatureFactor(nWireInsulation, nInstallationMethod, nTemperature);

                // Walks the capacity table down four nested levels, each filtered by its key
                // attribute: insulation name, installation method name, number of hot conductors
                // as text, then material name. Because every level filters a sequence, several
                // matching parents would all contribute rows.
                IEnumerable<XElement> wireInsulation =
                    _oWireConductionCapability.Elements("WireInsulation")
                        .Where(wi => wi.Attribute("key").Value == nWireInsulation.ToString());
                IEnumerable<XElement> installationMethod =
                    wireInsulation.Elements("InstallationMethod")
                        .Where(im => im.Attribute("key").Value == nInstallationMethod.ToString());
                IEnumerable<XElement> hotWires =
                    installationMethod.Elements("HotWires").Where(hw => hw.Attribute("key").Value == iHotConductor.ToString());
                IEnumerable<XElement> wireMaterial =
                    hotWires.Elements("WireMaterial")
                        .Where(wm => wm.Attribute("key").Value == nWireMaterial.ToString());
                // Keeps Ic rows whose key is at least both the corrected current and the
                // protection current.
                IEnumerable<XElement> ic =
                    wireMaterial.Elements("Ic")
                        .Where(i => double.Parse(i.Attribute("key").Value, CultureInfo.InvariantCulture) >= dIc
                            && double.Parse(i.Attribute("key").Value, CultureInfo.InvariantCulture) >= mainCurrentProtection);

                // The queries above are lazy, so all filtering and parsing run here inside the
                // try. Each row becomes a numeric section key and an mm² label; two rows with the
                // same section make ToDictionary throw, which, like a missing attribute or an
                // unparsable number, lands in the catch.
                mindicWiresSection = ic.ToDictionary(x => FromXElementToDouble(x), y => FromXElementToString(y));


            }
            catch (Exception) {
                // Any failure yields an empty dictionary rather than null, so callers may test
                // Count.
                mindicWiresSection = new Dictionary<double, string>();
            }
            return mindicWiresSection;
        }

        /// <summary>
        /// Finds the maximum current conduction cabability for a given section, installation conditions and etc.
        /// </summary>
        /// <param name="dIc">Current.</param>
        /// <param name="iHotConductor">Quantity of hot conductors.</param>
        /// <param name="nWireMaterial">Type of wire (copper or aluminum)</param>
        /// <param name="nInstallationMethod">Installation method.</param>
        /// <param name="nTemperature">Ambient temperature.</param>
        /// <returns>The maximum current conduction capability if it is found, otherwise zero</returns>
        public static double FindWireConductionCapability(double dIc, int iHotConductor,
            BRAVAFENElectricalWireInsulationType nWireInsulation, BRAVAFENElectricalWireMaterial nWireMaterial,
            BRAVAFENElectricalInstallationMethod nInstallationMethod, OFCElectricalAmbientTemperature nTemperature)
        {
            // Zero is the not-found result: it is returned when the table is missing, when no row
            // is large enough (First throws) or when any parse fails.
            double dResult = 0;
            double dTemperatureFactor;
            try
            {
                dTemperatureFactor = FindTemperatureFactor(nWireInsulation, nInstallationMethod, nTemperature);
                // The same temperature correction as in FindAvailableWireSection, applied before
                // the table is checked.
                dIc = dIc/dTemperatureFactor;
                if (_oWireConductionCapability == null)
                {
                    return dResult;
                }

                // The same four-level walk as in FindAvailableWireSection; only the current is
                // compared here, not a protection current.
                IEnumerable<XElement> wireInsulation =
                    _oWireConductionCapability.Elements("WireInsulation")
                        .Where(wi => wi.Attribute("key").Value == nWireInsulation.ToString());
                IEnumerable<XElement> installationMethod =
                    wireInsulation.Elements("InstallationMethod")
                        .Where(im => im.Attribute("key").Value == nInstallationMethod.ToString());
                IEnumerable<XElement> hotWires =
                    installationMethod.Elements("HotWires").Where(hw => hw.Attribute("key").Value == iHotConductor.ToString());
                IEnumerable<XElement> wireMaterial =
                    hotWires.Elements("WireMaterial")
                        .Where(wm => wm.Attribute("key").Value == nWireMaterial.ToString());
                IEnumerable<XElement> ic =
                    wireMaterial.Elements("Ic")
                        .Where(i => double.Parse(i.Attribute("key").Value, CultureInfo.InvariantCulture) >= dIc);
                // Takes the first row in table order whose capacity is at or above the corrected
                // current; e.g. a corrected 23 A against rows 17.5, 24 and 32 gives 24.
                XElement oWirCon = ic.First();

                // The row's key holds the capacity returned here.
                dResult = double.Parse(oWirCon.Attribute("key").Value, CultureInfo.InvariantCulture);

            }
            catch (Exception)
            {
            }

            return dResult;
        }

        /// <summary>
        /// Finds the independent circuit demand factor using the number of circuits as a parameter.
        /// </summary>
        /// <param name="iNumCircuits">Number of circuits in the panel.</param>
        /// <returns>The demand factor </returns>
        public static double FindIndependentCircuitDemandFactor(int iNumCircuits)
        {
            // A factor of 1 means no reduction. It is kept when the table is missing, when no
            // Factor row's circuits attribute equals the count, or when parsing fails.
            double dResult = 1;
            try
            {
                
                if (_oIndependentCircuitDemandFactor == null)
                {
                    return dResult;
                }
            
            // Exact match only: a count between two listed values keeps the factor 1.
            IEnumerable<XElement> factors = _oIndependentCircuitDemandFactor.Elements("Factor").Where(
                    f =>
                        int.Parse(f.Attribute("circuits").Value, CultureInfo.InvariantCulture) == iNumCircuits);
            if (factors != null && factors.Count() > 0)
            {
                XElement oFactor = factors.First();
                dResult = double.Parse(oFactor.Value, CultureInfo.InvariantCulture);
            }
            }
            catch (Exception) { }

            return dResult;
        }

        /// <summary>
        /// Finds the normal circuit demand factor usign the power of the circuit as a parameter.
        /// </summary>
        /// <param name="dPower">Circuit power in W.</param>
        /// <returns>The demand factor</returns>
        public static double FindNormalCircuitDemandFactor(double dPower)
        {
            // Starts from 1, the value returned when the table is missing, no range holds the
            // power, or parsing fails.
            double dResult = 1;
            try
            {
                if (_oNormalCircuitDemandFactor == null)
                {
                    return dResult;
                }

                // Ranges exclude minPower and include maxPower, so a power equal to a row's
                // maxPower belongs to that row. E.g. with rows 0–1000 and 1000–2000, 1000 W picks
                // the first row and 1000.5 W the second; 0 W matches neither.
                IEnumerable<XElement> factors = _oNormalCircuitDemandFactor.Elements("Factor").Where(
                    f =>
                        double.Parse(f.Attribute("minPower").Value, CultureInfo.InvariantCulture) < dPower &&
                        double.Parse(f.Attribute("maxPower").Value, CultureInfo.InvariantCulture) >= dPower);
                // When ranges overlap, the first row in table order wins.
                if (factors != null && factors.Count() > 0)
                {
                    XElement oFactor = factors.First();
                    dResult = double.Parse(oFactor.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception) { }

            return dResult;
        }

        /// <summary>
        /// Finds the grouped circuit factor usign the number of grouped circuits as a parameter.
        /// </summary>
        /// <param name="iGroupedCircuits">The number of grouped circuits.</param>
        /// <returns>The demand factor</returns>
        public static double FindGroupedCircuitsFactor(int iGroupedCircuits)
        {
            // Starts from 1, kept when the table is missing, no range holds the count, or parsing
            // fails.
            double dResult = 1;
            try
            {
                if (_oGroupedCircuitsFactor == null)
                {
                    return dResult;
                }

                // !(max < n) is the same as max >= n, so like the power table a range excludes
                // minGrouped and includes maxGrouped. E.g. rows 1–3 and 3–6 send a group of 3 to
                // the first row and 4 to the second.
                IEnumerable<XElement> factors = _oGroupedCircuitsFactor.Elements("Factor").Where(
                    f =>
                        int.Parse(f.Attribute("minGrouped").Value, CultureInfo.InvariantCulture) < iGroupedCircuits &&
                        !(int.Parse(f.Attribute("maxGrouped").Value, CultureInfo.InvariantCulture) < iGroupedCircuits));
                if (factors != null && factors.Count() > 0)
                {
                    XElement oFactor = factors.First();
                    dResult = double.Parse(oFactor.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception) { }

            return dResult;
        }

        /// <summary>
        /// Selects the Factor row by three keys: place, insulation name (held in the material
        /// attribute) and temperature. The first match is used; no match makes First throw, the
        /// factor stays 1, and the callers' division then leaves the current unchanged.
        /// </summary>
        public static double FindTemperatureFactor(BRAVAFENElectricalWireInsulationType nWireInsulation,
            BRAVAFENElectricalInstallationMethod nInstallationMethod,
            OFCElectricalAmbientTemperature nTemperature)
        {
            double dResult = 1;
            string sWireInstallationPlace = "ambient";
            // Installation method eimD is looked up under "ground"; every other method uses
            // "ambient".
            if (nInstallationMethod == BRAVAFENElectricalInstallationMethod.eimD)
            {
                sWireInstallationPlace = "ground";
            }
            try
            {
                if (_oTemperatureFactor == null)
                {
                    return dResult;
                }

                // A row matches only where the enum's numeric value equals its temp attribute.
                IEnumerable<XElement> factors =
                    _oTemperatureFactor.Elements("Factor")
                        .Where(
                            f =>
                                f.Attribute("wireInstallationPlace").Value == sWireInstallationPlace &&
                                f.Attribute("material").Value == nWireInsulation.ToString() &&
                                int.Parse(f.Attribute("temp").Value, CultureInfo.InvariantCulture) ==
                                (int)nTemperature);

                XElement oFactor = factors.First();
                dResult = double.Parse(oFactor.Value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }

            return dResult;
        }

        /// <summary>
        /// Raises dWireSection in place to the minimum listed for the circuit type and never lowers
        /// it. A missing table, no row for the type, a non-positive minimum or a parse failure
        /// leave it unchanged. E.g. 1.5 with a minimum of 2.5 becomes 2.5, while 4 stays 4.
        /// </summary>
        public static void FindMinimumSection(OFCElectricalCircuitType nCircuitType, ref double dWireSection)
        {
            try
            {
                if (_oMinimumSection == null)
                {
                    return;
                }

                IEnumerable<XElement> minimumSection =
                    _oMinimumSection.Elements("Section")
                        .Where(
                            f =>
                                f.Attribute("circuitType").Value == nCircuitType.ToString());

                if (minimumSection != null && minimumSection.Count() > 0)
                {
                    // Only the first Section row for the circuit type is considered.
                    XElement minimum = minimumSection.First();
                    var mimValue = double.Parse(minimum.Value, CultureInfo.InvariantCulture);

                    // The mimValue > 0 test lets a row of zero mean that the type has no minimum.
                    if (dWireSection < mimValue && mimValue > 0)
                        dWireSection = double.Parse(minimum.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Navigates to the ConductorType with that name, then to the Section whose nominal value
        /// equals nominalSection exactly, then to the first Dimension whose type flags share at
        /// least one bit with conductorDimensionType. Both outputs come from that one Dimension
        /// element; if any level is missing, First throws and both outputs are set to 0 together.
        /// </summary>
        public static void FindConductorDimension(string conductorType, double nominalSection,
            OFCConductorDimensionType conductorDimensionType, ref double externalDiameter, ref double totalArea)
        {
            try
            {
                var conductorXml = _oConductorDimension
                    .Elements("ConductorType").Where(f => f.Attribute("name").Value == conductorType)
                    .First()
                    .Elements("Section").Where(f => double.Parse(f.Attribute("nominal").Value, CultureInfo.InvariantCulture) == nominalSection)
                    .First()
                    .Elements("Dimension").Where(f => (int.Parse(f.Attribute("type").Value, CultureInfo.InvariantCulture) &
                    (int)conductorDimensionType) > 0).First();

                // Attributes with a name yields at most one attribute, so First throws when it is
                // absent, and both outputs become 0.
                externalDiameter = double.Parse((from f in conductorXml.Attributes("externalDiameter")
                                                 select f).First().Value, CultureInfo.InvariantCulture);
                totalArea = double.Parse((from f in conductorXml.Attributes("totalArea")
                                          select f).First().Value, CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {

                externalDiameter = 0;
                totalArea = 0;
            }
        }

        /// <summary>
        /// Uses the name of the first ConductorType in document order and accepts a Dimension
        /// carrying either the external-diameter or the total-area flag.
        /// </summary>
        public static void FindFirstConductorDimension(double nominalSection, ref double externalDiameter,
            ref double totalArea)
        {
            try
            {
                // An empty table, or a first ConductorType without a name attribute, throws here
                // and sets both outputs to 0.
                var ctype = (from f in _oConductorDimension.Elements("ConductorType") select f.Attribute("name")).First().Value;

                // FindConductorDimension catches its own failures, so the outer catch only covers
                // the lookup of the type name.
                FindConductorDimension(ctype, nominalSection, OFCConductorDimensionType.olfExternalDiameter | OFCConductorDimensionType.olfTotalArea, ref externalDiameter, ref totalArea);

            }
            catch (Exception ex)
            {

                externalDiameter = 0;
                totalArea = 0;
            }
        }

        /// <summary>
        /// Picks the usefulArea column by cable count, then takes the first ReferenceValue, in
        /// table order, whose value in that column is at least the required area, and copies its
        /// columns into a new OFCReferenceThread.
        /// </summary>
        public static OFCReferenceThread FindReferenceThread(double usefulArea, int numberOfCables)
        {
            OFCReferenceThread rslt;
            
            var atribute  = "usefulArea";
            // The three branches cover every int: counts of 1 or fewer use usefulArea1, exactly 2
            // uses usefulArea2, and 3 or more use usefulArea3.
            if (numberOfCables <= 1)
            {
                atribute += "1";
            }
            else if (numberOfCables == 2)
            {
                atribute += "2";
            }
            else if (numberOfCables >= 3)
            {
                atribute += "3";
            }
            try
            {
                // If no row is large enough, or any attribute is missing, the exception is caught
                // and a new OFCReferenceThread is returned with none of these properties set here.
                var referenceValue =
                   _oReferenceThread
                       .Elements("ReferenceValue")
                       .Where(f => double.Parse(f.Attribute(atribute).Value, CultureInfo.InvariantCulture) >= usefulArea)
                       .First();

                // UsefulArea records only the column chosen for the cable count, not the other
                // two.
                rslt = new OFCReferenceThread
                {
                    Value = double.Parse(referenceValue.Attribute("value").Value, CultureInfo.InvariantCulture),
                    NominalValue = referenceValue.Attribute("nominalValue").Value,
                    DiameterNominal = referenceValue.Attribute("diameterNominal").Value,
                    ExternalDiameter = double.Parse(referenceValue.Attribute("externalDiameter").Value, CultureInfo.InvariantCulture),
                    InternalDiameter = double.Parse(referenceValue.Attribute("internalDiameter").Value, CultureInfo.InvariantCulture),
                    Thickness = double.Parse(referenceValue.Attribute("thickness").Value, CultureInfo.InvariantCulture),
                    TotalArea = double.Parse(referenceValue.Attribute("totalArea").Value, CultureInfo.InvariantCulture),
                    UsefulArea = double.Parse(referenceValue.Attribute(atribute).Value, CultureInfo.InvariantCulture)
                };
            }
            catch (Exception)
            {
                rslt = new OFCReferenceThread();
            }
            return rslt;
        }

        /// <summary>
        /// Maps each ReferenceValue's value attribute text to its nominalValue; the keys stay as
        /// raw attribute strings and are not parsed.
        /// </summary>
        public static Dictionary<string, string> GetDiametersOfConduit()
        {
            var rslt = new Dictionary<string, string>();
            try
            {
                var referenceValues =
                    from f in _oReferenceThread.Elements("ReferenceValue")
                    select f;
                foreach (var diameterDrawn in referenceValues)
                {
                    // A repeated value text makes Add throw.
                    rslt.Add(diameterDrawn.Attribute("value").Value, diameterDrawn.Attribute("nominalValue").Value);
                }
            }
            catch (Exception)
            {
                // On any failure the result is null, not a partial dictionary, so callers must
                // check for null.
                rslt = null;
            }


            return rslt;
        }

        //****************************************************
        // Retorna o valor do nominalValue do conduti baseado no 
        // valor da tubulacao 
        // Ex: usar (anyDiametro=35.0) = "1.1/4 in" 
        //***************************************************
        public static string GetNominalValueDiameterOfConduit(double dDiameter)
        {
            // Scans the rows in table order, and the first whose value parses to exactly dDiameter
            // wins, by exact double equality. There is no try block, so a missing attribute, an
            // unparsable value or a null table throws to the caller.
            string sValue;
            var referenceValues =
                from f in _oReferenceThread.Elements("ReferenceValue")
                select f;
            foreach (var diameterDrawn in referenceValues)
            {
                sValue = diameterDrawn.Attribute("value").Value;
                if (double.Parse(sValue, CultureInfo.InvariantCulture) == dDiameter)
                {
                    return diameterDrawn.Attribute("nominalValue").Value;
                }
            }

            // No match returns an empty string.
            return string.Empty;
        }

        //****************************************************
        // Retorna O valor do Diametro correspondente ao valor do 
        // nominalValue do conduti baseado no parametro
        // Ex: Se usar (1.1/4in) Vai retornar 35,0 
        //***************************************************
        public static double GetValueDiameterOfConduit(string sNominalDiameter)
        {
            // Reverse of GetNominalValueDiameterOfConduit: string.CompareTo is culture-sensitive,
            // and a result of 0 counts as a match. The first matching row's value is parsed and
            // returned; as in the previous lookup, exceptions are not caught.
            string sValue;
            var referenceValues =
                from f in _oReferenceThread.Elements("ReferenceValue")
                select f;
            foreach (var diameterDrawn in referenceValues)
            {
                if (diameterDrawn.Attribute("nominalValue").Value.CompareTo(sNominalDiameter) == 0)
                {
                    sValue = diameterDrawn.Attribute("value").Value;
                    return double.Parse(sValue, CultureInfo.InvariantCulture);
                }
            }

            // -1 signals that no nominal value matched.
            return -1;
        }

        public static IList<OFCElectricalPanelSwitch> FindAvailableCurrentPower(double lowerLimit, OFCElectricalPanelSwitch panelSwitch)
        {
            IList<OFCElectricalPanelSwitch> rslt;
            try
            {
                var ll =
                    _oCurrentPowerList.Elements("CurrentPower")
                        .Where(f => double.Parse(f.Attribute("value").Value, CultureInfo.InvariantCulture) >= lowerLimit)
                        .Select(f => FromXElementToI(f, panelSwitch));
                // ToList runs the lazy query inside the try, so a parse failure or a missing table
                // returns an empty list instead of throwing.
                rslt = ll.ToList();

            }
            catch (Exception)
            {
                rslt = new List<OFCElectricalPanelSwitch>();
            }
            return rslt;
        }

        /// <summary>
        /// Runs two passes. The first sets every circuit's Owner to the panel that lists it and
        /// records, for each entity id, the first panel-type circuit with exactly one entity; later
        /// circuits with the same id are ignored. The second pass gives each panel whose Id is one
        /// of those entity ids that circuit as its Owner. Panels with no such circuit keep whatever
        /// Owner they already had.
        /// </summary>
        public static void SetPanelAndCircuitOwner(IList<OFCElectricalPanel> lstPanels)
        {
            IDictionary<ObjectId, OFCElectricalPanelCircuit> dicPanels = new Dictionary<ObjectId, OFCElectricalPanelCircuit>();


            foreach (var panel in lstPanels)
            {
                foreach (var circuit in panel.Circuits)
                {
                    circuit.Owner = panel;
                    // Only panel-type circuits with a single entity take part, so that entity can
                    // be read as the id of one panel.
                    if (circuit.Type == OFCElectricalCircuitType.ectPanel && circuit.Entities.Count == 1)
                    {
                        var id = circuit.Entities[0];
                        if (!dicPanels.ContainsKey(id))
                        {
                            dicPanels.Add(id, circuit);
                        }
                    }
                }
            }

            // Runs after all circuits are collected, so a panel listed before the circuit that
            // names it is still linked.
            foreach (ObjectId id in dicPanels.Keys)
            {
                foreach (var electricalPanel in lstPanels)
                {
                    if (electricalPanel.Id == id)
                    {
                        electricalPanel.Owner = dicPanels[id];
                        // The break stops at the first panel with a matching Id, so only that one
                        // is assigned.
                        break;
                    }
                }

            }

        }

        /// <summary>
        /// Method to find the ground wire section based on the phase wire section given 
        /// </summary>
        /// <param name="phaseWireSection">Phase wire section given</param>
        /// <returns>Found result value</returns>
        public static double FindGroundWireSection(double phaseWireSection)
        {
            // Defaults to the phase section, so with no table, no exact phaseSection match or a
            // parse failure, the ground wire equals the phase wire.
            double dResult = phaseWireSection;
            try
            {
                if (_oGroundSection == null)
                {
                    return dResult;
                }

                IEnumerable<XElement> factors = _oGroundSection.Elements("Section").Where(
                    sec =>
                        double.Parse(sec.Attribute("phaseSection").Value, CultureInfo.InvariantCulture) == phaseWireSection);
                // On a match, the first row's element text is parsed as the ground section.
                if (factors != null && factors.Count() > 0)
                {
                    XElement oFactor = factors.First();
                    dResult = double.Parse(oFactor.Value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception) { }

            return dResult;
        }
        #endregion

        #region private delegates
        /// <summary>
        /// Used by FindAvailableCurrentPower: nominalValue gives the display label and value gives
        /// the numeric current of the row.
        /// </summary>
        private static OFCElectricalPanelSwitch FromXElementToI(XElement xelement, OFCElectricalPanelSwitch oldPanelSwitch)
        {
            return new OFCElectricalPanelSwitch(oldPanelSwitch)
            {
                NominalI = xelement.Attribute("nominalValue").Value,
                I = double.Parse(xelement.Attribute("value").Value, CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Numeric dictionary key in FindAvailableWireSection: the Ic row's WireSection child,
        /// parsed with the invariant culture so a dot is always the decimal separator.
        /// </summary>
        private static double FromXElementToDouble(XElement xElement)
        {
            return double.Parse(xElement.Element("WireSection").Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Label text: the same WireSection text, unparsed, with " mm²" appended; e.g. 2.5 becomes
        /// "2.5 mm²".
        /// </summary>
        private static string FromXElementToString(XElement xElement)
        {
            return xElement.Element("WireSection").Value + " mm²";
        }
        #endregion
    }
}
