using System.Globalization;

public class LangHelper
{
   #region Constructors

   public LangHelper ()
   {
   }
   #endregion
   
   #region Functions

   /// <summary>
   /// Returns the two-letter code of the first neutral culture whose English name contains the
   /// given text, or "en" if none does; a null language throws.
   /// </summary>
   public static string GetIsoCodeFromLanguage(string language)
   {
      string defaultIso = "en";

      language = language.ToLower();
      
      //get all the system cultures. 
      CultureInfo[] allcultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
      
      //loop through the cultures to see if it contains the criteria we're looking for.
      foreach (CultureInfo cInfo in allcultures) 
      { 
         // A substring test, so the first culture in list order whose name contains the text wins.
         if (cInfo.EnglishName.ToLower().Contains(language))
         { 
            //match is found, take its iso code
            defaultIso = cInfo.TwoLetterISOLanguageName.ToLower(); 
            break;
         } 
      }
      
      //returns the match or the default
      return defaultIso;
   }


   #endregion Functions
}
