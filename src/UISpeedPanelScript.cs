/*
 * Controls the speed bar with pause, play and fast buttons. The buttons send the requested mode
 * through NTTimeManager.SendSyncTimeClient, and each frame UpdatePanel repaints the speed icon and
 * fill bar from NTTimeManager's wanted and current modes, using the same colour rules as the
 * in-game panel it owns and initialises. Button selection and the fast-mode-blocked state change
 * only when SetSpeedSelectedFromSpeedMode or UpdateInterrupt is called, not in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UISpeedPanelScript : MonoBehaviour
{
    [SerializeField] public UISpeedIngamePanelScript UISpeedIngamePanelScript;

    [SerializeField] private Sprite spriteStop;
    [SerializeField] private Sprite spritePlay;
    [SerializeField] private Sprite spriteFast;

    [SerializeField] private Image imageSpeed;

    [SerializeField] private Image imageFill;

    [SerializeField] private Image imageSpeedHint;
    [SerializeField] private Image imageFillHint;
    [SerializeField] private CanvasGroup canvasGroupHint;

    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonPause;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonPlay;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonFast;

    [SerializeField] public TextMeshProUGUI TextTime;

    [SerializeField] private Image imageFastModeBlocked;

    public void Init()
    {
        UISpeedIngamePanelScript.Init();

        imageFastModeBlocked.enabled = false;
    }
    public void SetSpeedSelectedFromSpeedMode(NTTimeManager.SPEEDMODE speedMode)
    {
        // All three are cleared first so that at most one ends selected, and a mode outside the
        // three leaves none selected; the fast-block state is then refreshed as well.
        uiSelectButtonPause.SetSelected(false);
        uiSelectButtonPlay.SetSelected(false);
        uiSelectButtonFast.SetSelected(false);
        switch (speedMode)
        {
            case NTTimeManager.SPEEDMODE.STOP:
                uiSelectButtonPause.SetSelected(true);
                break;
            case NTTimeManager.SPEEDMODE.PLAY:
                uiSelectButtonPlay.SetSelected(true);
                break;
            case NTTimeManager.SPEEDMODE.FAST:
                uiSelectButtonFast.SetSelected(true);
                break;
        }
        UpdateInterrupt();

    }

    public void UpdateInterrupt()
    {
        // While the interrupt controller blocks fast mode, the fast button is disabled and the
        // blocked icon shown; otherwise both are restored.
        if (NTSpeedInterruptManager.NTSpeedInterruptController.IsBlockFastMode())
        {
            imageFastModeBlocked.enabled = true;
            uiSelectButtonFast.SetEnabled(false);
        }
        else
        {
            imageFastModeBlocked.enabled = false;
            uiSelectButtonFast.SetEnabled(true);
        }
    }


    public void ReInitSpeedPanelsForceExit()
    {

        UpdatePanel();

        // Written after UpdatePanel so the bar ends full; the next Update rewrites it from
        // GetBarValue.
        imageFill.fillAmount = 1.0f;
    }

    public void UpdatePanel()
    {
        if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.STOP)
        {
            imageSpeed.sprite = spriteStop;
        }
        else if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.PLAY)
        {
            imageSpeed.sprite = spritePlay;
        }
        else if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.FAST)
        {
            imageSpeed.sprite = spriteFast;
        }

        // Red during an emergency stop or a forced stop exit; otherwise green, with the icon grey
        // while the current mode still differs from the wanted one.
        if (NTTimeManager.IsInEmergencyStop || NTTimeManager.IsForceStopModeExit)
        {

            imageSpeed.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED;
            imageFill.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED;

        }
        else
        {
            imageSpeed.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREEN;
            imageFill.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREEN;
            if (NTTimeManager.CurrentSpeedMode != NTTimeManager.WantSpeedMode)
            {
                imageSpeed.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREY;
            }
        }

        imageFill.fillAmount = NTTimeManager.GetBarValue();
    }
    private void Update()
    {
        UpdatePanel();
    }

    public void ButtonActionPlay00()
    {
        // These handlers only send a request (Play01 sends FAST, Play03 sends STOP), and the panel
        // then shows whatever NTTimeManager reports.
        NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.PLAY);
    }
    public void ButtonActionPlay01()
    {
        NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
    }
    public void ButtonActionPlay03()
    {
        NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
    }
}
