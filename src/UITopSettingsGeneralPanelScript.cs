/// <summary>
/// Runs the general settings panel: it mirrors the static Settings, AIDifficultyManager and
/// UIManager values into sliders, drop-downs, radio buttons and check marks, and writes user
/// changes back. Init must run first, because it fills each control and registers the callback that
/// later receives the chosen index or click. Most callbacks cast the index straight to a Settings
/// enum, refresh any affected UI, and then call SaveAndLoadManager.SetSaveInitToDo. Update
/// re-enables the tutorial reset button after its cooldown and refreshes the peace-time countdown
/// each frame. ReInitSettings, UpdateDifficulty and UpdatePeaceTime re-sync controls that depend on
/// state changed elsewhere, such as the network role or the difficulty.
/// </summary>
public class UITopSettingsGeneralPanelScript : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    public UISlider SliderIconCountRange;

    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextIconCountRange;

    //test

    [UnityEngine.SerializeField]
    public UISlider SliderTest;

    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextTest;

    [UnityEngine.SerializeField]
    public UISlider SliderTest2;

    [UnityEngine.SerializeField]
    public TMPro.TextMeshProUGUI TextTest2;

    //test

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuTemperatureType;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuCurrencyType;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuCreatureHealthPanels;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuNpcNamePanels;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuIconShowPanels;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuRelationShipActionPanels;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuMoodActionPanels;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuAutoSave;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuToolTips;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuTransparentMode;

    [UnityEngine.SerializeField]
    public UIDropDownMenu UIDropDownMenuExplorerMode;

    [UnityEngine.SerializeField]
    private UIRadioButtons uiRadioButtonsDifficulty;

    [UnityEngine.SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkSpeedModeNormal;

    [UnityEngine.SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkSpeedStopOnEventsSP;

    [UnityEngine.SerializeField]
    private UIMainSelectButtonPanelScript uiButtonTutorielReset;

    [UnityEngine.SerializeField]
    private TMPro.TextMeshProUGUI textDifficultyDesc;

    [UnityEngine.SerializeField]
    private TMPro.TextMeshProUGUI textPeaceTimeLeft;

    [UnityEngine.SerializeField]
    private UIMainSelectButtonPanelScript uiButtonPeaceTime;

    /// <summary>
    /// Gates the tutorial reset button. ButtonActionResetTutorial disables the button and calls
    /// SetMin, and Update enables it again once Check returns true. The constructor is given 5 *
    /// 1000.
    /// </summary>
    private NTTimerCoolDown ntTimerTutorialReset = new NTTimerCoolDown(5 * 1000);

    public void Init()
    {
        // The slider is set before the label, and the label shows the same integer. For example, a
        // range of 12 gives the text "12".
        SliderIconCountRange.Slider.value = Settings.ICON_COUNT_RANGE;
        TextIconCountRange.text = string.Empty + Settings.ICON_COUNT_RANGE;

        // These two sliders edit UIManager values directly and are not saved. Their labels use the
        // format "0.00", so 0.456 appears as "0.46".
        SliderTest.Slider.value = MainManager.UIManager.PanelAlpha;
        TextTest.text = MainManager.UIManager.PanelAlpha.ToString("0.00");

        SliderTest2.Slider.value = MainManager.UIManager.LinesColor;
        TextTest2.text = MainManager.UIManager.LinesColor.ToString("0.00");

        // Each drop-down is given the current enum value as its selected index, and its callback
        // casts the chosen index back to the enum. List position i must therefore match enum value
        // i. Reordering these labels would store a different mode than the one shown.
        UIDropDownMenuTemperatureType.ReInit((int)Settings.TEMPERATURE_MODE, ResetTemperatureType,
            UIDropDownMenu.CreateList(new string[] { "°C", "°F", "K" }));

        UIDropDownMenuCurrencyType.ReInit((int)Settings.CURRENCY_MODE, ResetCurrencyType,
            UIDropDownMenu.CreateList(new string[] { "$", "€", "£", "руб" }));

        UIDropDownMenuCreatureHealthPanels.ReInit((int)Settings.CREATURE_HEALTH_PANEL_MODE, ResetCreatureHealthPanels,
            UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_general_always_title"),
                LanguageManager.GetEntry("ui_settings_menu_general_aniamls_msg_wheninjured")));

        UIDropDownMenuNpcNamePanels.ReInit((int)Settings.NPC_NAME_PANEL_MODE, ResetNpcNamePanels,
            UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_general_always_title"),
                LanguageManager.GetEntry("ui_settings_menu_general_colonists_msg_whenworking")));

        UIDropDownMenuIconShowPanels.ReInit((int)Settings.ICON_SHOW_PANEL_MODE, ResetIconShowPanels,
            UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_settings_menu_general_items_msg_normal"),
                LanguageManager.GetEntry("ui_general_always_title")));

        UIDropDownMenuExplorerMode.ReInit((int)Settings.EXPLORER_MODE, DropDownActionExplorerMode,
        UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_general_on_title")));

        UIDropDownMenuRelationShipActionPanels.ReInit((int)Settings.RELATIONSHIP_ACTION_PENAL_MODE, ResetRelationShipActionPanels,
            UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_general_important_title"),
                LanguageManager.GetEntry("ui_general_all_title")));

        UIDropDownMenuMoodActionPanels.ReInit((int)Settings.MOOD_ACTION_PENAL_MODE, ResetMoodActionPanels,
            UIDropDownMenu.CreateList(
                LanguageManager.GetEntry("ui_general_off_title"),
                LanguageManager.GetEntry("ui_general_on_title")));

        // Enum.GetValues returns the values in order of their underlying numbers. Each lowercased
        // member name is appended to the language key prefix, so a member named Foo would look up
        // "ui_ingame_settings_autosave_value_foo".
        var aUTOSAVE_MODE_names = System.Enum.GetValues(typeof(Settings.AUTOSAVEMODE));

        var AUTOSAVE_MODE_names = new string[aUTOSAVE_MODE_names.Length];

        for (int i = 0; i < aUTOSAVE_MODE_names.Length; i++)
        {
            AUTOSAVE_MODE_names[i] = LanguageManager.GetEntry("ui_ingame_settings_autosave_value_" + (((Settings.AUTOSAVEMODE)aUTOSAVE_MODE_names.GetValue(i))).ToString().ToLower());
        }

        // ResetAutoSave casts the picked position straight back to AUTOSAVEMODE. Position i
        // therefore stands for enum value i, which holds when the values run 0, 1, 2 and so on.
        UIDropDownMenuAutoSave.ReInit((int)Settings.AUTOSAVE_MODE, ResetAutoSave, UIDropDownMenu.CreateList(AUTOSAVE_MODE_names));

        string[] toolTips = new string[]
        {
                    LanguageManager.GetEntry("ui_settings_menu_general_tooltips_msg_s1"),
                    LanguageManager.GetEntry("ui_settings_menu_general_tooltips_msg_s2"),
                    LanguageManager.GetEntry("ui_settings_menu_general_tooltips_msg_s3"),
                    LanguageManager.GetEntry("ui_settings_menu_general_tooltips_msg_s4")
        };

        UIDropDownMenuToolTips.ReInit((int)Settings.TOOLTIP_MODE, ResetToolTips, UIDropDownMenu.CreateList(toolTips));

        UIDropDownMenuTransparentMode.ReInit((int)Settings.TRANSPARENT_MODE, ResetTransparentMode,
            UIDropDownMenu.CreateList(LanguageManager.GetEntry("ui_settings_menu_general_transparentmode_msg_combined"),
            LanguageManager.GetEntry("ui_settings_menu_general_transparentmode_msg_open")));

        // Registers the callback before marking the current difficulty. SetMarkedAtIndex uses the
        // enum's integer value as the button index.
        uiRadioButtonsDifficulty.Init(DropDownActionDifficulty);
        uiRadioButtonsDifficulty.SetMarkedAtIndex((int)AIDifficultyManager.CURRRENT_DIFFICULTY);

        // The click handler flips the stored flag itself, so SetOn here only shows the loaded
        // value.
        uiButtonCheckMarkSpeedModeNormal.SetActionClick(ButtonActionIsSpaceActivatePlayMode);
        uiButtonCheckMarkSpeedModeNormal.SetOn(Settings.IS_SPACE_ACTIVATE_PLAY_MODE);

        uiButtonCheckMarkSpeedStopOnEventsSP.SetActionClick(ButtonActionIsStopOnEventsSP);
        uiButtonCheckMarkSpeedStopOnEventsSP.SetOn(Settings.IS_STOP_ON_EVENTS_SP);

        // In demo mode the explorer drop-down still shows the current mode but cannot be changed.
        if (Settings.IS_DEMOMODE)
        {
            UIDropDownMenuExplorerMode.SetEnabled(false);
        }
    }

    private void Update()
    {
        // The timer is advanced every frame, before Check is read below.
        ntTimerTutorialReset.Update();

        // While peace lasts, the text is rebuilt every frame from the localized label and the time
        // left, formatted by NTTimeManager. Once peace is over it is no longer updated, and
        // UpdatePeaceTime hides it.
        if (!AIDifficultyManager.IS_TIME_OF_PEACE_OVER) textPeaceTimeLeft.text = LanguageManager.GetEntry("ui_newgame_menu_scenario_peacetime") + " " + NTTimeManager.ConvertToCoolMappedValue(AIDifficultyManager.GetPeaceTimeLeft(NTTimeManager.NTTimeGame));

        if (ntTimerTutorialReset.Check())
        {
            // The IsEnabled test avoids calling SetEnabled every frame after the cooldown has
            // passed.
            if (!uiButtonTutorielReset.IsEnabled) uiButtonTutorielReset.SetEnabled(true);
        }
    }

    /// <summary>
    /// Re-syncs two drop-downs with Settings values that can change outside this panel. Difficulty
    /// can only be changed by the server or in single player.
    /// </summary>
    public void ReInitSettings()
    {
        UIDropDownMenuTransparentMode.SetSelectedOnIndex((int)Settings.TRANSPARENT_MODE);
        UIDropDownMenuExplorerMode.SetSelectedOnIndex((int)Settings.EXPLORER_MODE);
        uiRadioButtonsDifficulty.SetEnabled(NTSettings.IsServer() || NTSettings.IsSinglePlayer());
    }

    /// <summary>
    /// Re-marks the current difficulty and refreshes its description. Like ReInitSettings, it
    /// allows changes only for the server or in single player.
    /// </summary>
    public void UpdateDifficulty()
    {
        uiRadioButtonsDifficulty.SetMarkedAtIndex((int)AIDifficultyManager.CURRRENT_DIFFICULTY);
        uiRadioButtonsDifficulty.SetEnabled(NTSettings.IsServer() || NTSettings.IsSinglePlayer());

        textDifficultyDesc.text = AIDifficultyManager.GetDescDifficulty0();
    }

    /// <summary>
    /// The peace-time button is enabled only on the server, and the button and countdown text are
    /// hidden once peace is over.
    /// </summary>
    public void UpdatePeaceTime()
    {
        uiButtonPeaceTime.SetEnabled(NTSettings.IsServer());
        textPeaceTimeLeft.enabled = !AIDifficultyManager.IS_TIME_OF_PEACE_OVER;
        uiButtonPeaceTime.gameObject.SetActive(!AIDifficultyManager.IS_TIME_OF_PEACE_OVER);
    }


    //buttons

    public void ButtonActionMainMenu()
    {
        // Toggles the menu: from DEFAULT it switches to MENU, and from any other mode it returns
        // to DEFAULT.
        MainManager.UIManager.SetUIMode((MainManager.UIManager.UIMode == UIManager.UIMODE.DEFAULT ? UIManager.UIMODE.MENU : UIManager.UIMODE.DEFAULT));

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// The UIButtonCheckMark argument is unused. The flag is flipped from its stored value, pushed
    /// back to the check mark, and then a save is requested.
    /// </summary>
    public void ButtonActionIsSpaceActivatePlayMode(UIButtonCheckMark u)
    {
        Settings.IS_SPACE_ACTIVATE_PLAY_MODE = !Settings.IS_SPACE_ACTIVATE_PLAY_MODE;

        uiButtonCheckMarkSpeedModeNormal.SetOn(Settings.IS_SPACE_ACTIVATE_PLAY_MODE);

        AudioKeys.Play("aui_ui_checkbox00");

        SaveAndLoadManager.SetSaveInitToDo();
    }

    public void ButtonActionIsStopOnEventsSP(UIButtonCheckMark u)
    {
        Settings.IS_STOP_ON_EVENTS_SP = !Settings.IS_STOP_ON_EVENTS_SP;

        uiButtonCheckMarkSpeedStopOnEventsSP.SetOn(Settings.IS_STOP_ON_EVENTS_SP);

        AudioKeys.Play("aui_ui_checkbox00");

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// Resets the tutorial, disables its button and starts the cooldown, so the button returns only
    /// when Update sees Check succeed. A green log message confirms the reset.
    /// </summary>
    public void ButtonActionResetTutorial()
    {
        TutorialManager.Reset();

        AudioKeys.Play("aui_ui_click00");

        this.ntTimerTutorialReset.SetMin();

        uiButtonTutorielReset.SetEnabled(false);

        LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntry("ui_ingame_logmsg_tutorial_reset"), true, MainManager.Constants.COLOR_LM_GREEN));
    }

    /// <summary>
    /// The click sound always plays, but peace time is ended only when this instance is the server.
    /// </summary>
    public void ButtonDisablePeaceTime()
    {
        AudioKeys.Play("aui_ui_click00");

        if (NTSettings.IsServer()) AIDifficultyManager.NTSetTimeOfPeaceOverServer();
    }

    //action

    private void DropDownActionDifficulty(int value)
    {
        AIDifficultyManager.NTSetDifficultyServer(value);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Changes the explorer mode and lets ItemExplorationManager apply it. No save is requested
    /// here.
    /// </summary>
    private void DropDownActionExplorerMode(int index)
    {
        Settings.EXPLORER_MODE = (Settings.EXPLORERMODE)index;

        ItemExplorationManager.ChangeExplorerMode();
    }

    private void ResetTemperatureType(int index)
    {
        Settings.TEMPERATURE_MODE = (Settings.TEMPERATUREMODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// After storing the new currency mode, the currency texts in the icon overview and resource
    /// overview panels are refreshed so they show the new symbol.
    /// </summary>
    private void ResetCurrencyType(int index)
    {
        Settings.CURRENCY_MODE = (Settings.CURRENCYMODE)index;

        MainManager.UIManager.UIIconsOverviewPanel.TryResetCurrencyTexts();

        MainManager.UIManager.UIResourceOverViewPanelScript.TryResetCurrencyTexts();

        SaveAndLoadManager.SetSaveInitToDo();
    }

    private void ResetCreatureHealthPanels(int index)
    {
        Settings.CREATURE_HEALTH_PANEL_MODE = (Settings.CREATURE_HEALTHPANEL_MODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// Each existing NPC name panel is re-initialized so the new mode takes effect at once, not
    /// only on panels created later.
    /// </summary>
    private void ResetNpcNamePanels(int index)
    {
        Settings.NPC_NAME_PANEL_MODE = (Settings.NPC_NAMEPANEL_MODE)index;

        foreach (UIIconNpcNamePanelScript u in MainManager.UIManager.UIIconsOverviewPanel.UIIconNpcNamePanelScripts) u.ReInitPanel();

        SaveAndLoadManager.SetSaveInitToDo();
    }

    private void ResetRelationShipActionPanels(int index)
    {
        Settings.RELATIONSHIP_ACTION_PENAL_MODE = (Settings.RELATIONSHIP_ACTIONPENAL_MODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    private void ResetMoodActionPanels(int index)
    {
        Settings.MOOD_ACTION_PENAL_MODE = (Settings.MOOD_ACTIONPENAL_MODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    private void ResetIconShowPanels(int index)
    {
        Settings.ICON_SHOW_PANEL_MODE = (Settings.ICON_SHOWPANEL_MODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// ReInitAutoSave is called before the save request, so the auto-save schedule follows the new
    /// mode.
    /// </summary>
    private void ResetAutoSave(int index)
    {
        Settings.AUTOSAVE_MODE = (Settings.AUTOSAVEMODE)index;

        SaveAndLoadManager.ReInitAutoSave();

        SaveAndLoadManager.SetSaveInitToDo();
    }

    private void ResetToolTips(int index)
    {
        Settings.TOOLTIP_MODE = (Settings.TOOLTIPMODE)index;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// The transparent layers and the top action panels are rebuilt from the new mode before the
    /// save is requested.
    /// </summary>
    private void ResetTransparentMode(int index)
    {
        Settings.TRANSPARENT_MODE = (Settings.TRANSPARENTMODE)index;

        TransparentLayerManager.ResetFromTransparentMode();

        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ReInitPanels();

        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// The float slider value is truncated toward zero by the int cast, so 7.8 becomes 7. The label
    /// and the setting both get this integer.
    /// </summary>
    public void SliderActionIconCountRange()
    {
        var value = (int)SliderIconCountRange.Slider.value;

        TextIconCountRange.text = string.Empty + value;

        Settings.ICON_COUNT_RANGE = value;

        SaveAndLoadManager.SetSaveInitToDo();
    }

    //test

    public void SliderActionTest()
    {
        var value = SliderTest.Slider.value;

        MainManager.UIManager.PanelAlpha = value;

        TextTest.text = MainManager.UIManager.PanelAlpha.ToString("0.00");

        MainManager.UIManager.SetPanelColors();
    }

    /// <summary>
    /// Stores the slider value as the line color, updates the label and rebuilds the hair lines.
    /// This value is not saved.
    /// </summary>
    public void SliderActionTest2()
    {
        var value = SliderTest2.Slider.value;

        MainManager.UIManager.LinesColor = value;

        TextTest2.text = MainManager.UIManager.LinesColor.ToString("0.00");

        MainManager.UIManager.ResetHairLines();
    }
}
