/*
 * Header record for an imported proposal document: item count, version, generator and import date,
 * plus the list of imported items. The ancestor constructor calls InitializeObjects to build the
 * item list and then Clear to reset the header fields, so both run before any constructor body in
 * this class. Copy takes the copy made by the ancestor and duplicates the header fields onto it.
 */
using System;

namespace PririNor.SGV.Entities
{
    [Serializable()]
	public class GS_PROPOSAL_IMPORT : SGVAncestorEntity
	{
        ///<summary>
        /// The number of items in this document.
        ///</summary>
        private int _iCount;

        ///<summary>
        /// The version of this document.
        ///</summary>
        private string _sVersion;

        ///<summary>
        /// The company that generated this document.
        ///</summary>
        private string _sGenerator;

        ///<summary>
        /// The time and date that this document was exported.
        ///</summary>
        private DateTime _dtImport;


        private GSProposalImportItemList _objItems;
       
        public GS_PROPOSAL_IMPORT()
	    {
	       	
		}

        public GS_PROPOSAL_IMPORT(SGVAncestorEntity objOwner)
            : base(objOwner)
	    {
	      	
        }

        /// <summary>
        /// Gives the new item list this document as its owner.
        /// </summary>
        protected override void InitializeObjects()
		{
            _objItems = new GSProposalImportItemList(this);
        }

		/// <summary>
		/// Leaves the item list untouched, and ImportDate becomes the current time rather than an
		/// empty value.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			_iCount = 0;
			_sVersion = "";
			_sGenerator = "";
            _dtImport = DateTime.Now;
		}
        #region Copy
        public GS_PROPOSAL_IMPORT Copy()
		{
			GS_PROPOSAL_IMPORT objItem = (GS_PROPOSAL_IMPORT) base.Copy();

			objItem._iCount = this._iCount;
			objItem._sVersion = this._sVersion;
			objItem._sGenerator = this._sGenerator;
			objItem._dtImport = this._dtImport;
			return objItem;
        }
        #endregion
        #region Get and Set
        public string Count
        {
            get { return _iCount.ToString(); }
            // Text goes through Convert.ToInt32: null gives 0 and "12" gives 12. Non-numeric or
            // out-of-range text is rethrown as a plain Exception.
            set
            {
                try
                {
                    _iCount = Convert.ToInt32(value);
                }
                catch
                {
                    throw (new Exception("Could not convert (" + value + ") to string."));
                }
            }
        }

        /// <summary>
        /// These setters assign directly and do not go through ChangeProperty, so they do not set
        /// the Changed flag.
        /// </summary>
        public string Version
        {
            get { return _sVersion; }
            set { _sVersion = value; }
        }

        public string Generator
        {
            get { return _sGenerator; }
            set { _sGenerator = value; }
        }

        public DateTime ImportDate
        {
            get { return _dtImport; }
            set { _dtImport = value; }
        }

        ///<summary>
        /// The list of all items in this document.
        ///</summary>
        public GSProposalImportItemList Items

        {
            get { return this._objItems; }
            set { this._objItems = value; }

        }
        #endregion

    }
}
