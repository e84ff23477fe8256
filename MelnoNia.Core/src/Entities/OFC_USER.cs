/*
 * Models a user account with a country, contact lists and custom field responses on top of the
 * shared entity base. Email-based loads first resolve the ID through DoLoadIDByEmail and then call
 * the base Load; a credential check adds an exact password match. Saving runs CheckForPost for
 * required fields and OnPrePost for duplicate emails, and on the first save only, OnAfterPost
 * sends a welcome email. The address, phone and field-response lists are built on first request
 * and reloaded on each later one.
 */
using System;
using PelreNor.Exception;

using PelreNor.Entities.Mail;
using MelnoNia.Core.DAO;
using PririNor.Utilities;
using PririNor.Database;
using MelnoNia.Core.Error;
using PririNor.Collections;

using PelreNor.Basics.Entities;
using PelreNor.Fields.API;


namespace MelnoNia.Core.Entities {
    public class OFC_USER : OFCNETBasicEntity {
        /// <summary>
        /// Created in InitializeObjects; Clear calls ClearFields on it, so it must exist by then.
        /// </summary>
        private OFC_COUNTRY _objCountry;
        private string _sName;
        private string _sLastName;
        private string _sEmail;
        private string _sPassword;
        private DateTime _dtBirth;
        private string _sPasswordHint;

        /// <summary>
        /// NonSerialized, so after deserialization the list is null and the matching Get method
        /// rebuilds it.
        /// </summary>
        [NonSerialized]
        private OFCUserAddressList _lstAddresses;

        [NonSerialized]
        private OFCUserPhoneList _lstPhones;

        [NonSerialized]
        private OFCUserFieldResponseList _lstFieldResponses;

        public OFC_USER() { }

        public OFC_USER( int iID )
            : base( iID ) {
        }

        public OFC_USER( int iID , OFCSessionKey objKey )
            : base( iID , objKey ) {
        }

        protected override void InitializeObjects() {
            _objCountry = new OFC_COUNTRY();
        }

        protected override void Clear() {
            _objCountry.ClearFields();

            _sName = "";
            _sLastName = "";
            _sEmail = "";
            _sPassword = "";
            // A cleared user's birth date defaults to today rather than DateTime.MinValue.
            _dtBirth = DateTime.Today;
            _sPasswordHint = "";
        }

        protected override void OnPreLoad( OFCSessionKey objKey ) {
            base.OnPreLoad( objKey );
        }

        protected override void CheckForLoad( OFCSessionKey objKey ) { }


        [Obsolete("Use LoadWithEmail instead")]
        public void Load( string sEmail ) {

            DoLoadIDByEmail( sEmail );

            if( ID == 0 )
                throw new OFCInvalidEmailException();

            Load();
        }

        /// <summary>
        /// Reports a missing email through the callback instead of throwing: an unknown email
        /// leaves ID at 0, evOnError gets OFCInvalidEmailException, false is returned and Load is
        /// skipped.
        /// </summary>
        public bool LoadWithEmail( string sEmail , Action<System.Exception> evOnError ) {

            DoLoadIDByEmail( sEmail );

            if( ID == 0 ) {
                evOnError( new OFCInvalidEmailException( ) );
                return false;
            }

            Load();

            return true;
        }

        /// <summary>
        /// Sets ID from the email query even on a miss, so callers test ID == 0 afterwards to
        /// detect an unknown email.
        /// </summary>
        private void DoLoadIDByEmail( string sEmail ) {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand( NETCommandList.GetUserByEmail() );
            objCommand.AddParameter( "sEMAIL", sEmail );

            ID = GetIDFromCommand( objCommand );
        }

        /// <summary>
        /// Checks in order: an unknown email gives OFCInvalidLoginException, then the user loads,
        /// and a mismatched password gives OFCInvalidPasswordException; only a full match returns
        /// true.
        /// </summary>
        internal bool LoadWithCredentials( string sEmail , string sPassword , Action<System.Exception> evOnError ) {

            DoLoadIDByEmail( sEmail );

            if( ID == 0 ) {
                evOnError( new OFCInvalidLoginException( ) );
                return false;
            }

            Load();

            // Ordinal comparison is exact and case-sensitive, so "Secret" and "secret" do not
            // match.
            if( !string.Equals( sPassword , Password , StringComparison.Ordinal ) ) {
                evOnError( new OFCInvalidPasswordException( ) );
                return false;
            }

            return true;
        }

