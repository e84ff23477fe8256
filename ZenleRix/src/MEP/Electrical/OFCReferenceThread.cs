/*
 * Holds one reference record of eight independent values, two strings and six numbers, each read
 * and written through a plain property with no checks or derived values.
 */
using System.Windows;
using System.Data.SqlClient;
using PELRIMEX.Controller.Interface;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// Nothing ties the fields together, so changing ExternalDiameter, InternalDiameter or
    /// Thickness leaves TotalArea and UsefulArea as they were, and whoever fills the object must
    /// keep them consistent.
    /// </summary>
    public class OFCReferenceThread
    {
        private double value;
        private string nominalValue;
        private string diameterNominal;
        private double externalDiameter;
        private double internalDiameter;
        private double thickness;
        private double totalArea;
        private double usefulArea;

        /// <summary>
        /// Every number starts at zero and both strings at string.Empty, so a fresh instance reads
        /// empty text rather than null until a setter assigns null.
        /// </summary>
        public OFCReferenceThread()
        {
            value = 0;
            nominalValue = string.Empty;
            diameterNominal = string.Empty;
            externalDiameter = 0;
            internalDiameter = 0;
            thickness = 0;
            totalArea = 0;
            usefulArea = 0;
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                // The field shares its name with the setter's implicit parameter, so this. is what
                // makes the field the target; without it the parameter is assigned to itself and
                // the field stays 0.
                this.value = value;
            }
        }

        public string NominalValue
        {
            get
            {
                return nominalValue;
            }
            set
            {
                nominalValue = value;
            }
        }

        public string DiameterNominal
        {
            get
            {
                return diameterNominal;
            }
            set
            {
                diameterNominal = value;
            }
        }

        public double ExternalDiameter
        {
            get
            {
                return externalDiameter;
            }
            set
            {
                externalDiameter = value;
            }
        }

        public double InternalDiameter
        {
            get
            {
                return internalDiameter;
            }
            set
            {
                internalDiameter = value;
            }
        }

        public double Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                thickness = value;
            }
        }

        /// <summary>
        /// Stored as given, not computed from the diameters.
        /// </summary>
        public double TotalArea
        {
            get
            {
                return totalArea;
            }
            set
            {
                totalArea = value;
            }
        }

        public double UsefulArea
        {
            get
            {
                return usefulArea;
            }
            set
            {
                usefulArea = value;
            }
        }
    }

}
