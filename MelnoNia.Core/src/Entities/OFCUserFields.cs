namespace MelnoNia.Core.Entities
{
   /// <summary>
   /// Name keys used to look up built-in profile fields; they must match stored field keys.
   /// </summary>
   public static class OFCUserFields
   {
      /// <summary>
      /// Field name key of the 'Languages' field.
      /// </summary>
      public const string G_S_LANGUAGES_FIELD_KEY = "Languages";
      /// <summary>
      /// Field name key of the 'Tech Skills' field.
      /// </summary>
      public const string G_S_TECH_SKILLS_FIELD_KEY = "TechSkills";
      /// <summary>
      /// Field name key of the 'Industries' field.
      /// </summary>
      public const string G_S_INDUSTRIES_FIELD_KEY = "Industries";
      /// <summary>
      /// Field name key of the 'Avatar' field.
      /// </summary>
      public const string G_S_AVATAR_FIELD_KEY = "Avatar";
      /// <summary>
      /// Field name key of the 'Company' field.
      /// </summary>
      public const string G_S_COMPANY_FIELD_KEY = "Company";
   }
}
