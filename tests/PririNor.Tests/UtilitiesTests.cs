/*
 * Tests a set of utilities through their public calls: the Rijndael and simple encrypters' round
 * trips, the imperial and decimal unit formatters and parsers, the text-file logger, and the field
 * validator's collected message. Each test builds its own objects and checks their output against
 * exact expected strings or numbers. The unit tests first switch the thread to the invariant
 * culture so that separators match those strings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using PelreNor.Utilities.Logger;
using PelreNor.Utilities.Math;
using PririNor.Utilities;
using Xunit;

namespace PririNor.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void EncryptersRoundTrip()
        {
            // The text mixes accented characters and is long enough to span several cipher blocks,
            // so the round trip covers multi-byte characters and more than one block.
            string sText = "Açaí, 1 234 e mais um texto longo para vários blocos de cifra: 0123456789";

            string sCipher = GSRijndaelEncrypter.Encrypt(sText);
            Assert.NotEqual(sText, sCipher);
            Assert.Equal(sText, GSRijndaelEncrypter.Decrypt(sCipher));
            // A custom key must decrypt its own output. The next line checks that the custom key's
            // ciphertext differs from the default key's ciphertext for the same text.
            Assert.Equal(sText, GSRijndaelEncrypter.Decrypt(GSRijndaelEncrypter.Encrypt(sText, "other key"), "other key"));
            Assert.NotEqual(sCipher, GSRijndaelEncrypter.Encrypt(sText, "other key"));

            string sSimple = GSSimpleEncrypter.Encrypt("password");
            Assert.NotEqual("password", sSimple);
            Assert.Equal("password", GSSimpleEncrypter.Decrypt(sSimple));
            // The simple encrypter also takes an optional key, passed here as the string "19".
            Assert.Equal("password", GSSimpleEncrypter.Decrypt(GSSimpleEncrypter.Encrypt("password", "19"), "19"));
        }

        [Fact]
        public void ImperialUnitFormatsAndParsesFeetAndInches()
        {
            // The thread culture stays invariant after this test, which fixes '.' as the decimal
            // mark and ',' as the grouping mark in the expected strings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            OFCIUnit objUnit = new BRAVAFENImperialUnit();

            // 27.375 inches is 2 feet (24) plus 3 3/8 inches. The fraction is printed in reduced
            // form, as in 1/2. 10.001 is printed as a whole 10 inches.
            Assert.Equal("2'-3 3/8\"", objUnit.GetRepresentation(27.375, 3));
            Assert.Equal("1/2\"", objUnit.GetRepresentation(0.5, 2));
            Assert.Equal("10\"", objUnit.GetRepresentation(10.001, 2));

            // Parsing adds feet × 12, inches and the fraction: 2×12 + 3 + 0.375 = 27.375. A
            // leading minus applies to the whole value (-(12+6) = -18). A bare fraction is read as
            // inches, and feet alone give 24.
            Assert.Equal(27.375, objUnit.GetValue("2'-3 3/8\""));
            Assert.Equal(-18, objUnit.GetValue("-1'-6\""));
            Assert.Equal(0.375, objUnit.GetValue("3/8"));
            Assert.Equal(24, objUnit.GetValue("2'"));
            // A second feet mark throws ArgumentException; text after the inch mark throws
            // FormatException.
            Assert.Throws<ArgumentException>(() => objUnit.GetValue("1'-2'-3\""));
            Assert.Throws<FormatException>(() => objUnit.GetValue("3\"4"));
        }

        [Fact]
        public void ImperialUnitFormatsANegativeValueWithItsFraction()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            OFCIUnit objUnit = new BRAVAFENImperialUnit();

            // The sign goes before the whole number, and a value under one inch prints only the
            // signed fraction. The last line checks that -18.5 survives formatting and parsing
            // back.
            Assert.Equal("-1 1/2\"", objUnit.GetRepresentation(-1.5, 2));
            Assert.Equal("-3/8\"", objUnit.GetRepresentation(-0.375, 3));
            Assert.Equal(-18.5, objUnit.GetValue(objUnit.GetRepresentation(-18.5, 2)));
        }

        [Fact]
        public void DecimalUnitFormatsAndParses()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            OFCIUnit objUnit = new BRAVAFENDecimalUnit();

            // The second argument is the count of decimal places: 1234.567 rounds to 1,234.57 with
            // grouping, and 0.1 is padded to ten decimals.
            Assert.Equal("1,234.57", objUnit.GetRepresentation(1234.567, 2));
            Assert.Equal("0.1000000000", objUnit.GetRepresentation(0.1, 10));
            Assert.Equal(1234.5, objUnit.GetValue("1234.5"));
        }

        [Fact]
        public void TextFileLoggerWritesMessagesAndErrors()
        {
            // A GUID in the name gives each run its own log file.
            string sFile = Path.Combine(Path.GetTempPath(), "pririnor-log-" + Guid.NewGuid() + ".txt");
            OFCILogger objLogger = new BRAVAFENTextFileLogger(sFile);
            try
            {
                objLogger.LogMessage("started");
                objLogger.LogError("E42", new InvalidOperationException("outer", new ArgumentException("inner")), "while testing");

                string sText = "";
                // The loop polls up to 50 times at 100 ms (about 5 seconds) until both the message
                // and the error's end marker appear, so the test does not assume the log is
                // written by the time the calls return.
                for (int i = 0; i < 50 && !(sText.Contains("started") && sText.Contains("ERROR LOG END")); i++)
                {
                    Thread.Sleep(100);
                    using (StreamReader objReader = new StreamReader(objLogger.GetLogFile()))
                        sText = objReader.ReadToEnd();
                }
                Assert.Contains(": started", sText);
                // The expected error block uses CRLF line breaks between the error id, the start
                // marker and the extra text.
                Assert.Contains("Error ID - E42\r\nERROR LOG START\r\nwhile testing", sText);
                Assert.Contains("Message: outer", sText);
                Assert.Contains("INNER ERROR START", sText);
                Assert.Contains("Message: inner", sText);

                // CleanLogFile empties the file but leaves it in place, so its length is 0.
                objLogger.CleanLogFile();
                Assert.Equal(0, new FileInfo(sFile).Length);
            }
            finally
            {
                // DeleteLogFile runs even when an assertion fails, and the check after the finally
                // block confirms the file is removed.
                objLogger.DeleteLogFile();
            }
            Assert.False(File.Exists(sFile));
        }

        [Fact]
        public void ValidatorReportsEachBrokenRule()
        {
            // All these inputs pass: "Rui" fits 10 characters, 40 is within 120, 1980-02-29 is a
            // real leap day and the two passwords match.
            GSValidator objValid = new GSValidator();
            objValid.ValidateField(ValidateType.String, "Name", "Rui", 10);
            objValid.ValidateField(ValidateType.Integer, "Age", 40, 120);
            objValid.ValidateField(ValidateType.DateTime, "Born", "1980-02-29", "yyyy-MM-dd");
            objValid.CompareFields("Password", "abc", "abc");
            Assert.False(objValid.AnyError);

            GSValidator objValidator = new GSValidator(true);
            // Each broken rule adds one line to ValidatorMessage, in the order of the calls.
            objValidator.ValidateField(ValidateType.String, "Name", "", 10);
            objValidator.ValidateField(ValidateType.String, "City", "Florianópolis", 5);
            // Exceeding 120 uses the same "exceeded the characters" wording as the string length
            // rule.
            objValidator.ValidateField(ValidateType.Integer, "Age", 200, 120);
            // A zero Double is reported as a field left empty.
            objValidator.ValidateField(ValidateType.Double, "Height", 0.0, 3.0);
            objValidator.ValidateField(ValidateType.Boolean, "Active", "maybe", null);
            // 1981 is not a leap year, so February 29 fails the "yyyy-MM-dd" parse.
            objValidator.ValidateField(ValidateType.DateTime, "Born", "1981-02-29", "yyyy-MM-dd");
            objValidator.CompareFields("Password", "abc", "abd");

            Assert.True(objValidator.AnyError);
            // The message separates lines with a literal backslash-n ("\\n" in C#), not with
            // newline characters.
            Assert.Equal("There was an error in the following fields:\\n\\n" +
                "Name: you forgot to fill in the field.\\n" +
                "City: you exceeded the characters allowed.\\n" +
                "Age: you exceeded the characters allowed.\\n" +
                "Height: you forgot to fill in the field.\\n" +
                "Active: the information you entered invalid.\\n" +
                "Born: the information you entered invalid.\\n" +
                "The Password does not match.\\n", objValidator.ValidatorMessage);
        }
    }
}
