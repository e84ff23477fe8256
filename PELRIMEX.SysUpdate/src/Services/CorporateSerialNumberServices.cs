/*
 * Activates a product with a corporate serial number read from SerialNumbers.xml in the default
 * roaming path. ActiveCorporateLicence loads every serial through the XML DAO, keeps those whose
 * product seed matches, and tries each against the activation service until one reports ACTIVATED.
 * That result replaces the caller's activation data and is recorded through
 * ClientInformationManager; otherwise ErrorResult is returned.
 */
namespace PELRIMEX.SysUpdate.Services {
    internal class CorporateSerialNumberServices : Requirements.R_RALMETEC2014_3492 {
        #region Const

        const string CONST_S_XML_SERIALS_PATH = "SerialNumbers.xml";

        #endregion

        #region Constructors

        public CorporateSerialNumberServices() {            
            // The file path is worked out once here, so this instance keeps reading the same file.
            _objSerialNumberDAO=new Serial.XmlDAOCorporateSerialNumber(System.IO.Path.Combine(PELRIMEXUpdateManager.GetDefaultRoamingPath(), CONST_S_XML_SERIALS_PATH));
        }

        #endregion

        #region Public Methods

        private void LoadSerialNumbers(System.Collections.Generic.ICollection<Serial.ISerialNumber> lstSerialNumbers) {
            _objSerialNumberDAO.LoadSerialNumbers(lstSerialNumbers);
        }

        /// <summary>
        /// objData is replaced only on success; on ErrorResult the caller's data is left as it was.
        /// Serials are tried in file order, so with two matching entries where the first is
        /// rejected, the second decides the result.
        /// </summary>
        public Interface.PELRIMEXActivatorResult ActiveCorporateLicence(ref PELRIMEXActivationDataVO objData, string sProductSeed) {

            System.Collections.Generic.List<Serial.ISerialNumber> lstCorporateSerials = new System.Collections.Generic.List<Serial.ISerialNumber>();
            LoadSerialNumbers(lstCorporateSerials);
            foreach (Serial.ISerialNumber objSerialNumber in lstCorporateSerials) {
                //if this serial number is not for this product, continue
                if (!objSerialNumber.ProductSeed.Equals(sProductSeed)) {
                    continue;
                }

                //try to activate product with serial number
                try {
                    // Each attempt works on fresh data, so a rejected serial leaves nothing
                    // behind.
                    PELRIMEXActivationDataVO objInternalData = new PELRIMEXActivationDataVO(objSerialNumber.ProductSeed);
                    objInternalData.SerialNumber = objSerialNumber.Number;

                    // Request codes are filled in before the service call, whose outcome is then
                    // read back from objInternalData.Result.
                    PELRIMEXUpdateManager.FillRequestCodes(objInternalData);
                    ServiceManager.CurrentInstance.TryToActivateProduct(objInternalData);

                    // Any status other than ACTIVATED moves on to the next matching serial.
                    if (objInternalData.Result.ActivateStatus != OFCActivationStatus.ACTIVATED) {
                        continue;
                    }

                    //Keep the program version and trial days of the previous activation data
                    objInternalData.ProductVersion = objData.ProductVersion;
                    objInternalData.SetTrialDaysLeft(objData.TrialDaysLeft);
                    objInternalData.VerifyAndInitializeUsedDates();

                    //Enregistrement des Valeurs pour le Produits sélectionné
                    objData = objInternalData;
                    ClientInformationManager.SetSerialNumberToInstallIniFile(objData.ProductSeed, objData.SerialNumber);
                    ClientInformationManager.SetActivatiorResultForToday(objData.ProductSeed, PELRIMEX.SysUpdate.Interface.PELRIMEXActivatorResult.ProfessionalProductResult);
                    return PELRIMEX.SysUpdate.Interface.PELRIMEXActivatorResult.ProfessionalProductResult;
                } catch (System.Exception) {
                    continue;
                }
            }

            return PELRIMEX.SysUpdate.Interface.PELRIMEXActivatorResult.ErrorResult;

        }

        #endregion

        #region Fields

        Serial.ICorporateSerialNumberDAO _objSerialNumberDAO;

        #endregion
    }
}
