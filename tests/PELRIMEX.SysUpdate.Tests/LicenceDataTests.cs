using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.SysUpdate.Serial;
using Xunit;

namespace PELRIMEX.SysUpdate.Tests
{
    public class LicenceDataTests
    {
        [Fact]
        public void SerialNumberMustBeThreeDigitsHyphenEightDigits()
        {
            Assert.True(ClientInformationManager.IsSerialNumberValid(" 123-45678901 "));
            Assert.False(ClientInformationManager.IsSerialNumberValid("123-4567890"));
            Assert.False(ClientInformationManager.IsSerialNumberValid("1234-5678901"));
            Assert.False(ClientInformationManager.IsSerialNumberValid("123-4567890A"));

            string sSeed = Licence.NewSeed(30);
            Assert.Throws<Exception>(() => ClientInformationManager.SetSerialNumberToInstallIniFile(sSeed, "12-345678901"));
            Assert.Equal("", ClientInformationManager.GetSerialNumberFromInstallIniFile(sSeed));
            ClientInformationManager.SetSerialNumberToInstallIniFile(sSeed, "987-65432109");
            Assert.Equal("987-65432109", PELRIMEXUpdateManager.GetCurrentSerialNumber(sSeed));
        }

        /// <summary>
        /// Entries are read in file order, blank ones skipped; an entry without a seed ends the
        /// reading and keeps what was read.
        /// </summary>
        [Fact]
        public void CorporateSerialListIsReadInOrderUpToABrokenEntry()
        {
            string sFile = Path.GetTempFileName();
            File.WriteAllText(sFile, "<serialnumbers>" +
                "<serialnumber number=\"111-11111111\" pseed=\"71\"/>" +
                "<serialnumber number=\" \" pseed=\"71\"/>" +
                "<serialnumber number=\"222-22222222\" pseed=\"72\"/>" +
                "<serialnumber number=\"333-33333333\"/>" +
                "<serialnumber number=\"444-44444444\" pseed=\"71\"/>" +
                "</serialnumbers>");
            List<ISerialNumber> lstSerials = new List<ISerialNumber>();

            new XmlDAOCorporateSerialNumber(sFile).LoadSerialNumbers(lstSerials);
            File.Delete(sFile);

            Assert.Equal(new[] { "111-11111111/71", "222-22222222/72" }, lstSerials.ConvertAll(objSerial => objSerial.Number + "/" + objSerial.ProductSeed));
            new XmlDAOCorporateSerialNumber(sFile).LoadSerialNumbers(lstSerials);
            Assert.Equal(2, lstSerials.Count);
        }

        /// <summary>
        /// Each slot holds the stamp of one day of use; only a stamp other than today's in the
        /// latest slot counts a new day, and past the last slot the trial is over.
        /// </summary>
        [Fact]
        public void TrialDaysUsedAndLeftComeFromTheStoredStamps()
        {
            string sSeed = Licence.NewSeed(5);
            PELRIMEXActivationDataVO objData = new PELRIMEXActivationDataVO(sSeed);

            Assert.Throws<TrialSystemException>(() => objData.CheckProgramCanBeUsed());
            Assert.Throws<TrialSystemException>(() => objData.CheckProgramCanBeUsed());
            Assert.Equal(0, objData.NumberOfDaysUsed);
            Assert.Equal(5, objData.TrialDaysLeft);

            // Stamps of other days, as a copy from the backup gives them, with the backup made alike.
            objData.SetRegisteredDate("day1-day2----");
            ClientInformationManager.CreateBackupFile(objData);
            Assert.Throws<TrialSystemException>(() => objData.CheckProgramCanBeUsed());
            Assert.Equal(3, objData.NumberOfDaysUsed);
            Assert.Equal(2, objData.TrialDaysLeft);
            Assert.StartsWith("day1-day2--", objData.RegisteredDates);

            objData.SetRegisteredDate("day1-day2-day3-day4-day5-");
            ClientInformationManager.CreateBackupFile(objData);
            Assert.Throws<FreeSystemException>(() => objData.CheckProgramCanBeUsed());
            Assert.Equal(5, objData.NumberOfDaysUsed);
            Assert.Equal(0, objData.TrialDaysLeft);
        }

        /// <summary>
        /// Stamps changed in the record but not in its backup are taken for tampering: a warning,
        /// and the trial ends.
        /// </summary>
        [Fact]
        public void RecordThatDiffersFromItsBackupEndsTheTrial()
        {
            string sSeed = Licence.NewSeed(5);
            PELRIMEXActivationDataVO objData = new PELRIMEXActivationDataVO(sSeed);
            Assert.Throws<TrialSystemException>(() => objData.CheckProgramCanBeUsed());
            string sWarning = null;
            Licence.WhileShown(objForm => { sWarning = objForm.Text; objForm.Close(); return true; });

            objData.SetRegisteredDate("day1----");

            Assert.Throws<FreeSystemException>(() => objData.CheckProgramCanBeUsed());
            Assert.Equal(Properties.Resources.msgValidationErrorCaption, sWarning);
            Assert.Equal(0, objData.TrialDaysLeft);
        }
    }
}
