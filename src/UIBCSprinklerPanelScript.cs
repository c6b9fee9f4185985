/*
 * Drives the sprinkler build-component menu panel, which shows a fertilizer load bar, a sprinkler
 * load bar, the one-hour sprinkle window and a status message. Init must run once to hook up the
 * visualization radio buttons, then ReInit binds a BuildComponentSprinkler. Unity's Update
 * re-reads that component each frame. Until ReInit has run, the null check in UpdateStuff keeps
 * the panel idle. The radio buttons write a global Settings value and then refresh all sprinkler
 * visualizers, so the choice affects every sprinkler and not just the bound one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UIBCSprinklerPanelScript : MonoBehaviour
{

    [SerializeField] Image imageLoadFertilizer;
    [SerializeField] public TextMeshProUGUI textProgressFertilizer;

    [SerializeField] Image imageLoadSprinkler;
    [SerializeField] public TextMeshProUGUI textProgressSprinkler;

    [SerializeField] UIRadioButtons uiRadioButtonsVis;

    [SerializeField] public TextMeshProUGUI textSprinkleTime;

    [SerializeField] public TextMeshProUGUI textInfo; 

    [SerializeField] UIMainSelectButtonPanelScript uiSelectButtonDayTimeUp;
    [SerializeField] UIMainSelectButtonPanelScript uiSelectButtonDayTimeDown;


    /// <summary>
    /// Bound by ReInit and read each frame, so the bars and texts always reflect this component's
    /// live controllers.
    /// </summary>
    private BuildComponentSprinkler buildComponent;


    public void Init()
    {
        // Registers ButtonActionVis as the radio callback, so the index a player picks is passed
        // on to the global visualization setting.
        uiRadioButtonsVis.Init(new System.Action<int>(ButtonActionVis));
    }

    public void ReInit(BuildComponentSprinkler buildComponent)
    {
        this.buildComponent = buildComponent;

        // The marked radio index is taken from the stored global setting by casting the enum to
        // int, so the buttons open showing the current choice.
        uiRadioButtonsVis.SetMarkedAtIndex((int)Settings.SPRINKLER_VISS);
        // Only the main owner may change the visualization mode; for anyone else the buttons are
        // shown but disabled.
        uiRadioButtonsVis.SetEnabled(buildComponent.NTIdentity.IsMainOwner());

        // Refreshes every sprinkler's visualizer at once, because the setting is global rather
        // than stored per component.
        BuildComponentSprinkler.UpdateAllVizualizers();
        UpdateStuff();
    }

    private void Update()
    {
        UpdateStuff();
    }

    private void UpdateStuff()
    {
        if (buildComponent == null)
        {
            return;
        }

        // The fertilizer bar always tracks its load controller against the current game time as a
        // 0–1 fill.
        imageLoadFertilizer.fillAmount = buildComponent.NTLoadControllerFertilizer.GetCurrentProgressFactor01(NTTimeManager.NTTimeGame);

        // The sprinkler bar only advances while the controller is RUNNING; in any other state it
        // is reset to empty.
        if (buildComponent.SprinklerController.State == BuildComponentSprinkler.SprinklerControllerI.STATE.RUNNING)
        {
            imageLoadSprinkler.fillAmount = buildComponent.SprinklerController.NTLoadControllerSprinkler.GetCurrentProgressFactor01(NTTimeManager.NTTimeGame);
        }
        else
        {
            imageLoadSprinkler.fillAmount = 0.0f;
        }

        // Shows a one-hour window, for example SprinkleDayTime 6 gives "6 - 7h".
        textSprinkleTime.text = buildComponent.SprinklerController.SprinkleDayTime.ToString() + " - " + (buildComponent.SprinklerController.SprinkleDayTime + 1).ToString() + "h";

        UpdateTexts();

        // The time buttons follow IsBuildMenuEnabled each frame, so they switch on or off as soon
        // as that permission changes.
        uiSelectButtonDayTimeUp.SetEnabled(buildComponent.NTIdentity.IsBuildMenuEnabled());
        uiSelectButtonDayTimeDown.SetEnabled(buildComponent.NTIdentity.IsBuildMenuEnabled()); ;
    }

    private void UpdateTexts()
    {
        if (buildComponent == null)
        {
            return;
        }

        // Status priority is no power, then running sprinkler, then fertilizer still loading, then
        // waiting. An unpowered unit reports no power even if it is also running.
        if (!buildComponent.BCM.IsPowerValid())
        {
            // In each branch the colors depend on IsBuildMenuEnabled: with it, the invalid,
            // no-power or valid colors are used; without it, the disabled and other-player colors
            // are used.
            textInfo.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            imageLoadFertilizer.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_NO_POWER : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;
            imageLoadSprinkler.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_NO_POWER : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;
            textInfo.text = LanguageManager.GetEntry("ui_ingame_bc_menu_sprinkler_msg_nopower");
        }
        else if (buildComponent.SprinklerController.State == BuildComponentSprinkler.SprinklerControllerI.STATE.RUNNING)
        {
            textInfo.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            imageLoadFertilizer.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_VALID : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;
            imageLoadSprinkler.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_VALID : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;
            // The percentage is the sprinkler progress truncated to int, for example 0.437 gives
            // "(43%)" on a new line under the message.
            textInfo.text = LanguageManager.GetEntry("ui_ingame_bc_menu_sprinkler_msg_loadsprinkler") + "\n(" + ((int)(buildComponent.SprinklerController.NTLoadControllerSprinkler.GetCurrentProgressFactor01(NTTimeManager.NTTimeGame) * 100.0f)) + "%)";
        }
        else
        {
            textInfo.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            imageLoadFertilizer.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_VALID : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;
            imageLoadSprinkler.color = buildComponent.NTIdentity.IsBuildMenuEnabled() ? MainManager.Constants.COLOR_BCMENU_BAR_VALID : MainManager.Constants.COLOR_BCMENU_BAR_OTHERPLAYER;

            // Only reached when powered and not running. While fertilizer is unfinished, its
            // truncated percentage is shown; once it is finished, the wait message is shown.
            if (!buildComponent.NTLoadControllerFertilizer.IsFinished(NTTimeManager.NTTimeGame))
            {
                string text = LanguageManager.GetEntry("ui_ingame_bc_menu_sprinkler_msg_loadfertilizer") + "\n("  + ((int)(buildComponent.NTLoadControllerFertilizer.GetCurrentProgressFactor01(NTTimeManager.NTTimeGame) * 100.0f)) + "%)";
                textInfo.text = text;
                textInfo.text = text;
            }
            else
            {
                textInfo.text = LanguageManager.GetEntry("ui_ingame_bc_menu_sprinkler_msg_wait");

            }
        }   
    }

    /// <summary>
    /// Maps the radio index to the global mode: 0 is THIS, 1 is ALL, and any other value is NONE.
    /// </summary>
    private void ButtonActionVis(int value)
    {
        if (value == 0)
        {
            Settings.SPRINKLER_VISS = Settings.SPRINKLER_VIS.THIS;
        }
        else if (value == 1)
        {
            Settings.SPRINKLER_VISS = Settings.SPRINKLER_VIS.ALL;
        }
        else
        {
            Settings.SPRINKLER_VISS = Settings.SPRINKLER_VIS.NONE;
        }

        // Re-marks the chosen index so the radio display matches the setting just written.
        uiRadioButtonsVis.SetMarkedAtIndex(value);


        BuildComponentSprinkler.UpdateAllVizualizers();
        AudioKeys.Play("aui_ui_checkbox00");
    }


    public void ButtonActionSprinkleTimeUp()
    {
        if (buildComponent == null)
        {
            return;
        }

        // Passes a step of +1 to the component rather than an absolute hour; the next frame's
        // UpdateStuff picks up the new window text.
        buildComponent.SetSprinkleDayTime(1);
    }

    public void ButtonActionSprinkleTimeDown()
    {
        if (buildComponent == null)
        {
            return;
        }

        // Passes a step of -1. Like the up button, it does nothing until ReInit has bound a
        // component.
        buildComponent.SetSprinkleDayTime(-1);
    }
}
