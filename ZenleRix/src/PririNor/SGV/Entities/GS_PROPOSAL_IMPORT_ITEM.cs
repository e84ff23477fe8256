/*
 * Holds one imported proposal line (sequence, part number, ids, description, group, multiplier and
 * twenty finish/property pairs) together with its own header object. The Finishes setter is the
 * main input path: it stores the raw '|'-separated string, SetFinishes splits it, and SetFinish
 * and SetFinishProperty write each piece into a growable list and, by looking up the property by
 * name through reflection, into the matching numbered property. Construction order matters. The
 * base constructor runs InitializeObjects and Clear before this class's constructor bodies create
 * the two lists, so Clear has to accept lists that are still null. Clear resets the item so it can
 * be reused, and Copy gives the copy its own copy of the header.
 */
using System;
using System.Collections.Generic;


namespace PririNor.SGV.Entities
{
    /// <summary>
    /// One imported line: part number, description, group, multiplier and up to twenty
    /// finish/property pairs.
    /// </summary>
    [Serializable()]
	public class GS_PROPOSAL_IMPORT_ITEM : SGVAncestorEntity
    {

        /// <summary>
        /// Kept as an int; SequenceString offers the same value as text.
        /// </summary>
        private int _iSequence;
        private string _sPartNumber;
        private string _sDescription;
        private string _sItemID;
        private string _sParentID;

        /// <summary>
        /// The numbered finish fields mirror list positions 0 to 19. SetFinish reaches their
        /// properties only by name, so renaming a property cuts it off from parsing without any
        /// error.
        /// </summary>
        private String _sFinishing1;
        private String _sFinishing2;
        private String _sFinishing3;
        private String _sFinishing4;
        private String _sFinishing5;

        /// <summary>
        /// Same layout for properties: list position 0 maps to FinishingProperty1, found by name in
        /// SetFinishProperty.
        /// </summary>
        private String _sFinishingProperty1;
        private String _sFinishingProperty2;
        private String _sFinishingProperty3;
        private String _sFinishingProperty4;
        private String _sFinishingProperty5;

        private String _sFinishing6;
        private String _sFinishing7;
        private String _sFinishing8;
        private String _sFinishing9;
        private String _sFinishing10;

        private String _sFinishingProperty6;
        private String _sFinishingProperty7;
        private String _sFinishingProperty8;
        private String _sFinishingProperty9;
        private String _sFinishingProperty10;

        private String _sFinishing11;
        private String _sFinishing12;
        private String _sFinishing13;
        private String _sFinishing14;
        private String _sFinishing15;

        private String _sFinishingProperty11;
        private String _sFinishingProperty12;
        private String _sFinishingProperty13;
        private String _sFinishingProperty14;
        private String _sFinishingProperty15;

        private String _sFinishing16;
        private String _sFinishing17;
        private String _sFinishing18;
        private String _sFinishing19;
        private String _sFinishing20;

        private String _sFinishingProperty16;
        private String _sFinishingProperty17;
        private String _sFinishingProperty18;
        private String _sFinishingProperty19;
        private String _sFinishingProperty20;


        private String _sGroup;
        private String _sXData;
        private double _dMultiplier;

        /// <summary>
        /// Filled only by parsing Finishes. These lists can grow past twenty entries, unlike the
        /// numbered fields, and GetFinish and GetFinishProperty read from them.
        /// </summary>
        private List<string> _lstFinishes;
        private List<String> _lstFinishProperties;
        /// <summary>
        /// The last string given to Finishes, stored unparsed.
        /// </summary>
        private String _sFinishes;

        /// <summary>
        /// Created in InitializeObjects and replaced only in the object returned by Copy. It is
        /// therefore not null once the base constructor has run, and Clear dereferences it without
        /// a check.
        /// </summary>
        private GS_PROPOSAL_IMPORT _objProposalImport;
	
		public GS_PROPOSAL_IMPORT_ITEM()
            : base()
	    { 
            // These lists are created in the constructor bodies, after the base constructor has
            // already run Clear. They therefore do not exist during that first Clear, which only
            // clears them once they are created.
            _lstFinishes = new List<String>();
            _lstFinishProperties = new List<String>();
        }

