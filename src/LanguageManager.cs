using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Localized texts. The entries of a language ship as Resources/languages/&lt;folder&gt;/&lt;folder&gt;.json, a list
/// of Key/Value pairs. Inside an entry, {0}, {1}... take the values in order, and {c0}...{/c} colours the
/// text between them with the colour of that index. A key that no file holds shows as the key itself.
/// </summary>
public static class LanguageManager
{
    /// <summary>
    /// Order of the language drop-down and of the start screen's language buttons.
    /// </summary>
    public enum LANGUAGE_TYPE
    {
        EN,
        DE,
        SC,
        RU,
        FR,
        SP,
        JP,
        NL
    }

    public const string LOC_LANGUAGES = "languages/";
    public const string KEY_UNKNOWN = "unknown";

    /// <summary>
    /// The language chosen in the settings; it is saved to init.json and used from the next start.
    /// </summary>
    public static LANGUAGE_TYPE CurrentLanguageType = LANGUAGE_TYPE.EN;

    /// <summary>
    /// The language this session started with, whose entries are loaded.
    /// </summary>
    public static LANGUAGE_TYPE StartLanguageType { get; private set; } = LANGUAGE_TYPE.EN;

    public static Dictionary<string, string> Entries = new Dictionary<string, string>();

    private static readonly Regex regexValue = new Regex(@"\{(\d+)\}");
    private static readonly Regex regexColor = new Regex(@"\{c(\d+)\}|\{/c\}");

    [Serializable]
    public class JsonLanguage
    {
        public List<JsonLanguageEntry> Entries = new List<JsonLanguageEntry>();
    }

    [Serializable]
    public class JsonLanguageEntry
    {
        public string Key;
        public string Value;
    }

    #region Init
    /// <summary>
    /// Sets the language from its folder name ("en", "de", ...); an unknown name gives English. With
    /// isSave (the start screen's choice) the language is written to init.json and not asked again.
    /// </summary>
    public static void InitLanguageType(string languageFolder, bool isSave)
    {
        CurrentLanguageType = GetLanguageType(languageFolder);
        StartLanguageType = CurrentLanguageType;

        if (isSave)
        {
            Settings.IS_LANGUAGESELECT_START = false;

            // Only the language fields change, so the settings stored beside them stay as they are.
            string path = Application.dataPath + ItemLoader.LOC_INIT;
            ItemLoader.JsonInit jsonInit = ItemLoader.LoadInit<ItemLoader.JsonInit>(path) ?? new ItemLoader.JsonInit();
            jsonInit.Language = GetLanguageFolder(CurrentLanguageType);
            jsonInit.IsLanguageSelectOnStart = false;
            ItemLoader.SaveInit<ItemLoader.JsonInit>(jsonInit, path);
        }
    }

    public static void Init()
    {
        LoadEntries(StartLanguageType);
    }

    /// <summary>
    /// Reads the language files again and refreshes the texts on screen (console command "rlf").
    /// </summary>
    public static void ReloadAll()
    {
        LoadEntries(StartLanguageType);

        MainManager.UIManager.ResetLanguageEntries();
        MainManager.UIManager.UIStartScreenMenu.ReInitFromRLF();
        TKeySpriteDecoder.ReInit();
    }

    public static string GetLanguageFolder(LANGUAGE_TYPE languageType)
    {
        return languageType.ToString().ToLower();
    }

    private static LANGUAGE_TYPE GetLanguageType(string languageFolder)
    {
        foreach (LANGUAGE_TYPE languageType in Enum.GetValues(typeof(LANGUAGE_TYPE)))
        {
            if (GetLanguageFolder(languageType) == languageFolder)
            {
                return languageType;
            }
        }

        Log.Writeln(Log.WARN, "Unknown language '" + languageFolder + "', English is used");
        return LANGUAGE_TYPE.EN;
    }

    /// <summary>
    /// English is read first, so a key the chosen language lacks (or its whole file) shows in English.
    /// </summary>
    private static void LoadEntries(LANGUAGE_TYPE languageType)
    {
        Entries.Clear();
        AddEntriesOfLanguage(LANGUAGE_TYPE.EN);

        if (languageType != LANGUAGE_TYPE.EN)
        {
            AddEntriesOfLanguage(languageType);
        }

        Log.Writeln(Log.LOAD, "Language entries loaded: " + Entries.Count + " (" + languageType + ")");
    }

    private static void AddEntriesOfLanguage(LANGUAGE_TYPE languageType)
    {
        string folder = GetLanguageFolder(languageType);
        TextAsset textAsset = Resources.Load<TextAsset>(LOC_LANGUAGES + folder + "/" + folder);

        if (textAsset == null)
        {
            Log.Writeln(Log.WARN, "No language file for " + languageType);
            return;
        }

        JsonLanguage jsonLanguage = JsonUtility.FromJson<JsonLanguage>(textAsset.text);

        foreach (JsonLanguageEntry entry in jsonLanguage.Entries)
        {
            Entries[entry.Key] = entry.Value;
        }
    }
    #endregion

