// Stand-in for the report viewer's local report: the report definition (RDL/RDLC XML) it reads its
// parameters and data set names from, the parameter values set and the data sources bound.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public class LocalReport
    {
        private readonly Dictionary<string, string[]> _dicParameterValues = new Dictionary<string, string[]>();

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportPath { get; set; }

        public bool EnableHyperlinks { get; set; }

        public bool EnableExternalImages { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        private XElement ReadDefinition()
        {
            return XDocument.Load(ReportPath).Root;
        }

        /// <summary>
        /// The report's declared parameters (ReportParameters/ReportParameter), with the values set.
        /// </summary>
        public ReportParameterInfoCollection GetParameters()
        {
            List<ReportParameterInfo> lstInfos = new List<ReportParameterInfo>();
            foreach (XElement objParameter in ReadDefinition().Descendants().Where(objElement => objElement.Name.LocalName == "ReportParameter"))
            {
                string sName = (string)objParameter.Attribute("Name");
                string[] arrValues;
                _dicParameterValues.TryGetValue(sName, out arrValues);
                lstInfos.Add(new ReportParameterInfo(sName, arrValues ?? new string[0]));
            }
            return new ReportParameterInfoCollection(lstInfos);
        }

        public void SetParameters(IEnumerable<ReportParameter> objParameters)
        {
            foreach (ReportParameter objParameter in objParameters)
            {
                // A name the report doesn't declare is kept here without complaint, unlike the
                // report viewer, which throws when a parameter not defined in the report is set.
                _dicParameterValues[objParameter.Name] = objParameter.Values.ToArray();
            }
        }

        /// <summary>
        /// The names of the report's data sets (DataSets/DataSet), in order.
        /// </summary>
        public IList<string> GetDataSourceNames()
        {
            return ReadDefinition().Descendants().Where(objElement => objElement.Name.LocalName == "DataSet")
                .Select(objElement => (string)objElement.Attribute("Name")).ToList();
        }
    }

    public class ReportParameter
    {
        public ReportParameter(string sName, string sValue)
        {
            Name = sName;
            Values = new List<string> { sValue };
        }

        public string Name { get; set; }

        public List<string> Values { get; private set; }
    }

    public class ReportParameterInfo
    {
        internal ReportParameterInfo(string sName, IList<string> lstValues)
        {
            Name = sName;
            Values = new ReadOnlyCollection<string>(lstValues);
        }

        public string Name { get; private set; }

        public IList<string> Values { get; private set; }
    }

    public class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        internal ReportParameterInfoCollection(IList<ReportParameterInfo> lstInfos)
            : base(lstInfos)
        {
        }
    }

    public class ReportDataSource
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }
}
