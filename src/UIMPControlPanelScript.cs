/*
 * Multiplayer control panel for the main owner. It lists the players from the state manager, each
 * with a check mark, and lets the local player pick a control type for placing a banner. It also
 * shows the cool-down until the next control as a fill bar. Player slots are fixed serialized rows
 * that ReInitPlayers fills in order, and the bar is refreshed on ReInit and then every frame while
 * the panel is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMPControlPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private Image imageBarNextMPControl;
    
    [SerializeField]
    public UIMainSelectButtonPanelScript uiSelectButtonMPTypeDefault;

    [SerializeField]
    public UIMainSelectButtonPanelScript uiSelectButtonMPTypeAttack;

    [SerializeField]
    public UIMainSelectButtonPanelScript uiSelectButtonMPTypeDefend;    

    [System.Serializable]
    private class UIMPPlayerSlot
    {
        [SerializeField]
        public UnityEngine.UI.Image ImagePanel;

        [SerializeField]
        public UIFactionBannerPanelScript uiFactionBannerPanelScript;

        [SerializeField]
        public UIButtonCheckMark UICheckMark;

        [SerializeField]
        private TextMeshProUGUI TextPlayerName;

        public AIPlayer AIPlayer;

        public void ReInit(bool isSelected, AIPlayer aiPlayer)
        {
            // The callback is rewired on every ReInit so that it refers to this slot's current
            // player.
            this.UICheckMark.SetActionDown(this.ButtonActionCheckMark);
            this.UICheckMark.SetOn(isSelected);
            this.UICheckMark.SetEnabled(true);

            this.TextPlayerName.text = aiPlayer.Title;

            this.AIPlayer = aiPlayer;

            this.uiFactionBannerPanelScript.gameObject.SetActive(true);
            this.uiFactionBannerPanelScript.ReInit(aiPlayer, NTSettings.MAIN_OWNER_ID);
        }

        public void SetNull()
        {
            this.UICheckMark.SetOn(false);
            this.UICheckMark.SetEnabled(false);

            this.TextPlayerName.text = "-";

            this.uiFactionBannerPanelScript.gameObject.SetActive(false);
        }

        public void ButtonActionCheckMark(UIButtonCheckMark u)
        {
            // The mark is set from the state manager right after the request instead of being
            // flipped locally, so it shows whatever state is reported back.
            AIPlayerStateManager.NTSetAIPlayerStateMPControlClient(this.AIPlayer.OwnerID);
            
            AudioKeys.Play("aui_ui_checkbox00");
            u.SetOn(AIPlayerStateManager.GetAIPlayerStateMPControlPingAt(this.AIPlayer.OwnerID));
        }
    }

    [SerializeField]
    private List<UIMPPlayerSlot> UIMPPlayerSlots = new List<UIMPPlayerSlot>();

    public void Init()
    {
        // The GameObject stays active and visibility is handled only through the shift hider, so
        // Update keeps running and checks IS_ACTIVE itself.
        base.gameObject.SetActive(true);

        this.SetNull();
    }

    public void ReInit()
    {
        this.SetActive(true);

        this.ReInitPlayers();
        // Fills the bar immediately instead of waiting for the next frame.
        this.UpdateStuff();
    }

    private void ReInitPlayers()
    {
        // All slots are cleared first, so rows beyond the current player count show as empty.
        foreach (UIMPPlayerSlot s in this.UIMPPlayerSlots)
        {
            s.SetNull();
        }

        AIPlayerStateInfo aiPlayerMPControlInfo = AIPlayerStateManager.GetAIPlayerStateInfo(NTSettings.MAIN_OWNER_ID);

        if (aiPlayerMPControlInfo == null)
        {
            return;
        }

        // Fills at most as many rows as there are slots. Any further players are not shown.
        for (int i = 0; i < aiPlayerMPControlInfo.AIPlayerMPControlInfos.Count && i < this.UIMPPlayerSlots.Count; ++i)
        {
            this.UIMPPlayerSlots[i].ReInit(aiPlayerMPControlInfo.AIPlayerMPControlInfos[i].IsPing, aiPlayerMPControlInfo.AIPlayerMPControlInfos[i].AIPlayer);

            if (aiPlayerMPControlInfo.AIPlayerMPControlInfos[i].AIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                // The main owner's own row keeps its checked state but cannot be toggled.
                this.UIMPPlayerSlots[i].UICheckMark.SetEnabled(false);
            }
        }
    }

    public void ButtonActionPing(int type)
    {
        if (MainManager.MainPlayer != null)
        {
            // type is the button's int cast straight to MPCONTROL_TYPE. The click sound plays even
            // when there is no main player.
            MainManager.MainPlayer.PlayerInteractController.SetMPControlMode(PlayerInteractController.MPCONTROL_MODE.BANNER, (PlayerInteractController.MPCONTROL_TYPE)type);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        if (MainManager.MainPlayer != null)
        {
            MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.NORMAL);
        }

        MainManager.ModeChangeManager.SetModeNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetAllMPControlTypeButtonsSelectedFalse()
    {
        this.uiSelectButtonMPTypeDefault.SetSelected(false);
        this.uiSelectButtonMPTypeAttack.SetSelected(false);
        this.uiSelectButtonMPTypeDefend.SetSelected(false);
    }

    public void SetMPControlTypeButtonSelected(PlayerInteractController.MPCONTROL_MODE mode, PlayerInteractController.MPCONTROL_TYPE type)
    {
        // Deselects everything first. With mode NONE, or a type matching none of the three, no
        // button stays selected.
        this.SetAllMPControlTypeButtonsSelectedFalse();

        if (mode == PlayerInteractController.MPCONTROL_MODE.NONE)
        {
            return;
        }

        if (type == PlayerInteractController.MPCONTROL_TYPE.DEFAULT)
        {
            this.uiSelectButtonMPTypeDefault.SetSelected(true);
        }
        else if (type == PlayerInteractController.MPCONTROL_TYPE.ATTACK)
        {
            this.uiSelectButtonMPTypeAttack.SetSelected(true);
        }
        else if (type == PlayerInteractController.MPCONTROL_TYPE.DEFEND)
        {
            this.uiSelectButtonMPTypeDefend.SetSelected(true);
        }
    }

    public void SetNull()
    {
        this.SetActive(false);
    }

    public void SetActive(bool isActive)
    {
        this.uiShiftHider.SetActive(isActive);
    }

    private void Update()
    {
        if (!this.uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        this.UpdateStuff();
    }

    private void UpdateStuff()
    {
        // The cool-down timer's GetValue01 result is used directly as the bar's fill amount.
        this.imageBarNextMPControl.fillAmount = AIPlayerStateManager.SyncTimerCDNextMPControl.GetValue01();
    }
}