        /// <summary>
        /// Does the same list setup as the default constructor. The given owner receives the change
        /// flags this item raises through ChangeProperty, while the header's owner is this item.
        /// </summary>
        public GS_PROPOSAL_IMPORT_ITEM(SGVAncestorEntity objOwner)
            : base(objOwner)
        {
            _lstFinishes = new List<String>();
            _lstFinishProperties = new List<String>();
        }

        /// <summary>
        /// Every base constructor calls this before Clear and before this class's constructor body
        /// runs, so only the header can be created here.
        /// </summary>
        protected override void InitializeObjects()
        {
            // Each item gets its own header object with the item as owner, so setting a tracked
            // value on that header flags this item.
            _objProposalImport = new GS_PROPOSAL_IMPORT(this);
        }

        /// <summary>
        /// The base constructors call this during construction, and it can be called again later to
        /// reset the item. The header instance is kept and cleared, not replaced.
        /// </summary>
        public override void Clear()
        {
            // Resets the inherited part first: the id goes back to 0, both dates to now, and the
            // loading and Changed flags to false.
            base.Clear();

            // Relies on InitializeObjects having already run, because the base constructor calls
            // it before Clear.
            _objProposalImport.Clear();

            // Strings reset to empty rather than null, so a cleared item returns "" from its
            // string getters.
            _iSequence = 0;
            _sPartNumber = "";
            _sItemID = "";
            _sParentID = "";

            // The raw finishes string, the parsed lists and the numbered fields are all cleared.
            _sFinishes = String.Empty;
            if (_lstFinishes != null) _lstFinishes.Clear();
            if (_lstFinishProperties != null) _lstFinishProperties.Clear();

            _sFinishing1 = "";
            _sFinishing2 = "";
            _sFinishing3 = "";
            _sFinishing4 = "";
            _sFinishing5 = "";

            _sFinishingProperty1 = "";
            _sFinishingProperty2 = "";
            _sFinishingProperty3 = "";
            _sFinishingProperty4 = "";
            _sFinishingProperty5 = "";

            _sFinishing6 = "";
            _sFinishing7 = "";
            _sFinishing8 = "";
            _sFinishing9 = "";
            _sFinishing10 = "";

            _sFinishingProperty6 = "";
            _sFinishingProperty7 = "";
            _sFinishingProperty8 = "";
            _sFinishingProperty9 = "";
            _sFinishingProperty10 = "";

            _sFinishing11 = "";
            _sFinishing12 = "";
            _sFinishing13 = "";
            _sFinishing14 = "";
            _sFinishing15 = "";

            _sFinishingProperty11 = "";
            _sFinishingProperty12 = "";
            _sFinishingProperty13 = "";
            _sFinishingProperty14 = "";
            _sFinishingProperty15 = "";

            _sFinishing16 = "";
            _sFinishing17 = "";
            _sFinishing18 = "";
            _sFinishing19 = "";
            _sFinishing20 = "";

            _sFinishingProperty16 = "";
            _sFinishingProperty17 = "";
            _sFinishingProperty18 = "";
            _sFinishingProperty19 = "";
            _sFinishingProperty20 = "";

            _sGroup = "";
            _sXData = "";
            // A multiplier of zero is the cleared state; nothing in this class treats zero
            // specially.
            _dMultiplier = 0.0;
            _sDescription = String.Empty;
        }

