/*
 * Holds a user's extended profile: the owning user, main and cell phones, mailing and charging
 * addresses, company name, two document strings, contact name and email, and an industry ID. Every
 * property setter routes through the base ChangedProperty and stores what it returns. A record is
 * loaded by setting ID and calling the base Load, either from the keyed constructor or through
 * LoadByUser, which first looks the ID up by User.ID. The CheckForLoad and CheckForPost overrides
 * reject loading a new item, and posting for a user other than the session owner or posting a
 * second record for the same user.
 */
using MelnoNia.Core.DAO;
using PelreNor.Basics.Entities;
using PririNor.Database;
using PelreNor.Exception;

namespace MelnoNia.Core.Entities
{
    public class OFC_USER_EXTENDED_INFO : OFCNETBasicEntity
    {
        #region Fields

        private OFC_USER _objUser;
        private OFC_USER_PHONE _objMainPhone;
        private OFC_USER_PHONE _objCellPhone;
        private OFC_USER_ADDRESS _objMailingAddress;
        private OFC_USER_ADDRESS _objChargingAddress;
        private string _sNameCompany;
        private string _sDsDocument1;
        private string _sDsDocument2;
        private string _sEmContact;
        private string _sNameContact;
        private int _iIndustryID;

        #endregion

        #region Constructors

        /// <summary>
        /// ID is set before Load so the base loads that record; if the entity still counts as new,
        /// CheckForLoad throws.
        /// </summary>
        public OFC_USER_EXTENDED_INFO(OFCSessionKey objKey, int iUserExtendedID)
        {
            ID = iUserExtendedID;
            Load(objKey);
        }

        public OFC_USER_EXTENDED_INFO() : base()
        {

        }

        #endregion

        #region Overriding

        /// <summary>
        /// Clear calls ClearFields on all five of these objects, so they must exist before Clear
        /// runs.
        /// </summary>
        protected override void InitializeObjects()
        {
            _objUser = new OFC_USER();
            _objMainPhone = new OFC_USER_PHONE();
            _objCellPhone = new OFC_USER_PHONE();
            _objMailingAddress = new OFC_USER_ADDRESS();
            _objChargingAddress = new OFC_USER_ADDRESS();
        }

        /// <summary>
        /// Nested objects are cleared in place rather than replaced, so any outside reference to
        /// them also sees the cleared values.
        /// </summary>
        protected override void Clear()
        {
            _sNameCompany = "";
            _sDsDocument1 = "";
            _sDsDocument2 = "";
            _sEmContact = "";
            _sNameContact = "";
            _objUser.ClearFields();
            _objMainPhone.ClearFields();
            _objCellPhone.ClearFields();
            _objMailingAddress.ClearFields();
            _objChargingAddress.ClearFields();
            _iIndustryID = 0;
        }
        
        /// <summary>
        /// The cast requires base.Copy to return an OFC_USER_EXTENDED_INFO. The user, phones and
        /// addresses are assigned by reference, so the copy shares those instances with this
        /// object, and each assignment also passes through ChangedProperty.
        /// </summary>
        public OFC_USER_EXTENDED_INFO Copy()
        {
            OFC_USER_EXTENDED_INFO objResult = (OFC_USER_EXTENDED_INFO)base.Copy();
            objResult.MainPhone = _objMainPhone;
            objResult.CellPhone = _objCellPhone;
            objResult.NameCompany = _sNameCompany;
            objResult.Document1 = _sDsDocument1;
            objResult.Document2 = _sDsDocument2;
            objResult.EmailContact = _sEmContact;
            objResult.NameContact = _sNameContact;
            objResult.User = _objUser;
            objResult.MailingAddress = _objMailingAddress;
            objResult.ChargingAddress = _objChargingAddress;
            objResult.IndustryID = _iIndustryID;
            return objResult;
        }

        protected override void CheckForLoad(OFCSessionKey objKey)
        {
            if (IsNew()) throw new OFCItemDoesNotExistsException();
        }

