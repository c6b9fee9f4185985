/*
 * Drives the Steam section of the network menu. It has two radio groups for player count and lobby
 * privacy, buttons to create, search, invite and disconnect, and a status label. Init wires the
 * radio callbacks and marks defaults, then ReInit decides which controls are usable from
 * STNetworkManager.ConnectionState. ReInit reads that state fresh on each call and keeps no copy.
 * The radio callbacks write straight into NTSettings and STNetworkManager. The player-count choice
 * is also mirrored to the direct-connection panel and saved.
 */
using Steamworks;
using System.Security.Policy;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MainManager;

public class UINetworkSteamPanelScript : MonoBehaviour
{
    [SerializeField]
    public UINetworkSteamInvitePanelScript UINetworkSteamInvitePanelScript;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonCreateLobby;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonSearchLobby;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonInvite;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonDisconnect;

    [SerializeField]
    public UIRadioButtons UIRadioButtonsPlayerCount;
    [SerializeField]
    private UIRadioButtons UIRadioButtonsPrivateYesNo;

    [SerializeField]
    private TextMeshProUGUI textStatus;

    public void Init()
    {       
        // Callbacks must be wired before any marking, so the groups have their actions in place
        // from the start.
        this.UIRadioButtonsPlayerCount.Init(this.ActionUIRadioButtonsPlayerCount);
        this.UIRadioButtonsPrivateYesNo.Init(this.ActionUIRadioButtonsPrivateYesNo);
        this.UIRadioButtonsPlayerCount.SetMarkedAtIndex(0);
        this.UIRadioButtonsPrivateYesNo.SetMarkedAtIndex(0);
        this.ReInit();
        // The second privacy option is disabled after ReInit, which has just enabled the whole
        // group in the OFFLINE state.
        this.UIRadioButtonsPrivateYesNo.SetEnabledAtIndex(false, 1);
        // Restores the saved count: a stored 4 marks the second option, and any other value marks
        // the first.
        this.UIRadioButtonsPlayerCount.SetMarkedAtIndex(NTSettings.MAX_PLAYERS_STEAM == 4 ? 1 : 0);
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.TryResetCoopWarnigs();
    }

    public void ReInit()
    {
        // The label shows the enum name in lower case, for example CONNECTED becomes "connected".
        this.textStatus.text = STNetworkManager.ConnectionState.ToString().ToLower();
        if (STNetworkManager.ConnectionState == STNetworkManager.CONNECTION_STATE.OFFLINE)
        {
            this.uiSelectButtonInvite.SetEnabled(false);
            this.uiSelectButtonCreateLobby.SetEnabled(true);
            this.uiSelectButtonSearchLobby.SetEnabled(true);
            this.uiSelectButtonDisconnect.SetEnabled(false);
            this.UIRadioButtonsPlayerCount.SetEnabled(true);
            this.UIRadioButtonsPrivateYesNo.SetEnabled(true);
            // Re-applied after SetEnabled on the whole group, so the second privacy option stays
            // disabled in every connection state.
            this.UIRadioButtonsPrivateYesNo.SetEnabledAtIndex(false, 1);
            this.textStatus.color = Color.red;
        }
        if (STNetworkManager.ConnectionState == STNetworkManager.CONNECTION_STATE.WAIT)
        {
            this.uiSelectButtonInvite.SetEnabled(false);
            this.uiSelectButtonCreateLobby.SetEnabled(false);
            this.uiSelectButtonSearchLobby.SetEnabled(false);
            this.uiSelectButtonDisconnect.SetEnabled(false);
            this.textStatus.color = Color.yellow;
            this.UIRadioButtonsPlayerCount.SetEnabled(false);
            this.UIRadioButtonsPrivateYesNo.SetEnabled(false);
            this.UIRadioButtonsPrivateYesNo.SetEnabledAtIndex(false, 1);
        }
        if (STNetworkManager.ConnectionState == STNetworkManager.CONNECTION_STATE.CONNECTED)
        {
            // Once connected, only the host may invite, so the button follows
            // NTSettings.IsServer().
            uiSelectButtonInvite.SetEnabled(NTSettings.IsServer());
            this.uiSelectButtonCreateLobby.SetEnabled(false);
            this.uiSelectButtonSearchLobby.SetEnabled(false);
            this.uiSelectButtonDisconnect.SetEnabled(true);
            // Color subtraction is component-wise, so this gives red and blue of -0.2, green 0.8
            // and alpha 1, which shows as a darker green.
            this.textStatus.color = Color.green - new Color(0.2f, 0.2f, 0.2f, 0.0f);
            this.UIRadioButtonsPlayerCount.SetEnabled(false);
            this.UIRadioButtonsPrivateYesNo.SetEnabled(false);
            this.UIRadioButtonsPrivateYesNo.SetEnabledAtIndex(false, 1);
        }
    }

    /// <summary>
    /// Index 0 means 2 players and any other index means 4. Both the direct and Steam limits are
    /// set, and the direct panel's radio is marked to match, so the two panels always agree. The
    /// change is saved to the init file right away.
    /// </summary>
    private void ActionUIRadioButtonsPlayerCount(int index)
    {
        NTSettings.MAX_PLAYERS_DIRECT = index == 0 ? 2 : 4;
        NTSettings.MAX_PLAYERS_STEAM = index == 0 ? 2 : 4;
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript.uiRadioButtonsPlayerCount.SetMarkedAtIndex(index);
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.TryResetCoopWarnigs();
        AudioKeys.Play("aui_ui_checkbox00");
        ItemLoader.SaveInitFile();
    }

    private void ActionUIRadioButtonsPrivateYesNo(int index)
    {
        // The first option makes the lobby private and any other index makes it public.
        STNetworkManager.IsLobbyPrivate = index == 0 ? true : false;
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionCreateLobby()
    {
        STNetworkManager.CreateLobby();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSearchLobby()
    {
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDisconnect()
    {
        STNetworkManager.DisconnectLobby(true);
        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionInvite()
    {
        // Opens the invite list by rebuilding it from scratch.
        this.UINetworkSteamInvitePanelScript.ReInit();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Lets the invite list mark this panel's invite button as disabled-selected while the list is
    /// in use.
    /// </summary>
    public void SetInviteSelected(bool isSelected)
    {
        this.uiSelectButtonInvite.SetIsDisabledSelected(isSelected);
    }
}