        #region Copy
        /// <summary>
        /// Returns the copy typed as this class. The cast relies on the base Copy producing an
        /// object of the runtime type.
        /// </summary>
        public GS_PROPOSAL_IMPORT_ITEM Copy()
        {
            GS_PROPOSAL_IMPORT_ITEM objItem = (GS_PROPOSAL_IMPORT_ITEM)base.Copy();

            // The header is deep-copied, but the finish lists are not copied: the copy keeps the
            // empty lists of its constructor, while the numbered fields below are copied.
            objItem._objProposalImport = this._objProposalImport.Copy();

			// Fields are assigned directly rather than through setters, so the copy's Changed flag
			// is whatever the base copy gave it.
			objItem._iSequence = this._iSequence;
            objItem._sPartNumber = this._sPartNumber;
            objItem._sItemID = this._sItemID;
            objItem._sParentID = this._sParentID;

            objItem._sFinishing1 = this._sFinishing1;
            objItem._sFinishing2 = this._sFinishing2;
            objItem._sFinishing3 = this._sFinishing3;
            objItem._sFinishing4 = this._sFinishing4;
            objItem._sFinishing5 = this._sFinishing5;

            objItem._sFinishingProperty1 = this._sFinishingProperty1;
            objItem._sFinishingProperty2 = this._sFinishingProperty2;
            objItem._sFinishingProperty3 = this._sFinishingProperty3;
            objItem._sFinishingProperty4 = this._sFinishingProperty4;
            objItem._sFinishingProperty5 = this._sFinishingProperty5;

            objItem._sFinishing6 = this._sFinishing6;
            objItem._sFinishing7 = this._sFinishing7;
            objItem._sFinishing8 = this._sFinishing8;
            objItem._sFinishing9 = this._sFinishing9;
            objItem._sFinishing10 = this._sFinishing10;

            objItem._sFinishingProperty6 = this._sFinishingProperty6;
            objItem._sFinishingProperty7 = this._sFinishingProperty7;
            objItem._sFinishingProperty8 = this._sFinishingProperty8;
            objItem._sFinishingProperty9 = this._sFinishingProperty9;
            objItem._sFinishingProperty10 = this._sFinishingProperty10;

            objItem._sFinishing11 = this._sFinishing11;
            objItem._sFinishing12 = this._sFinishing12;
            objItem._sFinishing13 = this._sFinishing13;
            objItem._sFinishing14 = this._sFinishing14;
            objItem._sFinishing15 = this._sFinishing15;

            objItem._sFinishingProperty11 = this._sFinishingProperty11;
            objItem._sFinishingProperty12 = this._sFinishingProperty12;
            objItem._sFinishingProperty13 = this._sFinishingProperty13;
            objItem._sFinishingProperty14 = this._sFinishingProperty14;
            objItem._sFinishingProperty15 = this._sFinishingProperty15;

            objItem._sFinishing16 = this._sFinishing16;
            objItem._sFinishing17 = this._sFinishing17;
            objItem._sFinishing18 = this._sFinishing18;
            objItem._sFinishing19 = this._sFinishing19;
            objItem._sFinishing20 = this._sFinishing20;

            objItem._sFinishingProperty16 = this._sFinishingProperty16;
            objItem._sFinishingProperty17 = this._sFinishingProperty17;
            objItem._sFinishingProperty18 = this._sFinishingProperty18;
            objItem._sFinishingProperty19 = this._sFinishingProperty19;
            objItem._sFinishingProperty20 = this._sFinishingProperty20;

            objItem._sGroup = this._sGroup;
            objItem._sXData = this._sXData;
            objItem._dMultiplier = this._dMultiplier;
            objItem._sDescription = this._sDescription;

            return objItem;
        }
        #endregion

        /// <summary>
        /// Called only from the Finishes setter. It rebuilds both lists from scratch on every call.
        /// </summary>
        private void SetFinishes(string sValue)
        {
            // Because the lists are emptied first, each index written below equals the current
            // list length. Every SetFinish and SetFinishProperty call in this loop therefore takes
            // the padding branch and adds exactly one entry.
            _lstFinishes.Clear();
            _lstFinishProperties.Clear();

            // Items alternate as finish, property, finish and so on. For example, "A|x|B|y" gives
            // finishes A and B with properties x and y. An odd count leaves the last finish
            // without a property.
            string[] lstValue = sValue.Split('|');
            // These counters give the list index for each kind. The array position is i, the
            // finish index is i/2, and the property index is (i-1)/2.
            int iFinish = 0;
            int iFinishProp = 0;

            // Example "A|x|B". At i=0 SetFinish(0,"A") sets Finishing1=A, at i=1
            // SetFinishProperty(0,"x") sets FinishingProperty1=x, and at i=2 SetFinish(1,"B") sets
            // Finishing2=B. An empty string splits into one empty element, so Finishing1 is set to
            // "".
            for (int i = 0; i < lstValue.Length; i++)
            {
                // Even positions hold finishes and odd positions hold properties, which is why
                // each has its own counter.
                if ((i & 1) == 0)
                {
                    // The postfix increment passes the current index and then advances it for the
                    // next finish.
                    SetFinish(iFinish++, lstValue[i]);
                }
                else
                {
                    SetFinishProperty(iFinishProp++, lstValue[i]);
                }
            }
        }

