/*
 * Models one phone number owned by a user, with country code, area and number held as text and the
 * phone type as an integer. The keyed constructor sets the ID and loads at once, and CheckForLoad
 * refuses a phone that still counts as new. Before saving, CheckForPost requires a saved owner, a
 * non-blank number and a non-blank title. Copy builds a new instance through the setters, so every
 * field passes through ChangedProperty.
 */
using System;
using System.Data.SqlTypes;
using PririNor.Utilities;
using PririNor.Collections;
using PririNor.Database;
using MelnoNia.Core.Error;
using MelnoNia.Core.DAO;
using PelreNor.Basics.Entities;
using PelreNor.Exception;

namespace MelnoNia.Core.Entities
{
   /// <summary>
   /// User phone object.
   /// </summary>
   public class OFC_USER_PHONE : OFCNETBasicEntity
   {
      // -- private fields.
      private string _sCountry;
      /// <summary>
      /// Clear sets the text fields to "" and the type to 0, so a cleared phone has type 0.
      /// </summary>
      private string _sArea;
      private string _sPhoneNumber;
      private int _iTypePhone;
      private string _sTitle;
      private OFC_USER _objUser;

      // -- public methods.

      /// <summary>
      /// Create a user phone object.
      /// </summary>
      public OFC_USER_PHONE(OFCSessionKey objKey, int iPhoneID)
      {
         // ID must be set before Load, which reads the record for that ID or throws
         // OFCItemDoesNotExistsException through CheckForLoad.
         ID = iPhoneID;
         Load(objKey);
      }
      /// <summary>
      /// Creates a user phone object.
      /// </summary>
      public OFC_USER_PHONE()
      {
      }

      protected override void InitializeObjects()
      {
         // Only the owner is a nested entity here; Clear calls ClearFields on it, so it must exist
         // first.
         _objUser = new OFC_USER();
      }

      protected override void Clear()
      {
         _sCountry = "";
         _sArea = "";
         _sPhoneNumber = "";
         _iTypePhone = 0;
         _sTitle = "";
         _objUser.ClearFields();
      }

		/// <summary>
		/// Copy from another phone info.
		/// </summary>
		public OFC_USER_PHONE Copy()
		{
         // The base copy supplies the instance; the fields are then reassigned through the
         // setters, and the owner is the same OFC_USER instance as this phone's.
         OFC_USER_PHONE objPhone = (OFC_USER_PHONE)base.Copy();
			objPhone.Country = _sCountry;
			objPhone.Area = _sArea;
			objPhone.PhoneNumber = _sPhoneNumber;
			objPhone.PhoneType = _iTypePhone;
			objPhone.Title = _sTitle;
         objPhone.User = _objUser;
			return objPhone;
		}

      /// <summary>
      /// First failure throws, in the order owner, number, title; country code, area and type are
      /// not checked.
      /// </summary>
      protected override void CheckForPost(OFCSessionKey objKey)
      {
         // Only checks that the owner is saved; unlike the address entity, it does not compare the
         // owner with the session key.
         if (_objUser.IsNew())
         {
            throw new OFCInvalidUserException();
         }
         // A number of "  " trims to length 0 and raises PhoneNumberNotFilled; a blank title
         // likewise raises PhoneTitleNotFilled.
         if (_sPhoneNumber.Trim().Length == 0)
         {
            throw new OFCNETBasicException(OFCNETExceptionCode.PhoneNumberNotFilled);
         }
         if (_sTitle.Trim().Length == 0)
         {
            throw new OFCNETBasicException(OFCNETExceptionCode.PhoneTitleNotFilled);
         }
      }

      protected override void CheckForLoad(OFCSessionKey objKey)
      {
         if (IsNew())
         {
            throw new OFCItemDoesNotExistsException();
         }
      }

      // -- properties.

      /// <summary>
      /// Country code.
      /// </summary>
      public string Country
      {
         get { return _sCountry; }
         set { _sCountry = ChangedProperty(_sCountry, value); }
      }

      /// <summary>
      /// Phone area.
      /// </summary>
      public string Area
      {
         get { return _sArea; }
         set { _sArea = ChangedProperty(_sArea, value); }
      }

      /// <summary>
      /// Phone number.
      /// </summary>
      public string PhoneNumber
      {
         get { return _sPhoneNumber; }
         set { _sPhoneNumber = ChangedProperty(_sPhoneNumber, value); }
      }

      /// <summary>
      /// Phone type.
      /// </summary>
      public int PhoneType
      {
         get { return _iTypePhone; }
         set { _iTypePhone = ChangedProperty(_iTypePhone, value); }
      }

      /// <summary>
      /// Phone title (ex.: residential, commercial, etc.)
      /// </summary>
		public string Title
		{
			get { return _sTitle; }
			set { _sTitle = ChangedProperty(_sTitle, value); }
		}

      /// <summary>
      /// Phone owner.
      /// </summary>
      public OFC_USER User
      {
         get { return _objUser; }
         set { _objUser = ChangedProperty(_objUser, value); }
      }

   }
}
