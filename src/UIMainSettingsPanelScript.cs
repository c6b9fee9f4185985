/*
 * Sets up and handles the main settings panel. Init wires the language dropdown to
 * MakeDropDownLanguageAction, applies the dark UI colour set, fills the demo mode button texts and
 * shows the current language without firing the callback. Language choices are written to
 * LanguageManager and saved through ItemLoader.SaveInitFile. A notice appears while the chosen
 * language differs from the one the program started with. The other public methods are button
 * handlers that open or close sub panels, jump to the in-game menu and play click sounds.
 */
using UnityEngine;
using TMPro;

public class UIMainSettingsPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private UIDropDownPanelScript DropDownLanguage;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiMainSelectButtonIngameSettings;

    [SerializeField]
    private GameObject gameObjectDemoMode;

    [SerializeField]
    private TextMeshProUGUI textLanguageInfo;

    [SerializeField]
    public GameObject goDemoModePanel;

    [SerializeField]
    public UIMainSelectButtonPanelScript uiButtonDemoModeState;

    [SerializeField]
    public UIMainSelectButtonPanelScript uiButtonDemoModeSwitch;

    public void Init()
    {
        DropDownLanguage.Init(MakeDropDownLanguageAction);
        // Always applies layout index 1, the ColorLinesDark set. Index 0 would choose
        // ColorLinesNormal, and other values change nothing.
        MakeDropDownActionUILayout(1);
        InitDemoMode();

        // Set after the callback is registered but without invoking it, so opening the panel
        // neither saves the init file nor plays the checkbox sound.
        DropDownLanguage.SetValueWithoutAction((int)LanguageManager.CurrentLanguageType);

        gameObjectDemoMode.SetActive(false);
        // Starts hidden; only MakeDropDownLanguageAction turns it on.
        textLanguageInfo.enabled = false;
    }

    private void MakeDropDownActionUILayout(int ddValue)
    {
        switch (ddValue)
        {
            case 0:
                MainManager.UIManager.SetAllColors(MainManager.UIManager.ColorLinesNormal);
                Log.Writeln(Log.INFO, "UILayout settet to: Normal");
                break;
            case 1:
                MainManager.UIManager.SetAllColors(MainManager.UIManager.ColorLinesDark);
                Log.Writeln(Log.INFO, "UILayout settet to: Dark");
                break;
            default:
                break;
        }
    }

    private void MakeDropDownLanguageAction(int ddValue)
    {
        // Maps dropdown indices 0 to 7 onto language types. Any other index leaves the language
        // unchanged but still saves, logs and plays the sound.
        switch (ddValue)
        {
            case 0:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.EN;
                break;
            case 1:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.DE;
                break;
            case 2:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.SC;
                break;
            case 3:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.RU;
                break;
            case 4:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.FR;
                break;
            case 5:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.SP;
                break;
            case 6:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.JP;
                break;
            case 7:
                LanguageManager.CurrentLanguageType = LanguageManager.LANGUAGE_TYPE.NL;
                break;
            default:
                break;
        }

        ItemLoader.SaveInitFile();

        Log.Writeln(Log.INFO, "Language set to: " + LanguageManager.CurrentLanguageType);

        AudioKeys.Play("aui_ui_checkbox00");
        // For example, if the program started in EN, choosing index 1 (DE) shows the notice and
        // choosing index 0 hides it again.
        textLanguageInfo.enabled = LanguageManager.CurrentLanguageType != LanguageManager.StartLanguageType;
    }

    public void ButtonActionExit()
    {
        MainManager.UIManager.UIMainPanelScript.ExitAllPanels();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetActive(bool isActive)
    {
        // The in-game settings button is refreshed on every show or hide, so it is enabled only
        // while a scene is loaded.
        ResetInGameButton();

        uiShiftHider.SetActive(isActive);

        if (isActive)
        {
            // When shown, the top settings panel is also opened, after InitAtIngameParent(false).
            MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.InitAtIngameParent(false);
            MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.SetActive(true);
        }
    }

    public void ResetInGameButton()
    {
        uiMainSelectButtonIngameSettings.SetEnabled(NTSettings.IS_SCENE_LOADED);
    }

    public void ButtonActionIngameMenu()
    {
        MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.JumpToIngameMenu();

        AudioKeys.Play("aui_ui_click00");
    }

    private void InitDemoMode()
    {
        // Texts follow Settings.IS_DEMOMODE as read during Init, and the other handlers do not
        // refresh them.
        uiButtonDemoModeState.SetText(LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "ui_demomodeswitch_msg_enabled" : "ui_demomodeswitch_msg_disabled"));
        uiButtonDemoModeSwitch.SetText(LanguageManager.GetEntry(Settings.IS_DEMOMODE ? "ui_demomodeswitch_msg_button_disable" : "ui_demomodeswitch_msg_button_enable"));
    }

    public void ButtonActionDemoModeState()
    {
        goDemoModePanel.gameObject.SetActive(true);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDemoModeSwitch()
    {
        // Saves the init file, closes the dialog and then quits the application, which
        // Application.Quit ignores inside the Unity editor.
        ItemLoader.SaveInitFile();

        goDemoModePanel.gameObject.SetActive(false);

        Application.Quit();
    }

    public void ButtonActionDemoModeClose()
    {
        goDemoModePanel.gameObject.SetActive(false);

        AudioKeys.Play("aui_ui_click00");
    }
}