        protected override void OnAfterLoad( OFCSessionKey objKey ) {
            base.OnAfterLoad(objKey);
        }

        public override void StopLoading() {
            base.StopLoading();

            //.- Here we perform the fields for the child countries
            _objCountry.Load();
        }

        /// <summary>
        /// A value of only spaces fails each string check, and a country still marked new counts as
        /// not chosen.
        /// </summary>
        protected override void CheckForPost( OFCSessionKey objKey ) {

            if (_sName.Trim().Length == 0)
                throw new OFCInvalidNameException();

            if (_sEmail.Trim().Length == 0)
                throw new OFCInvalidEmailException();

            if (_sPassword.Trim().Length == 0)
                throw new OFCInvalidPasswordException();

            if (Country.IsNew())
                throw new OFCNETBasicException(OFCNETExceptionCode.CountryNotFilled);

        }

        /// <summary>
        /// A new user conflicts with any existing row for the email; a saved user conflicts only
        /// with a row of another ID. For example, user 5 re-saving its own email finds ID 5 and
        /// passes, while taking user 8's email fails.
        /// </summary>
        protected override void OnPrePost( OFCSessionKey objKey ) {
            base.OnPrePost( objKey );

            //.- Here we check if the email is available
            if( IsNew() ? ExistingEmail( Email ) : EmailUsedByOther( Email ) )
                throw new OFCDuplicatedEmailException();
        }

        protected override void OnAfterPost( OFCSessionKey objKey , bool bIsNew ) {
            base.OnAfterPost( objKey , bIsNew);

            // bIsNew limits the welcome email to the first save.
            if( bIsNew ) {
                SendRegisterEmail();

            }
        }

        /// <summary>
        /// Hides the base Copy like OFC_COUNTRY.Copy; the country is copied through its own Copy,
        /// while the NonSerialized lists are not copied here.
        /// </summary>
        public OFC_USER Copy() {
            OFC_USER objResult = (OFC_USER)base.Copy();

            objResult._objCountry = _objCountry.Copy();

            objResult._sName = _sName;
            objResult._sLastName = _sLastName;
            objResult._sEmail = _sEmail;
            objResult._sPassword = _sPassword;
            objResult._dtBirth = _dtBirth;
            objResult._sPasswordHint = _sPasswordHint;

            return objResult;
        }

        /// <summary>
        /// Writes a tag row for the current ID, so the user must already have its ID; Close runs in
        /// finally so the command is closed even when Open throws.
        /// </summary>
        internal void AddTag( string sTagType , string sTagName ) {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();

            objCommand.StartCommand( NETCommandList.AddUserTag( ) );

            objCommand.AddParameter( "iID_USER" , ID );
            objCommand.AddParameter( "sNM_TYPE" , sTagType );
            objCommand.AddParameter( "sNM_TAG" , sTagName );

            try {
                objCommand.Open( );
            }
            finally {
                objCommand.Close( );
            }
        }

        /// <summary>
        /// True only when the email belongs to a different, non-zero ID.
        /// </summary>
        private bool EmailUsedByOther( string sEmail ) {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand( NETCommandList.GetUserByEmail() );
            objCommand.AddParameter( "sEMAIL", sEmail );

            int iExistingID = GetIDFromCommand( objCommand );
            return iExistingID != 0 && iExistingID != ID;
        }

        /// <summary>
        /// True when the email query returns at least one row, judged by the first Read.
        /// </summary>
        public bool ExistingEmail( string sEmail ) {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand( NETCommandList.GetUserByEmail() );
            objCommand.AddParameter( "sEMAIL", sEmail );

            try {
                objCommand.Open( );

                return objCommand.Read( );
            }
            finally {
                objCommand.Close( );
            }
        }

