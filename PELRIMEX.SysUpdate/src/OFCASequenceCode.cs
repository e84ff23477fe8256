#region Using Directives

using System;
using PELRIMEX.SysUpdate.Properties;
using PririNor.Utilities;

#endregion

namespace PELRIMEX.SysUpdate
{
    /// <summary>
    /// Decodes two integer sequences from encrypted settings, once, at construction. Each subclass
    /// chooses which settings are read.
    /// </summary>
    internal abstract class OFCASequenceCode
    {

        #region Constants ----------------------------------------------------------------------------------
        /// <summary>
        /// Containes the key for encrypting the serial number sequence
        /// </summary>
        protected const string CONST_S_CODE = "SEQUENCE_KEY_PLACEHOLDER";
        /// <summary>
        /// Defines the character that will separates the number of the sequence
        /// </summary>
        protected const char CONST_C_SEPARATOR = ',';
        #endregion

        #region Fields -------------------------------------------------------------------------------------
        /// <summary>
        /// Defines the code for number one
        /// </summary>
        private readonly object _objCodesOne;
        /// <summary>
        /// Defines the code for number two
        /// </summary>
        private readonly object _objCodesTwo; 
        #endregion

        #region Properties Methods -------------------------------------------------------------------------
        /// <summary>
        /// Get the code sequence one
        /// </summary>
        /// <returns></returns>
        protected abstract object GetCodeSequenceOne();

        /// <summary>
        /// Get the code sequence two
        /// </summary>
        /// <returns></returns>
        protected abstract object GetCodeSequenceTwo(); 
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Default Contructor
        /// </summary>
        protected OFCASequenceCode()
        {
            // These overrides run before the derived constructor body, so they must not rely on
            // fields set there. Any decrypt or parse failure escapes from the constructor.
            _objCodesOne = GetCodeSequenceOne();
            _objCodesTwo = GetCodeSequenceTwo();
        }

        #endregion

        /// <summary>
        /// The subclasses return int[], except OFCOSVerionSequence, whose CodeTwo is null.
        /// </summary>
        internal int[] CodeOne
        {
            get { return (int[])_objCodesOne; }
        }
        internal int[] CodeTwo
        {
            get { return (int[])_objCodesTwo; }
        }
    }

    /// <summary>
    /// Get the serial number seqyence
    /// </summary>
    internal class OFCSerialNumberSequence : OFCASequenceCode
    {

        #region Constructor --------------------------------------------------------------------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal OFCSerialNumberSequence()
            : base()
        {

        } 
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Get the sequence of the serial number
        /// </summary>
        /// <returns>the integer array with the code </returns>
        protected override object GetCodeSequenceOne()
        {
            // The decrypted text is a comma-separated list, e.g. "12,7,3" gives {12, 7, 3}.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.SerialNumberSequenceOne, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs= new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                // An empty item, as from "1,,2" or a trailing comma, or a non-numeric item throws
                // FormatException. A value beyond the Int32 range throws OverflowException. Spaces
                // around a number are accepted.
                arrs[i]= Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs ;
        }
        /// <summary>
        /// Get new seuqenc for number two
        /// </summary>
        /// <returns></returns>
        protected override object GetCodeSequenceTwo()
        {
            // Same format and failure rules as sequence one, read from SerialNumberSequenceTwo.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.SerialNumberSequenceTwo, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        } 
        #endregion
    }

    /// <summary>
    /// Get the mac adress sequence
    /// </summary>
    internal class OFCMacAdressSequence : OFCASequenceCode
    {

        #region Constructor --------------------------------------------------------------------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal OFCMacAdressSequence()
            : base()
        {

        } 
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Get the sequence of the mac adress number one
        /// </summary>
        /// <returns>the integer array with the sequence</returns>
        protected override object GetCodeSequenceOne()
        {
            // Same format and failure rules as the serial number sequences, read from
            // MacAdressSequenceOne.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.MacAdressSequenceOne, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        }
        /// <summary>
        /// Get new seuqenc for mac adress number two
        /// </summary>
        /// <returns></returns>
        protected override object GetCodeSequenceTwo()
        {
            // Same format and failure rules, read from MacAdressSequenceTwo.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.MacAdressSequenceTwo, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        } 
        #endregion
    }

    /// <summary>
    /// Get the product seed sequence
    /// </summary>
    internal class OFCProductSeedSequence : OFCASequenceCode
    {

        #region Constructor --------------------------------------------------------------------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal OFCProductSeedSequence()
            : base()
        {

        } 
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Get the sequence of the product seed number one
        /// </summary>
        /// <returns>the integer array with the sequence</returns>
        protected override object GetCodeSequenceOne()
        {
            // Same format and failure rules, read from ProductSeedNumberSequenceOne.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.ProductSeedNumberSequenceOne, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        }
        /// <summary>
        /// Get new seuqenc for product seed number two
        /// </summary>
        /// <returns></returns>
        protected override object GetCodeSequenceTwo()
        {
            // Same format and failure rules, read from ProductSeedNumberSequenceTwo.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.ProductSeedNumberSequenceTwo, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        } 
        #endregion
    }

    /// <summary>
    /// Get the OS version sequence
    /// </summary>
    internal class OFCOSVerionSequence : OFCASequenceCode
    {

        #region Constructor --------------------------------------------------------------------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal OFCOSVerionSequence()
            : base()
        {

        } 
        #endregion

        #region Methods ------------------------------------------------------------------------------------

        /// <summary>
        /// Get the sequence of the OS version
        /// </summary>
        /// <returns>the integer array with the sequence</returns>
        protected override object GetCodeSequenceOne()
        {
            // The only sequence for the OS version, with the same format and failure rules as the
            // others.
            string sCode = GSRijndaelEncrypter.Decrypt(Settings.Default.OSVersionSequence, CONST_S_CODE);
            var sCodesNumber = sCode.Split(CONST_C_SEPARATOR);
            int[] arrs = new int[sCodesNumber.Length];
            for (int i = 0; i < sCodesNumber.Length; i++)
            {
                arrs[i] = Convert.ToInt32(sCodesNumber[i]);
            }
            return arrs;
        }
        /// <summary>
        /// There is no second sequence for the OS version
        /// </summary>
        /// <returns>null</returns>
        protected override object GetCodeSequenceTwo()
        {
            // Callers reading CodeTwo from this class get null and must check for it before
            // casting.
            return null;
        } 
        #endregion
    }
}
