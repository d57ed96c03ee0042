/*
 * Selects and loads the user interface language through the Lv localisation base class. Init sets
 * the Lv switches, loads the language files from the given paths and then picks a language.
 * InitLanguageChange repeats only the picking step, and both methods log and swallow any
 * exception. SwitchToLang changes the language at run time. It stores the choice under the
 * PlayerPrefs key "language", which both init methods read first, and broadcasts a LANGUAGE_CHANGE
 * event with the old and new codes.
 */
using System;
using System.Text;

using System.Globalization;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DebugLog;

using UnityEngine;

public class LvSetup : Lv
{
    /// <summary>
    /// Private, so the type is only reached through its static methods.
    /// </summary>
    private LvSetup()
    {
    }

    public static void Init(string[] langPaths)
    {
        try
        {
            Lv.ThrowIOException = true;
            Lv.ThrowSetValueException = true;
            Lv.ImportAllKeysToUpper = true;
            Lv.Init(langPaths);

            //try to find user default language in the following order
            string available = Game.Instance.Language;
            // A saved choice from SwitchToLang wins; otherwise the OS UI culture's two-letter code
            // is used, e.g. an installed de-DE culture gives "de". Both branches replace the
            // Game.Instance.Language value read just above.
            if (PlayerPrefs.HasKey("language"))
            {
                available = PlayerPrefs.GetString("language");
            }
            else
            {
                available = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName.ToLower();
            }
            // Fallback order when the chosen code has no loaded language: en, then de, then the
            // first entry of AvailableLangs. With no languages at all that index throws and the
            // catch below logs it.
            if (!Lv.IsLangAvailable(available))
            {
                //check for English
                if (Lv.IsLangAvailable("en"))
                {
                    available = "en";
                }
                //check for German
                else if (Lv.IsLangAvailable("de"))
                {
                    available = "de";
                }
                //just use the 1st one found
                else
                {
                    available = Lv.AvailableLangs[0];
                }
            }

            DebugLog.Info("Switching to lang " + available);

            // The chosen language is imported first, then the meta group for every language, and
            // only then is the language made current.
            Lv.ImportLang(available);

            Lv.ImportGroupForAllLangs("meta");

            Lv.SetCurrentLang(available);
        }
        catch (Exception ex)
        {
            // The error is only logged, so the game continues with Lv in whatever state the
            // failing step left it.
            DebugLog.Error("Could not initialize LvSetup", ex);
        }
    }
    /// <summary>
    /// Same selection as Init but without calling Lv.Init, so it works on the language paths that
    /// are already loaded.
    /// </summary>
    public static void InitLanguageChange()
    {
        try
        {
            Lv.ThrowIOException = true;
            Lv.ThrowSetValueException = true;
            Lv.ImportAllKeysToUpper = true;

            //try to find user default language in the following order
            string available = Game.Instance.Language;
			if (PlayerPrefs.HasKey("language"))
			{
				available = PlayerPrefs.GetString("language");
			}
			else
			{
				available = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName.ToLower();
			}
            if (!Lv.IsLangAvailable(available))
            {
                //check for English
                if (Lv.IsLangAvailable("en"))
                {
                    available = "en";
                }
                //check for German
                else if (Lv.IsLangAvailable("de"))
                {
                    available = "de";
                }
                //just use the 1st one found
                else
                {
                    available = Lv.AvailableLangs[0];
                }
            }

            DebugLog.Info("Switching to lang " + available);

            Lv.ImportLang(available);

            Lv.ImportGroupForAllLangs("meta");

            Lv.SetCurrentLang(available);
        }
        catch (Exception ex)
        {
            DebugLog.Error("Could not initialize LvSetup", ex);
        }
    }

   /// <summary>
   /// There is no try block here, so failures in Lv or in the event dispatch reach the caller.
   /// </summary>
   public static void SwitchToLang( string lang)
   {
       // Captured before switching so the old language can be cleared and reported in the event.
       string oldLang = Lv.CurrentLang;
       
       // Unknown codes are ignored silently: nothing is stored or broadcast.
       if(!Lv.IsLangAvailable(lang))
           return;
       
       Lv.ImportAllKeysToUpper = true;
       Lv.ImportLang(lang);
       Lv.SetCurrentLang(lang);
       
       // Re-selecting the current language stops here, so its data is not cleared and no event
       // fires.
       if(Lv.CurrentLang == oldLang)
           return;
       
       // The old language is cleared and the meta group is imported again for all languages.
       Lv.ClearLang(oldLang);
       Lv.ImportGroupForAllLangs("meta");
        
       // Saved so that the next Init or InitLanguageChange starts in this language.
       PlayerPrefs.SetString("language", Lv.CurrentLang);
       PlayerPrefs.Save();
       
       Game.Instance.CentralDispatcher.TriggerEvent( null, (int)GameEventDispatcher.EventType.LANGUAGE_CHANGE, new LanguageChangeEventArgs(oldLang, Lv.CurrentLang));
   }
}
