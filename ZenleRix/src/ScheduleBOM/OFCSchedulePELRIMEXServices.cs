/*
 * Holds public static delegate slots through which callers run free-mode checks and catalog,
 * manufacturer and typical-description lookups, with each result passed back through an out
 * parameter.
 */
using System.Xml.XPath;


namespace ZenleRix.ScheduleBOM
{
    public class OFCSchedulePELRIMEXServices
    {
        public delegate void CheckIsFreeAndReportMessage(out bool ret);
        public delegate void IsProductInFreeMode(out bool ret);
        public delegate void GetCatalogIdentifier(string sAuthorGUID, string sLibGUID, out string catIdentifier);
        public delegate void GetManufacturerIdentifier(string sAuthorGUID, out string manufIdentifier);
        public delegate void GetTypicalDescription(string sTypicalID, string sAuthorGUID, string sLibraryGUID, out string typDescription);

        /// <summary>
        /// Each field stays null until assigned, and invoking it while null throws
        /// NullReferenceException, so it must be set before first use.
        /// </summary>
        public static CheckIsFreeAndReportMessage DoCheckIsFreeAndReportMessage;
        public static IsProductInFreeMode DoIsProductInFreeMode;
        public static GetCatalogIdentifier DoGetCatalogIdentifier;
        public static GetManufacturerIdentifier DoGetManufacturerIdentifier;
        public static GetTypicalDescription DoGetTypicalDescription;
    }
}
