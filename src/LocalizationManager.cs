/*
 * Loads a per-language table of key/value text strings from a Resources text asset and serves
 * lookups through static methods. Initialize must run first: it may replace the stored language
 * with the system language, then builds the resource path from the stored language ID, then parses
 * the file into the static Strings dictionary that GetString and GetDictionary read. The chosen
 * language lives in PlayerPrefs together with a flag recording whether the player picked it.
 * SetCurrentLanguage updates both, as well as Level.GameLanguage, and can reload the Entry level.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour
{
    private static string LocalizationFilePath;
    private static string FileName;

    public string[] LocalizationSeparator;

    public string CommentCharacter = ";";
    public bool CheckDuplicates;
    public bool IsEmptyEntry;

    /// <summary>
    /// Shared by every instance and replaced wholesale on each load; GetString with a non-empty key
    /// needs it loaded first.
    /// </summary>
    protected static Dictionary<string, string> Strings;

    private bool ResetCustomLanguage;

    public static string HasCustomLanguageKey = "HasCustomLanguageKey";

    internal void Initialize()
    {
        // Order matters: the default-language check may rewrite the stored language before
        // SetFileLocalization reads it to choose the file.
        CheckDefaultLanguage();
        SetFileLocalization(false);
        LoadLocalizationFile();
    }

    private void LoadLocalizationFile()
    {
        Strings = new Dictionary<string, string>();

        string line;
        string[] keyValue;

        // The path is relative to a Resources folder and has no extension, e.g.
        // Localization/Final/NEW_LANG_FR.
        TextAsset textAsset = Resources.Load(LocalizationFilePath) as TextAsset;
        using (var reader = new StreamReader(new MemoryStream(textAsset.bytes)))
        {
            while (!reader.EndOfStream)
            {
                line = reader.ReadLine();
                // Blank lines and lines starting with CommentCharacter are skipped.
                if (string.IsNullOrEmpty(line) || line.StartsWith(CommentCharacter))
                {
                    continue;
                }

                // Splitting on any LocalizationSeparator entry and dropping empty pieces ignores
                // leading or doubled separators. Only the first two pieces are used, so with the
                // separator '=' the line 'KEY=Hello=World' stores Hello.
                keyValue = line.Split(LocalizationSeparator, StringSplitOptions.RemoveEmptyEntries);

                // The first occurrence of a key wins; later duplicates are only logged.
                if (!Strings.ContainsKey(keyValue[0]))
                {
                    // A key whose value is empty reads as an empty text.
                    Strings.Add(keyValue[0], keyValue.Length > 1 ? keyValue[1] : string.Empty);
                }
                else
                {
                    Debug.Log("Attempted to add duplicate key: " + keyValue[0]);
                }

            }
        }
    }

    private void CheckDefaultLanguage()
    {
        if (ResetCustomLanguage)
        {
            PlayerPrefs.SetInt(HasCustomLanguageKey, 0);
            PlayerPrefs.Save();
        }
      
        // Until the player picks a language, the system language is applied on every Initialize,
        // with no reload.
        if (PlayerPrefs.GetInt(HasCustomLanguageKey, 0) == 0)
        {
            Language lang = GetCurrentSystemLanguage();

            SetCurrentLanguage(lang, false, false);
        }  
    }


    public static string GetString(string key)
    {
        // A missing or empty key yields an empty string rather than an exception.
        if (string.IsNullOrEmpty(key) || !Strings.ContainsKey(key))
        {
            return string.Empty;
        }
        return Strings[key];
    }

    public void SetFileLocalization(bool onStart = false)
    {
        LocalizationFilePath = "Localization/Final/";

        // A stored ID outside the listed cases leaves FileName unchanged from any earlier call.
        int LanguageID = PlayerPrefs.GetInt(SettingKey.Language.ToString(), 0);
        switch (LanguageID)
        {
            case (int)Language.Lang:
                FileName = Language.Lang.ToString();
                break;
            case (int)Language.NEW_LANG_SP:
                FileName = Language.NEW_LANG_SP.ToString();
                break;
            case (int)Language.NEW_LANG_FR:
                FileName = Language.NEW_LANG_FR.ToString();
                break;
            case (int)Language.NEW_LANG_DE:
                FileName = Language.NEW_LANG_DE.ToString();
                break;
            case (int)Language.NEW_LANG_IT:
                FileName = Language.NEW_LANG_IT.ToString();
                break;
            case (int)Language.NEW_LANG_PL:
                FileName = Language.NEW_LANG_PL.ToString();
                break;
            case (int)Language.NEW_LANG_HU:
                FileName = Language.NEW_LANG_HU.ToString();
                break;
            case (int)Language.NEW_LANG_CH:
                FileName = Language.NEW_LANG_CH.ToString();
                break;
            case (int)Language.NEW_LANG_RU:
                FileName = Language.NEW_LANG_RU.ToString();
                break;
        }

        // The prefix is reassigned above, so the path is rebuilt from scratch on each call.
        LocalizationFilePath += FileName;
    }
    public static Dictionary<string, string> GetDictionary()
    {
        return Strings;
    }

    public static Language GetCurrentLanguage()
    {

        // Reads the stored language ID and uses 0 when nothing is stored.
        return (Language)PlayerPrefs.GetInt(SettingKey.Language.ToString(), 0);
    }

    public static Language GetCurrentSystemLanguage()
    {
        // English, Unknown and any system language not listed here map to Language.Lang.
        SystemLanguage lang = Application.systemLanguage;

        switch (lang)
        {
            case SystemLanguage.English:
                return Language.Lang;
            case SystemLanguage.French:
                return Language.NEW_LANG_FR;
            case SystemLanguage.German:
                return Language.NEW_LANG_DE;
            case SystemLanguage.Hungarian:
                return Language.NEW_LANG_HU;
            case SystemLanguage.Italian:
                return Language.NEW_LANG_IT;
            case SystemLanguage.Polish:
                return Language.NEW_LANG_PL;
            case SystemLanguage.Russian:
                return Language.NEW_LANG_RU;
            case SystemLanguage.Spanish:
                return Language.NEW_LANG_SP;
            case SystemLanguage.ChineseSimplified:
                return Language.NEW_LANG_CH;
            case SystemLanguage.Unknown:
                return Language.Lang;
            default:
                return Language.Lang;
        }
    }

    public static void SetCurrentLanguage(Language newLang, bool reload = true, bool selectedByPlayer = false)
    {
        int lang = (int)newLang;

        // Marking the choice as the player's stops CheckDefaultLanguage from later overriding it
        // with the system language.
        if (selectedByPlayer)
        {
            PlayerPrefs.SetInt(HasCustomLanguageKey, 1);
            PlayerPrefs.Save();
        }

        // Nothing is saved or reloaded when the language is already current; re-picking the shown
        // flag only sets the player flag.
        if (Level.GameLanguage != lang)
        {
            PlayerPrefs.SetInt(SettingKey.Language.ToString(), lang);
            PlayerPrefs.Save();
            Level.GameLanguage = lang;

            if(reload)
            { 
                LevelLoader loader = new LevelLoader();
                loader.LoadLevelBlocking("Entry");
            }
        }
    }

}