    #region Entries
    public static string GetEntry(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }

        string value;
        return Entries.TryGetValue(key, out value) ? value : key;
    }

    /// <summary>
    /// Looks up each key of the list; null or empty ones are kept as they are.
    /// </summary>
    public static List<string> GetEntrysNotReplaceNullOrEmpty(List<string> keys)
    {
        List<string> entries = new List<string>();

        foreach (string key in keys)
        {
            entries.Add(string.IsNullOrEmpty(key) ? key : GetEntry(key));
        }
        return entries;
    }

    public static string GetValueUnknown()
    {
        return GetEntry(KEY_UNKNOWN);
    }

    public static string GetEntryAndReplaceValues(string key, params string[] values)
    {
        return ReplaceValues(GetEntry(key), values);
    }

    public static string GetEntryAndReplaceValuesJob(string key, params string[] values)
    {
        return ReplaceValuesJob(GetEntry(key), values);
    }

    /// <summary>
    /// The values are highlighted: bold and/or italic.
    /// </summary>
    public static string GetEntryAndReplaceValuesHL(string key, bool isBold, bool isItalic, params string[] values)
    {
        string[] valuesHL = new string[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            valuesHL[i] = values[i];
            if (isItalic)
            {
                valuesHL[i] = "<i>" + valuesHL[i] + "</i>";
            }
            if (isBold)
            {
                valuesHL[i] = "<b>" + valuesHL[i] + "</b>";
            }
        }
        return ReplaceValues(GetEntry(key), valuesHL);
    }
    #endregion

    #region Replace
    /// <summary>
    /// Puts value i in place of each {i}. A placeholder without a value stays as it is; the values
    /// themselves are not searched again.
    /// </summary>
    public static string ReplaceValues(string text, params string[] values)
    {
        return regexValue.Replace(text, match =>
        {
            int index = int.Parse(match.Groups[1].Value);
            return index < values.Length ? values[index] : match.Value;
        });
    }

    /// <summary>
    /// Job descriptions: like ReplaceValues, with the values (targets, items, names) in bold.
    /// </summary>
    public static string ReplaceValuesJob(string text, params string[] values)
    {
        string[] valuesBold = new string[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            valuesBold[i] = "<b>" + values[i] + "</b>";
        }
        return ReplaceValues(text, valuesBold);
    }

    /// <summary>
    /// Turns the colour markers into colour tags: {cN} takes colour N (the last one when there are
    /// fewer), {/c} ends it. Without withDatesTamp, or without colours, the markers are removed.
    /// </summary>
    public static string ReplaceColors(string text, bool withDatesTamp, params Color[] colors)
    {
        return regexColor.Replace(text, match =>
        {
            if (!withDatesTamp || colors.Length == 0)
            {
                return string.Empty;
            }
            if (!match.Groups[1].Success)
            {
                return "</color>";
            }

            int index = Math.Min(int.Parse(match.Groups[1].Value), colors.Length - 1);
            return "<color=#" + ColorUtility.ToHtmlStringRGBA(colors[index]) + ">";
        });
    }

    public static string ColorText(string text, Color color, bool isBold)
    {
        string colored = "<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + text + "</color>";
        return isBold ? "<b>" + colored + "</b>" : colored;
    }
    #endregion

    #region Messages
    /// <summary>
    /// Log message: each value in its own colour.
    /// </summary>
    public static string CreateMsg(string key, params LMColorMsg[] colorMsgs)
    {
        string[] values = new string[colorMsgs.Length];

        for (int i = 0; i < colorMsgs.Length; i++)
        {
            values[i] = ColorText(colorMsgs[i].Msg, colorMsgs[i].Color, false);
        }
        return ReplaceValues(GetEntry(key), values);
    }

    /// <summary>
    /// Log message: all values in one colour.
    /// </summary>
    public static string CreateMsg(string key, Color color, params string[] values)
    {
        string[] valuesColored = new string[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            valuesColored[i] = ColorText(values[i], color, false);
        }
        return ReplaceValues(GetEntry(key), valuesColored);
    }

    /// <summary>
    /// Log message with one value in colorValue; the entry's colour markers take colorText.
    /// </summary>
    public static string CreateMsg(string key, string value, Color colorValue, Color colorText)
    {
        return CreateMsg(key, new string[] { value }, new Color[] { colorValue }, new Color[] { colorText });
    }

    /// <summary>
    /// Log message: value i in colorsValues[i] (uncoloured without one); the entry's colour markers take
    /// colorsText.
    /// </summary>
    public static string CreateMsg(string key, string[] values, Color[] colorsValues, Color[] colorsText)
    {
        string[] valuesColored = new string[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            valuesColored[i] = i < colorsValues.Length ? ColorText(values[i], colorsValues[i], false) : values[i];
        }
        return ReplaceColors(ReplaceValues(GetEntry(key), valuesColored), true, colorsText);
    }
    #endregion
}
