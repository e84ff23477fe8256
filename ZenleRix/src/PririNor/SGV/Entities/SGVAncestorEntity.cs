using System;


using PririNor.Collections;


namespace PririNor.SGV.Entities
{	/// <summary>
	/// The base class to all the PririNor objects.
	/// The standard fields (Id, creation date, updated date) are
	/// implemented at this level.
	/// </summary>
	[Serializable()]
	public abstract class SGVAncestorEntity : GSAItem
	{
        #region Attributes

		/// <summary>
		/// Holds a reference to the parent object of this one.
		/// When this object changes, the Owner is flagged as changed too.
		/// </summary>
		protected SGVAncestorEntity _objOwner;
		
		protected int _iID;					
		protected DateTime _dtCreatedDate;				// Creation date
		protected SGVAncestorEntity _objUserCreated;		// User id in the database (FK)
		protected DateTime _dtChangedDate;				// Update date
		protected SGVAncestorEntity _objUserChanged;		
		
		protected bool _bActive;					// Record status (Active / inactive)

		protected bool _bOnLoad;					// Is SGVAncestorEntity onload (if TRUE, changes are not tracked)
		protected bool _bChanged;					// The Item has been modified

		protected string _sCheckForPostMessage;

        #endregion

		
		/// <summary>
        /// To be implemented by the subclass.
        /// The child objects need to be initialized here because they can't be initialized in the constructor of the 
        /// SGVAncestorEntity. Initializing them here prevents them from being null and also prevents duplicate code from
        /// appearing in all of the subclasses.
		/// </summary>
        protected abstract void InitializeObjects();
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public SGVAncestorEntity()
		{
            // Runs before Clear so that a subclass Clear override can reach its child objects
            // without meeting null. Subclass field initializers have already run at this point,
            // but subclass constructor bodies have not.
            InitializeObjects();
			Clear();
		}
		
		/// <summary>
		/// Constructor with the owner parameter
		/// </summary>
		public SGVAncestorEntity(SGVAncestorEntity objOwner)
		{
			// The owner is stored before InitializeObjects and Clear, so anything created in them
			// can already see it; Clear never resets the owner.
			_objOwner = objOwner;
            InitializeObjects();
			Clear();
		}
		
		/// <summary>
		/// Constructor with the id parameter
		/// </summary>
		public SGVAncestorEntity(int iID)
		{
            InitializeObjects();
			Clear();															// Init the parameters
			// Assigned after Clear, because Clear sets the id back to zero.
			_iID = iID;															
		}

		/// <summary>
		/// Tells if the object correspond to a new record
		/// </summary>
		public bool IsNew()
		{
			// Zero is the id Clear gives every object, so any object whose id has not been set
			// counts as new.
			return ID == 0;
		}

		protected virtual string XMLNamespace
		{
			get {return "";}
		}
		
		/// <summary>
		/// Init the ancestor fields of the object
		/// </summary>
		public virtual void Clear()
		{
			// The user objects are only cleared here, never replaced, so an object that holds them
			// keeps the same instances across Clear calls.
			if(_objUserCreated != null)
				_objUserCreated.Clear();
			if(_objUserChanged != null)
				_objUserChanged.Clear();

			_iID = 0;									// Used for FK
			// Both dates take the local time of the Clear call, so a cleared object looks just
			// created rather than carrying a default date.
			_dtCreatedDate = DateTime.Now;
			_dtChangedDate = DateTime.Now;
			_bActive = true;							// Record status
			// Turns change tracking back on; a Clear made while loading leaves the object in
			// tracking mode.
			_bOnLoad = false;							
		    _bChanged = false;					
			_sCheckForPostMessage  = "";
		}

        public override GSAItem Copy()
        {
            // The base copy produces the object of the runtime type; the casts in this class and
            // in subclasses depend on that.
            SGVAncestorEntity objItem = (SGVAncestorEntity)base.Copy();

            // The owner is shared, not copied, so a change made on the copy still flags the same
            // parent.
            objItem._objOwner = this._objOwner;
			objItem._iID = this._iID;
			objItem._dtCreatedDate = this._dtCreatedDate;
            
            if (this._objUserCreated != null)
            {
                // The user objects are duplicated through their own Copy, so the copy and the
                // source do not share them.
                objItem._objUserCreated = (SGVAncestorEntity)this._objUserCreated.Copy();
            }

			objItem._dtChangedDate = this._dtChangedDate;
			if (this._objUserChanged != null)
			{
			    objItem._objUserChanged = (SGVAncestorEntity)this._objUserChanged.Copy();
			}

			objItem._bActive = this._bActive;
			objItem._bOnLoad = this._bOnLoad;
			objItem._bChanged = this._bChanged;
			objItem._sCheckForPostMessage = this._sCheckForPostMessage;
            
            return objItem;
        }
		
		#region Change Property

