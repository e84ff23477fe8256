/*
 * Loads and saves the sewage disposal calculation as XML in Config.xml, next to the executing
 * assembly. Both directions register the same concrete contribution, geometry and opening types,
 * so the serializer can handle the derived classes held in base-typed members. Loading falls back
 * to a new default SewageDisposalCalc when the file is missing, deserializes to null or throws
 * inside the try. Saving overwrites the file without any fallback.
 */
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal
{
    public class OFCSewageDisposalService
    { 
        /// <summary>
        /// Signature for a handler that writes a document name back into the caller's variable
        /// through the ref parameter. OnCurrentDocName holds the subscribed handler.
        /// </summary>
        public delegate void CurrentDocName(ref string sDocName);
        public static CurrentDocName OnCurrentDocName;

        public static SewageDisposalCalc GetModelCalc()
        {
            
            XmlSerializer ser;
            ser = new XmlSerializer(typeof(SewageDisposalCalc));

            //Get the dll path + the name of the file to read.
            string sFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The same path is built in SaveModelCalc, so the two methods read and write the same
            // file.
            sFilePath = Path.Combine(sFilePath, "Config.xml");

            if (File.Exists(sFilePath))
            {
                //Instantiate the serializer with the class type.
                List<Type> lstType = new List<Type>();
                // Without these types, derived instances stored in base-typed members could not be
                // mapped to or from XML. A new subclass must be added here and in SaveModelCalc.
                lstType.Add(typeof(ConstructionEvictionsContribution));
                lstType.Add(typeof(ConsumptionEvictionsContribution));
                lstType.Add(typeof(SepticTankCylindricalGeometry));
                lstType.Add(typeof(SepticTankPrismaticGeometry));
                lstType.Add(typeof(CircularSepticTankOpening));
                lstType.Add(typeof(RectangularSepticTankOpening));


                ser = new XmlSerializer(typeof(SewageDisposalCalc), lstType.ToArray());

                //The XmlSerializer will parse the xml archive and fill the calculation with the required values
                using (FileStream fs = new FileStream(sFilePath, FileMode.Open))
                {
                    // Deserialization errors are caught and replaced by a default calculation.
                    // Errors raised while opening the stream, before this try, still reach the
                    // caller.
                    try
                    {
                        SewageDisposalCalc oResult = (SewageDisposalCalc)ser.Deserialize(fs);
                        if (oResult != null)
                        {
                            return oResult;
                        }
                        else
                        {
                            return new SewageDisposalCalc();
                        }
                        
                    }
                    catch (Exception)
                    {
                        return new SewageDisposalCalc();
                    }
                    
                }
            }
            else
            {
                return new SewageDisposalCalc();
            }
        }
        public static void SaveModelCalc(SewageDisposalCalc objToSave)
        {
            XmlSerializer ser;
            ser = new XmlSerializer(typeof(SewageDisposalCalc));

            //Get the dll path + the name of the file to write.
            string sFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            sFilePath = Path.Combine(sFilePath, "Config.xml");

            //Instantiate the XmlSerializer class with the objToSave class type.
            List<Type> lstType = new List<Type>();
            // This list must stay in step with the one in GetModelCalc, so that a saved file can
            // be read back.
            lstType.Add(typeof(ConstructionEvictionsContribution));
            lstType.Add(typeof(ConsumptionEvictionsContribution));
            lstType.Add(typeof(SepticTankCylindricalGeometry));
            lstType.Add(typeof(SepticTankPrismaticGeometry));
            lstType.Add(typeof(CircularSepticTankOpening));
            lstType.Add(typeof(RectangularSepticTankOpening));


            ser = new XmlSerializer(typeof(SewageDisposalCalc), lstType.ToArray());

            // FileMode.Create truncates or creates Config.xml. Any serializer or I/O exception
            // propagates to the caller.
            using (FileStream fs = new FileStream(sFilePath, FileMode.Create))
            {
                //Serialize the archive.
                ser.Serialize(fs, objToSave);
                fs.Close();
            }
        }
    }
}
