/*
 * Models one postal address owned by a user, with its country as a nested entity. The keyed
 * constructor sets the ID and loads at once; CheckForLoad refuses an address that still counts as
 * new, and OnAfterLoad then loads the country by the same key. Before saving, CheckForPost
 * requires the owner to be saved and to match the key's owner, a saved country and a non-blank
 * city. Setters route each change through ChangedProperty, and Copy builds a new instance through
 * those setters.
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
   /// User address object.
   /// </summary>
   public class OFC_USER_ADDRESS : OFCNETBasicEntity
   {
      // -- private fields.
      private string _sNameState;
      /// <summary>
      /// Text fields hold "" after Clear, so the Trim checks in CheckForPost work on an empty
      /// string rather than on null.
      /// </summary>
      private string _sNameCity;
      private string _sNameDistrict;
      private string _sNameStreet;
      private string _sAddressNumber;      
      private string _sPostalCode;
      private string _sAditional;
      private string _sTitle;
      /// <summary>
      /// Nested entities are created in InitializeObjects and cleared in place by Clear, which
      /// therefore needs them to exist.
      /// </summary>
      private OFC_USER _objUser;
      private OFC_COUNTRY _objCountry;

      // -- public methods.

      /// <summary>
      /// Create a user address object.
      /// </summary>
      public OFC_USER_ADDRESS(OFCSessionKey objKey, int iAddressID)
      {
         // ID is set before Load so the load knows which record to read; an ID with no record
         // makes CheckForLoad throw OFCItemDoesNotExistsException.
         ID = iAddressID;
         Load(objKey);
      }
      /// <summary>
      /// Creates a user address object.
      /// </summary>
      public OFC_USER_ADDRESS()
      {
      }

      protected override void InitializeObjects()
      {
         _objUser = new OFC_USER();
         _objCountry = new OFC_COUNTRY();
      }

      protected override void Clear()
      {
         _sPostalCode = "";
         _sNameState = "";
         _sNameCity = "";
         _sNameDistrict = "";
         _sNameStreet = "";
         _sAddressNumber = "";
         _sAditional = "";
         _sTitle = "";
         // The user and country are not replaced here; their fields are cleared in place.
         _objUser.ClearFields();
         _objCountry.ClearFields();
      }

		/// <summary>
		/// Copy from another address info.
		/// </summary>
		public OFC_USER_ADDRESS Copy()
		{
         // Starts from the base copy and then sets every address field through its setter, so each
         // assignment goes through ChangedProperty like a normal edit.
         OFC_USER_ADDRESS objAddress = (OFC_USER_ADDRESS)base.Copy();
			objAddress.PostalCode = _sPostalCode;
			objAddress.StateName = _sNameState;
			objAddress.CityName = _sNameCity;
			objAddress.DistrictName = _sNameDistrict;
			objAddress.StreetName = _sNameStreet;
			objAddress.AddressNumber = _sAddressNumber;
			objAddress.Aditional = _sAditional;
			objAddress.Title = _sTitle;
         // The copy gets the same user and country instances as this address, not newly loaded
         // ones.
         objAddress.User = _objUser;
         objAddress.Country = _objCountry;
			return objAddress;
		}

      /// <summary>
      /// Checks run in order and the first failure throws: owner, then country, then city. Postal
      /// code, street and title are not checked here.
      /// </summary>
      protected override void CheckForPost(OFCSessionKey objKey)
      {
         // The owner must already exist and its ID must equal the key's owner ID, so an address
         // can only be posted for the user the session key belongs to.
         if ((_objUser.IsNew())||
            (_objUser.ID != objKey.GetIDOwner()))
         {
            throw new OFCInvalidUserException();
         }
         if (_objCountry.IsNew())
         {
            throw new OFCNETBasicException(OFCNETExceptionCode.CountryNotFilled);
         }
         // Whitespace counts as empty: a city of "   " trims to length 0 and raises CityNotFilled.
         if (_sNameCity.Trim().Length == 0)
         {
            throw new OFCNETBasicException(OFCNETExceptionCode.CityNotFilled);
         }
      }

      private bool IsFirstAddress(OFCSessionKey objKey)
      {
         GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
         objCmd.StartCommand(NETCommandList.FirstUserAddress);
         objCmd.AddParameter(NETParameterList.IDUserParam(), User.ID);
         OFC_USER_ADDRESS objItem = new OFC_USER_ADDRESS();
         objItem.ID = GetIDFromCommand(objCmd);
         return ((objItem.IsNew() == true)&&
            (objItem.ID != ID));
      }
      protected override void CheckForLoad(OFCSessionKey objKey)
      {
         if (IsNew())
         {
            throw new OFCItemDoesNotExistsException();
         }
      }

      /// <summary>
      /// Base handling runs first, then the country is loaded by the session key so its details,
      /// not only its identity, are available after an address load.
      /// </summary>
      protected override void OnAfterLoad(OFCSessionKey objKey)
      {
         base.OnAfterLoad(objKey);
         _objCountry.Load(objKey);
      }

      // -- properties.

      /// <summary>
      /// Address state.
      /// </summary>
      public string StateName
      {
         get { return _sNameState; }
         // ChangedProperty receives the old and new value and its result becomes the stored value;
         // every setter below follows this pattern.
         set { _sNameState = ChangedProperty(_sNameState, value); }
      }

      /// <summary>
      /// Address city.
      /// </summary>
      public string CityName
      {
         get { return _sNameCity; }
         set { _sNameCity = ChangedProperty(_sNameCity, value); }
      }

      /// <summary>
      /// Address district.
      /// </summary>
      public string DistrictName
      {
         get { return _sNameDistrict; }
         set { _sNameDistrict = ChangedProperty(_sNameDistrict, value); }
      }

      /// <summary>
      /// Address street.
      /// </summary>
      public string StreetName
      {
         get { return _sNameStreet; }
         set { _sNameStreet = ChangedProperty(_sNameStreet, value); }
      }

      /// <summary>
      /// Address number.
      /// </summary>
      public string AddressNumber
      {
         get { return _sAddressNumber; }
         set { _sAddressNumber = ChangedProperty(_sAddressNumber, value); }
      }

      /// <summary>
      /// Postal code.
      /// </summary>
      public string PostalCode
      {
         get { return _sPostalCode; }
         set { _sPostalCode = ChangedProperty(_sPostalCode, value); }
      }

      /// <summary>
      /// Aditional informations.
      /// </summary>
      public string Aditional
      {
         get { return _sAditional; }
         set { _sAditional = ChangedProperty(_sAditional, value); }
      }

      /// <summary>
      /// Address title (ex.: residential, commercial, etc.)
      /// </summary>
		public string Title
		{
			get { return _sTitle; }
			set { _sTitle = ChangedProperty(_sTitle, value); }
		}

      /// <summary>
      /// Address owner.
      /// </summary>
      public OFC_USER User
      {
         get { return _objUser; }
         set { _objUser = ChangedProperty(_objUser, value); }
      }

      /// <summary>
      /// Address country.
      /// </summary>
      public OFC_COUNTRY Country
      {
         get { return _objCountry; }
         set { _objCountry = ChangedProperty(_objCountry, value); }
      }

   }
}
