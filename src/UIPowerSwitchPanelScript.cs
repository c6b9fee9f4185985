/*
 * Drives the panel for the selected power switch in one of two layouts. A plain default switch
 * uses on/off radio buttons. A timer switch uses radio buttons plus a time schedule editor and a
 * status line. Init wires the button callbacks and prepares the schedule widget once. ReInit
 * caches the selected switch in BuildComponentPowerSwitch, shows the layout matching its Type and
 * marks the buttons. From then on Unity's Update refreshes the timer status line every frame from
 * that cached reference until the next ReInit replaces it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIPowerSwitchPanelScript : MonoBehaviour
{
    [SerializeField]
    GameObject goDefault;
    [SerializeField]
    GameObject goTimer;

    [SerializeField]
    UIRadioButtonsWant uiRadioButtonsDefault;
    [SerializeField]
    UIRadioButtonsWant uiRadioButtonsTimer;

    [SerializeField]
    UIButtonTimeSchedule uiButtonTimeSchedule;

    [SerializeField]
    TextMeshProUGUI textTimerInfo;

    //
    // properties
    //
    public BuildComponentPowerSwitch BuildComponentPowerSwitch;

    //
    // methods
    //
    public void Init()
    {
        // toggle default
        uiRadioButtonsDefault.Init(ButtonActionSwitchStateDefault);

        // radio button timer
        uiRadioButtonsTimer.Init(ButtonActionSwitchStateTimer);

        // init
        uiButtonTimeSchedule.Init();
    }

    public void ReInit()
    {
        // The field is overwritten even when the selection is null, which stops Update and the
        // button handlers from acting on a switch that is no longer selected.
        BuildComponentPowerSwitch = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerSwitch;
        if (BuildComponentPowerSwitch == null)
        {
            return;
        }

        // Both layouts are hidden first, so exactly one is shown for DEFAULT or TIMER, and none
        // for any other Type.
        goDefault.SetActive(false);
        goTimer.SetActive(false);
        if(BuildComponentPowerSwitch.Type == BuildComponentPowerSwitch.TYPE.DEFAULT)
        {
            goDefault.SetActive(true);
            uiRadioButtonsDefault.SetMarkedAtIndex(BuildComponentPowerSwitch.WantIntState.CurrentValue, BuildComponentPowerSwitch.WantIntState.WantValue);
            uiRadioButtonsDefault.SetEnabled(BuildComponentPowerSwitch.NTIdentity.IsMainOwner());
        }
        else if (BuildComponentPowerSwitch.Type == BuildComponentPowerSwitch.TYPE.TIMER)
        {
            goTimer.SetActive(true);
            uiRadioButtonsTimer.SetMarkedAtIndex(BuildComponentPowerSwitch.WantIntState.CurrentValue, BuildComponentPowerSwitch.WantIntState.WantValue);
            uiRadioButtonsTimer.SetEnabled(BuildComponentPowerSwitch.NTIdentity.IsMainOwner());
            // The schedule widget gets the requested schedule, the switch's client setter as its
            // change callback, and whether the local player owns the switch, which controls
            // editing.
            uiButtonTimeSchedule.ReInit(BuildComponentPowerSwitch.WantTimeSchedule, BuildComponentPowerSwitch.SetTimeScheduleStateClient, BuildComponentPowerSwitch.NTIdentity.IsMainOwner());
        }
     
        UpdateUITimer();
    }

    private void Update()
    {
        UpdateUITimer();
    }

    /// <summary>
    /// Builds the status line for timer switches only. It reports "not used" when the switch state
    /// is not TIMER, and on or off otherwise. A no-power note is appended in every case, and the
    /// text is coloured and bolded when power is invalid.
    /// </summary>
    private void UpdateUITimer()
    {
        // timer is seperate
        if (BuildComponentPowerSwitch == null)
        {
            return;
        }
        if (BuildComponentPowerSwitch.Type == BuildComponentPowerSwitch.TYPE.TIMER)
        {
            string text = string.Empty;
            // The comparison uses CurrentValue, the confirmed state, so the line changes only once
            // the switch itself has moved to TIMER, not when it has only been requested.
            if(BuildComponentPowerSwitch.WantIntState.CurrentValue != (int)BuildComponentPowerSwitch.STATE.TIMER)
            {
                text = LanguageManager.GetEntry("ui_ingame_bc_menu_powerswitch_field_timer_not_used");
            }
            else
            {
                // isSwitchOn
                if (BuildComponentPowerSwitch.IsSwitchOn)
                {
                    text = LanguageManager.GetEntry("ui_ingame_bc_menu_powerswitch_field_timer_on");
                }
                // longer off
                else if(!BuildComponentPowerSwitch.IsSwitchOn)
                {
                    text = LanguageManager.GetEntry("ui_ingame_bc_menu_powerswitch_field_timer_off");
                }
            }
            // no energy, no work
            if(!BuildComponentPowerSwitch.BCM.IsPowerValid())
            {
                text += " " + LanguageManager.GetEntry("ui_ingame_bc_menu_powerswitch_field_timer_no_power");
            }

            textTimerInfo.text = text;
            textTimerInfo.color = BuildComponentPowerSwitch.BCM.IsPowerValid() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            textTimerInfo.fontStyle = BuildComponentPowerSwitch.BCM.IsPowerValid() ? FontStyles.Normal : FontStyles.Bold;
        }
    }

    /// <summary>
    /// Radio button callback for the default layout; index is the chosen state, sent as a client
    /// request before the click sound plays.
    /// </summary>
    public void ButtonActionSwitchStateDefault(int index)
    {
        if (BuildComponentPowerSwitch == null)
        {
            return;
        }

        BuildComponentPowerSwitch.SetStateClient(index);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Same request as the default handler; it exists separately so each radio group has its own
    /// callback.
    /// </summary>
    public void ButtonActionSwitchStateTimer(int index)
    {
        if (BuildComponentPowerSwitch == null)
        {
            return;
        }

        BuildComponentPowerSwitch.SetStateClient(index);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Forwards to the schedule widget so it can drop its state; the cached switch reference here
    /// is left untouched.
    /// </summary>
    public void SetNull()
    {
        uiButtonTimeSchedule.SetNull();
    }
}