		/// <summary>
		/// Detects object fields changes.
		/// </summary>
		/// <param name="objOldValue">Former / current field value</param>
		/// <param name="objNewValue">New field value</param>
		/// <returns>New value</returns>
		public object ChangeProperty(object objOldValue, object objNewValue)
		{
			// For reference types this compares references, so an equal value held in a different
			// object still counts as a change.
			if (objOldValue != objNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;
				// The parent is flagged only when neither it nor this object is loading. Flagging
				// goes up one level only: the parent does not pass the flag on to its own owner.
				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(objNewValue);
		}
		/// <summary>
		/// Detects changes in the value of an integer.
		/// </summary>
		/// <param name="iOldValue">Former / current field value</param>
		/// <param name="iNewValue">New field value</param>
		/// <returns>New value</returns>
		public int ChangeProperty(int iOldValue, int iNewValue)
		{
			if (iOldValue != iNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;

				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(iNewValue);
		}
		/// <summary>
		/// Detects changes in the value of a Boolean.
		/// </summary>
		/// <param name="bOldValue">Former / current field value</param>
		/// <param name="bNewValue">New field value</param>
		/// <returns>New value</returns>
		public bool ChangeProperty(bool bOldValue, bool bNewValue)
		{
			if (bOldValue != bNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;
				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(bNewValue);
		}
		
		/// <summary>
		/// Detects changes in the value of a string.
		/// </summary>
		/// <param name="sOldValue">Former / current field value</param>
		/// <param name="sNewValue">New field value</param>
		/// <returns>New value</returns>
		public string ChangeProperty(string sOldValue, string sNewValue)
		{
			// String != compares content, so setting the same text again does not flag a change.
			if (sOldValue != sNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;
				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(sNewValue);
		}

		/// <summary>
		/// Detects changes in the value of a double.
		/// </summary>
		/// <param name="dOldValue">Former / current field value</param>
		/// <param name="dNewValue">New field value</param>
		/// <returns>New value</returns>
		public double ChangeProperty(double dOldValue, double dNewValue)
		{
			if (dOldValue != dNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;

				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(dNewValue);
		}
		/// <summary>
		/// Detects changes in the value of a DateTime.
		/// </summary>
		/// <param name="dtOldValue">Former / current field value</param>
		/// <param name="dtNewValue">New field value</param>
		/// <returns>New value</returns>
		public DateTime ChangeProperty(DateTime dtOldValue, DateTime dtNewValue)
		{
			if (dtOldValue != dtNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;

				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(dtNewValue);
		}
		/// <summary>
		/// Detects changes in the value of a byte array.
		/// </summary>
		/// <param name="aOldValue">Former / current field value</param>
		/// <param name="aNewValue">New field value</param>
		/// <returns>New value</returns>
		public byte[] ChangeProperty(byte[] aOldValue, byte[] aNewValue)
		{
			// Arrays compare by reference, so an array with the same bytes but a different
			// instance still counts as a change.
			if (aOldValue != aNewValue)
			{
				if(!_bOnLoad)
					this._bChanged = true;

				if (_objOwner != null)
				if (!_objOwner._bOnLoad && !_bOnLoad)
					_objOwner._bChanged = true;
			}
			return(aNewValue);
		}

		#endregion
		
		#region GetXxxx and SetXxxx

		/// <summary>
        /// Get the ID property (type int).
		/// </summary>
		public int ID
		{
			get {return _iID;}
			// The change check is made against the current value, so setting the same id again
			// leaves Changed as it was.
			set {_iID = ChangeProperty(_iID, value);}
		}

        /// <summary>
        /// Get the CreatedDate property (type DateTime).
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _dtCreatedDate; }
            set { _dtCreatedDate = ChangeProperty(_dtCreatedDate, value); }
        }

        /// <summary>
        /// Get the UserCreated property (type SGVAncestorEntity).
        /// </summary>
        public SGVAncestorEntity UserCreated
        {
            get { return _objUserCreated; }
        }

        /// <summary>
        /// Get the ChangedDate property (type DateTime).
        /// </summary>
        public DateTime ChangedDate
        {
            get { return _dtChangedDate; }
            set { _dtChangedDate = ChangeProperty(_dtChangedDate, value); }
        }

        /// <summary>
        /// Get the UserChanged property (type SGVAncestorEntity).
        /// </summary>
        public SGVAncestorEntity UserChanged
        {
            get { return _objUserChanged; }
        }

        /// <summary>
        /// Get the Active property (type bool).
        /// </summary>
        public bool Active
        {
            get { return _bActive; }
            set { _bActive = ChangeProperty(_bActive, value); }
        }


        public bool OnLoad
        {
            get { return _bOnLoad; }
            // Set directly, so turning loading on or off is never tracked as a change.
            set { _bOnLoad = value; }
        }

        public bool Changed
        {
            // Read-only here. The shown code clears the flag only through Clear.
            get { return _bChanged; }
        }

        public string CheckForPostMessage
        {
            get { return this._sCheckForPostMessage; }
        }
		#endregion
	}
}
