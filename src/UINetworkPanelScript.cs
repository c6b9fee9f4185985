/*
 * Runs the network lobby menu. It switches between the Steam and direct subpanels, shows one slot
 * per connected client and keeps the info text and ready panel current. Init initializes both
 * subpanels and selects the Steam tab if SteamManager is initialized, otherwise the direct tab.
 * ReInit then enables the tab buttons by connection state. Selecting a tab hides both subpanels,
 * shows the chosen one, sets the connection mode and rebuilds the client slots through
 * ReInitNTClients. UpdatePings refreshes only the slots that already exist.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UINetworkPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider;

    [SerializeField]
    GameObject prefabNetworkPlayerSlotPanel;

    [SerializeField]
    Transform parentNetworkPlayerSlots;

    [SerializeField]
    public UINetworkSteamPanelScript UINetworkSteamPanelScript;

    [SerializeField]
    public UINetworkDirectPanelScript UINetworkDirectPanelScript;

    [SerializeField]
    public UIMainSelectButtonPanelScript SelectButtonSteam;

    [SerializeField]
    public UIMainSelectButtonPanelScript SelectButtonDirect;

    [SerializeField]
    public TextMeshProUGUI textTitle;

    [SerializeField]
    public TextMeshProUGUI textInfo;

    [SerializeField]
    public TextMeshProUGUI textLobbyCount;

    [SerializeField]
    public UINetworkReadyPanelScript UINetworkReadyPanelScript;

    /// <summary>
    /// Slots created by ReInitNTClients, destroyed and rebuilt on every call.
    /// </summary>
    private List<UINetworkPlayerSlotPanelScript> uiNetworkPlayerSlotPanelScripts = new List<UINetworkPlayerSlotPanelScript>();

    [SerializeField]
    List<TextMeshProUGUI> coopWarnings = new List<TextMeshProUGUI>();

    public void Init()
    {
        UINetworkDirectPanelScript.Init();
        UINetworkSteamPanelScript.Init();
        if (SteamManager.Initialized)
        {
            ButtonActionSelectSteam();
        }
        else
        {
            ButtonActionSelectDirect();
        }

        ReInit();
    }

    /// <summary>
    /// Only the two network menu modes change the title, and other modes keep the current one. The
    /// ready panel is refreshed in every case.
    /// </summary>
    public void ReInitFromMode(UIMainPanelScript.MAIN_MENU_MODE mode)
    {
        switch (mode)
        {
            case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK:
                textTitle.text = LanguageManager.GetEntry("ui_newgame_menu_title") + " (" + LanguageManager.GetEntry("ui_network_menu_title") +")";
                break;
            case UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK:
                textTitle.text = LanguageManager.GetEntry("ui_load_menu_load_title") + " (" + LanguageManager.GetEntry("ui_network_menu_title") + ")";
                break;
        }
        UpdateReadyPanel();
    }

    /// <summary>
    /// The Steam tab needs Steam initialized. The direct tab is locked while STNetworkManager is
    /// not offline, and the Steam tab is locked while a direct connection exists, so a live
    /// connection pins the tab in use.
    /// </summary>
    public void ReInit()
    {
        if (SteamManager.Initialized)
        {
            SelectButtonSteam.SetEnabled(true);
        }
        else
        {
            SelectButtonSteam.SetEnabled(false);
        }
        SelectButtonDirect.SetEnabled(true);

        if (STNetworkManager.ConnectionState != STNetworkManager.CONNECTION_STATE.OFFLINE)
        {
            SelectButtonDirect.SetEnabled(false);
        }

        if (NTSettings.IsConnectedDirect())
        {
            SelectButtonSteam.SetEnabled(false);
        }
    }

    /// <summary>
    /// Warnings are shown only when the Steam limit is 4. The direct panel always sets the direct
    /// and Steam limits together.
    /// </summary>
    public void TryResetCoopWarnigs()
    {
        foreach (var item in coopWarnings)
        {
            item.gameObject.SetActive(NTSettings.MAX_PLAYERS_STEAM == 4);
        }
    }

    /// <summary>
    /// Opens a fixed invite address through Application.OpenURL and plays the click sound.
    /// </summary>
    public void ButtonActionJoinDiscord()
    {
        Application.OpenURL("https://discord.gg/EXAMPLE");
        AudioKeys.Play("aui_ui_click00");
    }

    public void ReInitNTClients()
    {
        foreach (var item in uiNetworkPlayerSlotPanelScripts)
        {
            // DestroyImmediate removes the old slots at once, so they are gone from the parent
            // before the new ones are created in the same frame.
            DestroyImmediate(item.gameObject);
        }
        uiNetworkPlayerSlotPanelScripts.Clear();

        foreach (var clientKVPair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            NTClient ntClient = clientKVPair.Value;
            UINetworkPlayerSlotPanelScript uiNetworkPlayerSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINetworkPlayerSlotPanelScript>(prefabNetworkPlayerSlotPanel, parentNetworkPlayerSlots, uiNetworkPlayerSlotPanelScripts);
            uiNetworkPlayerSlotPanelScript.gameObject.SetActive(true);
            uiNetworkPlayerSlotPanelScript.ReInit(ntClient);
        }
        // No clients leaves the count blank. Otherwise it reads, for example, "3/4" for three
        // clients against a lobby maximum of 4.
        if (MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count == 0)
        {
            textLobbyCount.text = string.Empty;
        }
        else
        {
            textLobbyCount.text = MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count + "/" + NTSettings.MAX_PLAYERS_LOBBY;
        }

        UpdateReadyPanel();
    }

    /// <summary>
    /// The info text depends on whether CURRENT_CLIENTS is zero, and both branches refresh whether
    /// the ready panel is enabled. The ready state is then read from the clients and the button
    /// label is reset to its ready key.
    /// </summary>
    private void UpdateReadyPanel()
    {
        if (NTSettings.CURRENT_CLIENTS() == 0)
        {
            textInfo.text = LanguageManager.GetEntry("ui_network_info_msg_connect_host_or_connect_required");
            UINetworkReadyPanelScript.UpdatePanelEnabled();
        }
        else
        {
            textInfo.text = LanguageManager.GetEntry("ui_network_info_msg_connect_only_here");
            UINetworkReadyPanelScript.UpdatePanelEnabled();
        }

        UINetworkReadyPanelScript.UpdateFromNTClients();
        UINetworkReadyPanelScript.uiSelectButtonReady.SetKey("ui_general_ready_title");
    }

    public void UpdatePings()
    {
        foreach (var item in uiNetworkPlayerSlotPanelScripts)
        {
            item.UpdatePing();
        }
    }

    /// <summary>
    /// SetAllButtonSelectedFalse runs first and hides both subpanels, so only the Steam subpanel
    /// ends up visible before the mode is switched and the slots are rebuilt.
    /// </summary>
    public void ButtonActionSelectSteam()
    {
        SetAllButtonSelectedFalse();
        SelectButtonSteam.SetSelected(true);
        SelectButtonDirect.SetSelected(false);
        UINetworkSteamPanelScript.gameObject.SetActive(true);
        NTSettings.SetConnectionMode(NTSettings.CONNECTION_MODE.STEAM);
        ReInitNTClients();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Mirrors ButtonActionSelectSteam for the direct subpanel and connection mode.
    /// </summary>
    public void ButtonActionSelectDirect()
    {
        SetAllButtonSelectedFalse();
        SelectButtonSteam.SetSelected(false);
        SelectButtonDirect.SetSelected(true);
        UINetworkDirectPanelScript.gameObject.SetActive(true);
        NTSettings.SetConnectionMode(NTSettings.CONNECTION_MODE.DIRECT);
        ReInitNTClients();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// While any connection exists, closing goes through a question first instead of exiting all
    /// panels directly.
    /// </summary>
    public void ButtonActionClose()
    {
        if (NTSettings.IsAnyConnected())
        {
            MainManager.UIManager.UIMainPanelScript.ExitAllPanelsNetworkQuestion();
        }
        else
        {
            MainManager.UIManager.UIMainPanelScript.ExitAllPanels();
        }
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Clears both selection flags and hides both subpanels, so the select methods can then show
    /// exactly one.
    /// </summary>
    private void SetAllButtonSelectedFalse()
    {
        SelectButtonSteam.IsSelected = false;
        SelectButtonDirect.IsSelected = false;

        UINetworkDirectPanelScript.gameObject.SetActive(false);
        UINetworkSteamPanelScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Visibility is handled entirely by the shift hider.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.uiShiftHider.SetActive(isActive);
    }
}
