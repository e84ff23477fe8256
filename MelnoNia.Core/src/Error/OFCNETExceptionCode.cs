/*
 * Error codes for entity validation, numbered from 1 upward.
 */
namespace MelnoNia.Core.Error
{
   public enum OFCNETExceptionCode
   {
      /// <summary>
      /// Later members count up from here: PostalCodeNotFilled is 2 and UserRequestIPNotFilled is
      /// 10.
      /// </summary>
      UndefinedError = 1,
      PostalCodeNotFilled,
      CountryNotFilled,
      CultureNotFilled,
      TitleNotFilled,
      CityNotFilled,
      StreetNotFilled,
      PhoneNumberNotFilled,
      PhoneTitleNotFilled,
      UserRequestIPNotFilled
   }
}