        /// <summary>
        /// Writes one finish at iIndex into both the list and the numbered property. The list
        /// accepts any non-negative index, but a numbered property exists only for indexes 0 to 19.
        /// </summary>
        private void SetFinish(int iIndex, String sValue)
        {
            // Prefix of the property name; the one-based position is appended to it.
            String sName = "Finishing";
            System.Reflection.PropertyInfo propInfo;

            try
            {
                // An index past the end throws ArgumentOutOfRangeException, which sends the call
                // to the branch that pads the list.
                _lstFinishes[iIndex] = sValue;

                try
                {
                    // GetType returns the runtime type, so the lookup is by public property name
                    // on that type. For example, index 4 looks up "Finishing5".
                    propInfo = this.GetType().GetProperty(sName + (iIndex + 1).ToString());
                    // The matching numbered property, for example index 0 to Finishing1, is set
                    // through reflection. Beyond Finishing20 no such property exists, the lookup
                    // gives null, and the empty catch hides the error.
                    propInfo.GetSetMethod().Invoke(this, new object[] { sValue });
                }
                catch
                {
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // Pads the list with empty strings up to iIndex so that the assignment below stays
                // in range.
                for (int j = _lstFinishes.Count; j <= iIndex; j++)
                {
                    // Example: with Count 2 and iIndex 4, entries are added at positions 2, 3 and
                    // 4. Position 4 is then overwritten with the value.
                    _lstFinishes.Add("");
                }

                // Always in range now, because the loop above made Count at least iIndex + 1.
                _lstFinishes[iIndex] = sValue;

                try
                {
                    // The same lookup as in the try branch. Its own empty catch keeps a missing
                    // property from escaping to the caller.
                    propInfo = this.GetType().GetProperty(sName + (iIndex + 1).ToString());
                    propInfo.GetSetMethod().Invoke(this, new object[] { sValue });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads from the list, not from the numbered field. Indexes past 19 still return their
        /// parsed value, and an index beyond the list returns "".
        /// </summary>
        private String GetFinish(int iIndex)
        {
            try
            {
                // A missing index returns an empty string, so the numbered getters never throw on
                // short input.
                return _lstFinishes[iIndex].ToString();
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return "";
            }
        }

        /// <summary>
        /// Counterpart of GetFinish for the property list, with the same empty-string result for an
        /// index beyond the list.
        /// </summary>
        private String GetFinishProperty(int iIndex)
        {
            try
            {
                return _lstFinishProperties[iIndex].ToString();
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return "";
            }
        }

        /// <summary>
        /// Mirrors SetFinish for the property list and for FinishingProperty1 to
        /// FinishingProperty20.
        /// </summary>
        private void SetFinishProperty(int iIndex, String sValue)
        {
            String sName = "FinishingProperty";
            System.Reflection.PropertyInfo propInfo;

            try
            {
                // Throws ArgumentOutOfRangeException whenever iIndex is not below Count, which
                // sends control to the padding branch below.
                _lstFinishProperties[iIndex] = sValue;

                try
                {
                    // Index 0 looks up FinishingProperty1, and index 19 looks up
                    // FinishingProperty20.
                    propInfo = this.GetType().GetProperty(sName + (iIndex + 1).ToString());
                    propInfo.GetSetMethod().Invoke(this, new object[] { sValue });
                }
                catch
                {
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // Same padding as in SetFinish, applied to the property list.
                for (int j = _lstFinishProperties.Count; j <= iIndex; j++)
                {
                    _lstFinishProperties.Add("");
                }

                _lstFinishProperties[iIndex] = sValue;

                try
                {
                    propInfo = this.GetType().GetProperty(sName + (iIndex + 1).ToString());
                    propInfo.GetSetMethod().Invoke(this, new object[] { sValue });
                }
                catch
                {
                }
            }
        }

        #region Get and Set
        public string SequenceString
        {
            get { return _iSequence.ToString(); }
            // Convert.ToInt32 throws on text that is not a number; a null string gives 0.
            set { Sequence = Convert.ToInt32(value); }
        }

        /// <summary>
        /// Set directly without ChangeProperty, as is every setter in this class. Edits made
        /// through these setters do not raise Changed on this item or on its owner.
        /// </summary>
        public int Sequence
        {
            get { return _iSequence; }
            set { _iSequence = value; }
        }

        public string PartNumber
        {
            get { return _sPartNumber; }
            set { _sPartNumber = value; }
        }

        public string ItemID
        {
            get { return _sItemID; }
            set { _sItemID = value; }
        }

        public string ParentID
        {
            get { return _sParentID; }
            set { _sParentID = value; }
        }

        public String Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// SetFinish reaches this property by name for list index 0. Setting it directly does not
        /// update the list, so Finishing1 and GetFinish(0) can differ afterwards.
        /// </summary>
        public String Finishing1
        {
            get { return _sFinishing1; }
            set { _sFinishing1 = value; }
        }

        /// <summary>
        /// Reached by name from SetFinishProperty for list index 0, with the same one-way link to
        /// the list as Finishing1.
        /// </summary>
        public String FinishingProperty1
        {
            get { return _sFinishingProperty1; }
            set { _sFinishingProperty1 = value; }
        }

        public String Finishing2
        {
            get { return _sFinishing2; }
            set { _sFinishing2 = value; }
        }

        public String FinishingProperty2
        {
            get { return _sFinishingProperty2; }
            set { _sFinishingProperty2 = value; }
        }

        public String Finishing3
        {
            get { return _sFinishing3; }
            set { _sFinishing3 = value; }
        }

        public String FinishingProperty3
        {
            get { return _sFinishingProperty3; }
            set { _sFinishingProperty3 = value; }
        }

        public String Finishing4
        {
            get { return _sFinishing4; }
            set { _sFinishing4 = value; }
        }

        public String FinishingProperty4
        {
            get { return _sFinishingProperty4; }
            set { _sFinishingProperty4 = value; }
        }

        public String Finishing5
        {
            get { return _sFinishing5; }
            set { _sFinishing5 = value; }
        }

        public String FinishingProperty5
        {
            get { return _sFinishingProperty5; }
            set { _sFinishingProperty5 = value; }
        }

        /// <summary>
        /// From 6 upward, as below 6, the getters and setters use the field, which parsing sets
        /// through the setter.
        /// </summary>
        public String Finishing6
        {
            get { return _sFinishing6; }
            set { _sFinishing6 = value; }
        }

        public String FinishingProperty6
        {
            get { return _sFinishingProperty6; }
            set { _sFinishingProperty6 = value; }
        }

        public String Finishing7
        {
            get { return _sFinishing7; }
            set { _sFinishing7 = value; }
        }

        public String FinishingProperty7
        {
            get { return _sFinishingProperty7; }
            set { _sFinishingProperty7 = value; }
        }

        public String Finishing8
        {
            get { return _sFinishing8; }
            set { _sFinishing8 = value; }
        }

        public String FinishingProperty8
        {
            get { return _sFinishingProperty8; }
            set { _sFinishingProperty8 = value; }
        }

        public String Finishing9
        {
            get { return _sFinishing9; }
            set { _sFinishing9 = value; }
        }

        public String FinishingProperty9
        {
            get { return _sFinishingProperty9; }
            set { _sFinishingProperty9 = value; }
        }

        public String Finishing10
        {
            get { return _sFinishing10; }
            set { _sFinishing10 = value; }
        }

        public String FinishingProperty10
        {
            get { return _sFinishingProperty10; }
            set { _sFinishingProperty10 = value; }
        }

        public String Finishing11
        {
            get { return _sFinishing11; }
            set { _sFinishing11 = value; }
        }

        public String FinishingProperty11
        {
            get { return _sFinishingProperty11; }
            set { _sFinishingProperty11 = value; }
        }

        public String Finishing12
        {
            get { return _sFinishing12; }
            set { _sFinishing12 = value; }
        }

        public String FinishingProperty12
        {
            get { return _sFinishingProperty12; }
            set { _sFinishingProperty12 = value; }
        }

        public String Finishing13
        {
            get { return _sFinishing13; }
            set { _sFinishing13 = value; }
        }

        public String FinishingProperty13
        {
            get { return _sFinishingProperty13; }
            set { _sFinishingProperty13 = value; }
        }

        public String Finishing14
        {
            get { return _sFinishing14; }
            set { _sFinishing14 = value; }
        }

        public String FinishingProperty14
        {
            get { return _sFinishingProperty14; }
            set { _sFinishingProperty14 = value; }
        }

        public String Finishing15
        {
            get { return _sFinishing15; }
            set { _sFinishing15 = value; }
        }

        public String FinishingProperty15
        {
            get { return _sFinishingProperty15; }
            set { _sFinishingProperty15 = value; }
        }

        public String Finishing16
        {
            get { return _sFinishing16; }
            set { _sFinishing16 = value; }
        }

        public String FinishingProperty16
        {
            get { return _sFinishingProperty16; }
            set { _sFinishingProperty16 = value; }
        }

        public String Finishing17
        {
            get { return _sFinishing17; }
            set { _sFinishing17 = value; }
        }

        public String FinishingProperty17
        {
            get { return _sFinishingProperty17; }
            set { _sFinishingProperty17 = value; }
        }

        public String Finishing18
        {
            get { return _sFinishing18; }
            set { _sFinishing18 = value; }
        }

        public String FinishingProperty18
        {
            get { return _sFinishingProperty18; }
            set { _sFinishingProperty18 = value; }
        }

        public String Finishing19
        {
            get { return _sFinishing19; }
            set { _sFinishing19 = value; }
        }

        public String FinishingProperty19
        {
            get { return _sFinishingProperty19; }
            set { _sFinishingProperty19 = value; }
        }

        /// <summary>
        /// The highest numbered finish. A finish at list index 20 or beyond has no property to
        /// receive it and stays only in the list.
        /// </summary>
        public String Finishing20
        {
            get { return _sFinishing20; }
            set { _sFinishing20 = value; }
        }

        /// <summary>
        /// The highest numbered property. Later parsed properties are kept only in the property
        /// list.
        /// </summary>
        public String FinishingProperty20
        {
            get { return _sFinishingProperty20; }
            set { _sFinishingProperty20 = value; }
        }

        public String Group
        {
            get { return _sGroup; }
            set { _sGroup = value; }
        }

        public String XData
        {
            get { return _sXData; }
            set { _sXData = value; }
        }

        public String MultiplierString
        {
            // The value is formatted with the current culture, so the text may not match the form
            // it was read from.
            get { return _dMultiplier.ToString(); }
            // A null value throws NullReferenceException in Replace before anything is assigned.
            set
            {
                // Both ',' and '.' are replaced with the current culture's currency decimal
                // separator before parsing. For example, "1.5" and "1,5" both read as 1.5.
                System.Globalization.CultureInfo info = System.Threading.Thread.CurrentThread.CurrentCulture;
                // This is the currency decimal separator of the thread's culture, not the number
                // decimal separator.
                String sDecimal = info.NumberFormat.CurrencyDecimalSeparator;

                // Any thousands separator is also turned into a decimal separator, so a value such
                // as "1,000.5" contains two separators and fails to convert.
                value = value.Replace(",", sDecimal);
                value = value.Replace(".", sDecimal);

                Multiplier = Convert.ToDouble(value);
            }
        }

        public double Multiplier
        {
            get { return _dMultiplier; }
            set { _dMultiplier = value; }
        }

        /// <summary>
        /// Read-only. Callers change the header's contents through the returned object but cannot
        /// swap the object itself.
        /// </summary>
        public GS_PROPOSAL_IMPORT ProposalImport
        {
            get { return _objProposalImport; }
        }

        /// <summary>
        /// Assigning this property is the only shown way the finish lists get filled. The numbered
        /// properties can also be set one by one without touching the lists.
        /// </summary>
        public String Finishes
        {
            get { return _sFinishes; }
            set
            {
                _sFinishes = value;
                // The raw string is stored first, then parsed into the lists and the numbered
                // fields. A null value throws in Split after it has already been stored.
                SetFinishes(value);
            }
        }
        #endregion
	}
}