        private void SendRegisterEmail() {
            //.- Before send the email we force the correct load of the Country
            Country.Load();

            // The welcome template, subject and sender all come from NETResourceManager for this
            // user; the subject is a format string whose {0} receives the first name.
            BRAVAFEN_MAIL objMail = new BRAVAFEN_MAIL( NETResourceManager.GetWelcomeEmailFile(this) );
            string sSubject = NETResourceManager.GetWelcomeEmailSubject( this );

            objMail.Subject = string.Format( sSubject , _sName );
            objMail.NameFrom = NETResourceManager.GetWelcomeEmailFromName( this );
            objMail.EmailFrom = NETResourceManager.GetWelcomeEmailFromEmail( this );

            // These named values are handed to the mail template; toPassword carries the current
            // password.
            objMail.Parameters.Add( new BRAVAFEN_MAIL_PARAMETER( "toName" , _sName ) );
            objMail.Parameters.Add( new BRAVAFEN_MAIL_PARAMETER( "toEmail" , _sEmail ) );
            objMail.Parameters.Add( new BRAVAFEN_MAIL_PARAMETER( "toPassword" , _sPassword ) );

            objMail.IsHtmlEmail = true;
            objMail.AttachImages = true;

            objMail.AddRecipient( _sName, _sEmail );

            objMail.SendEmail();
        }

        #region Entity Group

        /// <summary>
        /// The first call finds _lstAddresses null, catches the NullReferenceException, creates the
        /// list for this user and loads it; later calls reload the existing list.
        /// </summary>
        public OFCUserAddressList GetAddresses( OFCSessionKey objKey ) {
            try {
                _lstAddresses.Load( objKey );
            }
            catch( NullReferenceException ) {
                _lstAddresses = new OFCUserAddressList( this );
                _lstAddresses.Load( objKey );
            }

            return _lstAddresses;
        }

        /// <summary>
        /// Same lazy pattern as GetAddresses, for phones.
        /// </summary>
        public OFCUserPhoneList GetPhones( OFCSessionKey objKey ) {
            try {
                _lstPhones.Load( objKey );
            }
            catch( NullReferenceException ) {
                _lstPhones = new OFCUserPhoneList( this );
                _lstPhones.Load( objKey );
            }

            return _lstPhones;
        }

        /// <summary>
        /// Same lazy pattern, for field responses; the list decides how much the session may see.
        /// </summary>
        public OFCUserFieldResponseList GetFieldResponses( OFCSessionKey objKey ) {
            try {
                _lstFieldResponses.Load( objKey );
            }
            catch( NullReferenceException ) {
                _lstFieldResponses = new OFCUserFieldResponseList( this );
                _lstFieldResponses.Load( objKey );
            }

            return _lstFieldResponses;
        }

        /// <summary>
        /// Builds and loads a fresh response for this user and field on each call; a missing
        /// response gives null instead of an exception.
        /// </summary>
        public OFC_USER_FIELD_RESPONSE GetFieldResponse( OFCSessionKey objKey , OFC_USER_FIELD objField ) {
            try {
                OFC_USER_FIELD_RESPONSE objResponse = new OFC_USER_FIELD_RESPONSE( );

                objResponse.Load( objKey , objField.ID , ID );

                return objResponse;
            }
            catch( OFCItemDoesNotExistsException ) {
                return null;
            }
        }

        #endregion

        #region Properties

        public String Name {
            get { return _sName; }
            set { _sName = (string)ChangedProperty( _sName , value ); }
        }

        public String LastName {
            get { return _sLastName; }
            set { _sLastName = (string)ChangedProperty( _sLastName , value ); }
        }

        public String Email {
            get { return _sEmail; }
            set {
                _sEmail = (string)ChangedProperty(_sEmail, value); 
            }
        }

        public String Password {
            get { return _sPassword; }
            set { _sPassword = (string)ChangedProperty( _sPassword , value ); }
        }

        public DateTime Birth {
            get { return _dtBirth; }
            set { _dtBirth = (DateTime)ChangedProperty( _dtBirth, value ); }
        }

        /// <summary>
        /// Replaces the whole country entity, which CheckForPost and SendRegisterEmail then use.
        /// </summary>
        public OFC_COUNTRY Country {
            get { return _objCountry; }
            set {
                _objCountry = (OFC_COUNTRY)ChangedProperty( _objCountry , value );
            }
        }

        public String PasswordHint {
            get { return _sPasswordHint; }
            set { _sPasswordHint = (string)ChangedProperty( _sPasswordHint , value ); }
        }

        #endregion

    }
}