        /// <summary>
        /// The user check runs first, so an unsaved or foreign user fails before any query.
        /// Example: with User.ID and the session owner both 7 and an existing record 12 for that
        /// user, posting as record 12 passes, while posting from any other ID throws
        /// OFCItemAlreadyExistsException.
        /// </summary>
        protected override void CheckForPost(OFCSessionKey objKey)
        {
            if (_objUser.IsNew() || (_objUser.ID != objKey.GetIDOwner())) throw new OFCInvalidUserException();
            if (!IsFirstExtended()) throw new OFCItemAlreadyExistsException();
        }

        /// <summary>
        /// The temporary entity is used only to run IsNew on the ID the query returns. The result
        /// is true when the user has no record or the found record is this one.
        /// </summary>
        private bool IsFirstExtended()
        {
            GSIDatabaseCommand objCommand = GetDatabase().GetCommand();
            objCommand.StartCommand(NETCommandList.GetUserExtendedInfoByUser());
            objCommand.AddParameter(NETParameterList.IDUserParam(), User.ID);
            OFC_USER_EXTENDED_INFO objItem = new OFC_USER_EXTENDED_INFO();
            objItem.ID = GetIDFromCommand(objCommand);
            return (objItem.IsNew() || (objItem.ID == ID));
        }

        /// <summary>
        /// User.ID must be set first. If the query gives 0 or less, ID takes that value and Load is
        /// skipped, leaving the other fields untouched.
        /// </summary>
        public void LoadByUser(OFCSessionKey objKey)
        {
            GSIDatabaseCommand objCommand = GetDatabase().GetCommand();
            objCommand.StartCommand(NETCommandList.GetUserExtendedInfoByUser());
            objCommand.AddParameter(NETParameterList.IDUserParam(), User.ID);
            ID = GetIDFromCommand(objCommand);
            if (ID > 0) Load(objKey);
        }

        #endregion

        #region Properties

        public OFC_USER User
        {
            get { return _objUser; }
            set { _objUser = (OFC_USER)ChangedProperty(_objUser, value); }
        }

        public OFC_USER_PHONE CellPhone
        {
            get { return _objCellPhone; }
            set { _objCellPhone = (OFC_USER_PHONE)ChangedProperty(_objCellPhone, value); }
        }

        public OFC_USER_PHONE MainPhone
        {
            get { return _objMainPhone; }
            set { _objMainPhone = (OFC_USER_PHONE)ChangedProperty(_objMainPhone, value); }
        }

        public OFC_USER_ADDRESS MailingAddress
        {
            get { return _objMailingAddress; }
            set { _objMailingAddress = (OFC_USER_ADDRESS)ChangedProperty(_objMailingAddress, value); }
        }

        public OFC_USER_ADDRESS ChargingAddress
        {
            get { return _objChargingAddress; }
            set { _objChargingAddress = (OFC_USER_ADDRESS)ChangedProperty(_objChargingAddress, value); }
        }

        public string NameCompany
        {
            get { return _sNameCompany; }
            set { _sNameCompany = (string)ChangedProperty(_sNameCompany, value); }
        }

        public string Document1
        {
            get { return _sDsDocument1; }
            set { _sDsDocument1 = (string)ChangedProperty(_sDsDocument1, value); }
        }

        public string Document2
        {
            get { return _sDsDocument2; }
            set { _sDsDocument2 = (string)ChangedProperty(_sDsDocument2, value); }
        }

        public string EmailContact
        {
            get { return _sEmContact; }
            set { _sEmContact = (string)ChangedProperty(_sEmContact, value); }
        }

        public string NameContact
        {
            get { return _sNameContact; }
            set { _sNameContact = (string)ChangedProperty(_sNameContact, value); }
        }

        public int IndustryID
        {
            get { return _iIndustryID; }
            set { _iIndustryID = (int)ChangedProperty(_iIndustryID, value); }
        }

        #endregion
    }
}
