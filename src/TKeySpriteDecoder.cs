/*
 * Builds rich-text key prompts: GetKeySprite wraps a key name in bold, coloured markup, and ReInit
 * fills the static prompt strings by passing that markup together with language entries to
 * LanguageManager. The prompt fields stay empty until ReInit runs and keep the text from its last
 * call, so it has to run again before a change of language or key colour shows.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TKeySpriteDecoder {

    public static string Q_TO_SWITCH_MINEMODE = string.Empty;
    public static string Q_TO_SWITCH_DESTROYMODE = string.Empty;
    public static string Q_TO_SWITCH_POWERCABLEMODE = string.Empty;
    public static string Q_TO_SWITCH_MPCONTROLMODE = string.Empty;
    public static string H_TO_HIGHLIGHT = string.Empty;
    public static string Q_TO_ROTATE = string.Empty;
    public static string BUILD_ROOF_MSG0 = string.Empty;
    public static string BUILD_ROOF_MSG1 = string.Empty;
    public static string X_TO_DELETE = string.Empty;
    public static string EXEND_ZONE = string.Empty;

    static Dictionary<string, int> keyd;

    /// <summary>
    /// Keys match exactly and case-sensitively, so an unlisted key such as "q" or "G" returns an
    /// empty string. The colour is written as eight hex digits for red, green, blue and alpha.
    /// </summary>
    public static string GetKeySprite(string key) {
        switch (key) {
            case ("1"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'1'</color></b>";
            case ("2"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'2'</color></b>";
            case ("3"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'3'</color></b>";
            case ("4"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'4'</color></b>";
            case ("E"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'E'</color></b>";
            case ("F"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'F'</color></b>";
            case ("Q"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'Q'</color></b>";
            case ("X"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'X'</color></b>";
            case ("H"):
                return "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">'H'</color></b>";
        }
        return string.Empty;
    }

    public static void ReInit() {
        // The four mode-switch prompts share one entry and the Q key, so they hold identical text.
        Q_TO_SWITCH_MINEMODE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_switch_mode"), GetKeySprite("Q"));
        Q_TO_SWITCH_DESTROYMODE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_switch_mode"), GetKeySprite("Q"));
        Q_TO_SWITCH_POWERCABLEMODE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_switch_mode"), GetKeySprite("Q"));
        Q_TO_SWITCH_MPCONTROLMODE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_switch_mode"), GetKeySprite("Q"));
        H_TO_HIGHLIGHT = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_highlight"), GetKeySprite("H"));
        Q_TO_ROTATE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_rotate"), GetKeySprite("Q"));
        // BUILD_ROOF_MSG0 reuses the rotate entry and so matches Q_TO_ROTATE.
        BUILD_ROOF_MSG0 = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_rotate"), GetKeySprite("Q"));
        BUILD_ROOF_MSG1 = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_press_to_select_height"), GetKeySprite("E"));
        X_TO_DELETE = LanguageManager.ReplaceValues(LanguageManager.GetEntry("helper_hold_to_remove"), GetKeySprite("X"));
        // No key is substituted here, so this prompt is the raw language entry.
        EXEND_ZONE = LanguageManager.GetEntry("helper_hold_from_zone_to_extend");
    }
}
