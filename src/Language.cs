using UnityEngine;

/// <summary>
/// The language the game's strings are shown in. A language chosen in the options is kept in
/// PlayerPrefs; until one is chosen the device's language is used.
/// </summary>
public static class Language
{
    private const string PREFS_KEY_LANGUAGE = "Language";

    private static LanguageCode myCurrentLanguage = LanguageCode.NONE;

    public static LanguageCode CurrentLanguage()
    {
        if (myCurrentLanguage == LanguageCode.NONE)
        {
            LanguageCode storedLanguage;
            if (System.Enum.TryParse(PlayerPrefs.GetString(PREFS_KEY_LANGUAGE, string.Empty), out storedLanguage) &&
                storedLanguage != LanguageCode.NONE)
            {
                myCurrentLanguage = storedLanguage;
            }
            else
            {
                myCurrentLanguage = LanguageNameToCode(Application.systemLanguage);
            }
        }

        return myCurrentLanguage;
    }

    /// <summary>
    /// Shows the strings in the given language from now on and keeps the choice. NONE changes
    /// nothing and gives false.
    /// </summary>
    public static bool SwitchLanguage(LanguageCode toLanguage)
    {
        if (toLanguage == LanguageCode.NONE)
        {
            return false;
        }

        myCurrentLanguage = toLanguage;
        PlayerPrefs.SetString(PREFS_KEY_LANGUAGE, toLanguage.ToString());
        return true;
    }

    /// <summary>
    /// Korean gives KO; every other language gives EN, the one the game falls back to.
    /// </summary>
    public static LanguageCode LanguageNameToCode(SystemLanguage languageName)
    {
        if (languageName == SystemLanguage.Korean)
        {
            return LanguageCode.KO;
        }

        return LanguageCode.EN;
    }
}
