/*
 * Shows one ready stage (network, create or load, picked by Type) as a row of per-client ready
 * slots, a status text and a ready button. UpdateFromNTClients is the entry point when clients
 * change: it grows the slot list, marks each client ready or not, works out allClientsReady and
 * then calls UpdatePanelEnabled. UpdatePanelEnabled chooses button state and messages from the
 * current main menu mode and most branches finish in CreateWaitMsg. Update runs the start
 * countdown while allClientsReady holds, and every status text is copied into the ready info
 * panel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class UINetworkReadyPanelScript : MonoBehaviour {
    // Editor
    [SerializeField] private NTClient.STATUS_READY Type;
    /// <summary>
    /// Slots are only ever added, by UpdateFromNTClients; slot i shows the i-th client in NTClients
    /// enumeration order.
    /// </summary>
    [SerializeField] private List<UIMainReadySlotPanelScript> uiReadySlots = new List<UIMainReadySlotPanelScript>();
    [SerializeField] private GameObject prefabReadySlot;
    [SerializeField] private Transform parentReadySlots;
    [SerializeField] private TextMeshProUGUI textReadyStatus;
    [SerializeField] public UIMainSelectButtonPanelScript uiSelectButtonReady;

    // Logic
    private bool allClientsReady;
    /// <summary>
    /// Countdown of NTSettings.TIME_CLIENTS_START shown once all clients are ready; Update turns it
    /// into whole remaining seconds.
    /// </summary>
    private SyncTimerCoolDown syncTimerCDStartGame = new SyncTimerCoolDown(NTSettings.TIME_CLIENTS_START);
    /// <summary>
    /// Names of clients not yet at this stage, refilled on each slot pass and joined into the
    /// waiting text by CreateWaitMsg.
    /// </summary>
    private List<string> names = new List<string>();

    //#################################################################################
    // Update
    //#################################################################################

    public void Init() {
        // Clears text, selection and slot visibility; of the three stages only the load stage
        // relabels the ready button.
        ResetToNull();

        if (Type == NTClient.STATUS_READY.READY_NETWORK) {
        } else if (Type == NTClient.STATUS_READY.READY_CREATE) {
        }else if (Type == NTClient.STATUS_READY.READY_LOAD) {
            uiSelectButtonReady.SetKey("ui_load_menu_loadbutton_load_title");
        }
    }

    public void UpdatePanelEnabled() {
        // Defaults for every mode: button enabled, status empty and in the general colour; the
        // mode branches below override them.
        this.uiSelectButtonReady.SetEnabled(true);
        this.textReadyStatus.text = string.Empty;
        this.textReadyStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL;

        // In load mode only the load-stage panel goes on; panels for other stages keep the
        // defaults.
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME) {
            if (this.Type != NTClient.STATUS_READY.READY_LOAD) {
                return;
            }

            // Single player may load only a save holding exactly one player; a server needs a
            // chosen save whose player count equals the connected clients, so a 3-player save with
            // 2 clients keeps the button off.
            bool isReadyToLoadSave = true;

            if (NTSettings.IsSinglePlayer()) {
                if (SaveAndLoadManager.CurrentSaveFileInfo == null || SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.SaveNTPlayers.Length != 1) {
                    isReadyToLoadSave = false;
                }
            }
            else {
                if (NTSettings.IsServer()) {
                    if (SaveAndLoadManager.CurrentSaveFileInfo == null) {
                        isReadyToLoadSave = false;
                    }
                    else {
                        if (SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.SaveNTPlayers.Length != MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count) {
                            isReadyToLoadSave = false;
                        }
                    }
                    // The waiting list runs for server and client alike; CreateWaitMsg itself
                    // returns early in single player.
                    CreateWaitMsg();
                } else {
                    // A client does no save checks, so its button stays enabled.
                    CreateWaitMsg();
                }
            }

            // Copied after CreateWaitMsg, which may have rewritten the status text.
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            this.uiSelectButtonReady.SetEnabled(isReadyToLoadSave);
        }
        else if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME) {

            // Save mode only copies the status text, still empty from the defaults, and keeps the
            // button on.
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            this.uiSelectButtonReady.SetEnabled(true);
        }

        else if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK ||
            MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK) {

            // Both network lobby modes serve only the network-stage panel.
            if (this.Type != NTClient.STATUS_READY.READY_NETWORK) {
                return;
            }

            // With zero current clients there is nobody to be ready with, so the button is
            // disabled.
            if (NTSettings.CURRENT_CLIENTS() == 0) {
                this.uiSelectButtonReady.SetEnabled(false);
            }
            else {
                this.uiSelectButtonReady.SetEnabled(true);
            }

            // This copy runs before CreateWaitMsg, which then writes and copies its own waiting
            // text.
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            CreateWaitMsg();
        }

        else if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS) {

            // The colonist screen serves only the create-stage panel.
            if(this.Type != NTClient.STATUS_READY.READY_CREATE) {
                return;
            }

            // These checks apply only when Settings.IS_GAMEMODE is set; skills are tested before
            // items, so at most one invalid message is shown.
            if (NpcMainManager.IsAllStartSkillsValid() == false && Settings.IS_GAMEMODE) {
                this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_colonists_invalid");
                this.textReadyStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;


                MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
                this.uiSelectButtonReady.SetEnabled(false);
            }
            else if (NpcMainManager.IsStartItemsValid() == false && Settings.IS_GAMEMODE) {
                this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_resources_invalid");
                this.textReadyStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

                MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
                this.uiSelectButtonReady.SetEnabled(false);
            } else {
                // Valid colonists fall through to the usual waiting list.
                CreateWaitMsg();
            }
        }
    }

    /// <summary>
    /// Refreshes the ready marks and the "waiting for" text; skipped when there are fewer slots than
    /// clients, which UpdateFromNTClients prevents.
    /// </summary>
    private void CreateWaitMsg() {
        // Single player has no waiting list; slot 0 keeps what UpdateFromNTClients gave it.
        if (NTSettings.IsSinglePlayer()) {
            return;
        }

        // Without this check panelCount below would index past the end of uiReadySlots.
        if (uiReadySlots.Count < MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count) {
            return;
        }

        names.Clear();
        int panelCount = 0;
        foreach (KeyValuePair<int, NTClient> item in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients) {

            // A slot shows ready when its client's status matches this panel's stage.
            uiReadySlots[panelCount].ReInit(item.Value.StatusReady == this.Type);

            if (item.Value.StatusReady != this.Type) {
                names.Add(item.Value.Name);
            }

            panelCount++;
        }

        if (MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient != null) {

            string waitingForList = string.Empty;

            // The button looks selected while the local main client is ready for this stage.
            this.uiSelectButtonReady.SetSelected(MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.StatusReady == this.Type);
            // Names are built in reverse: the first ends up last, the second is put in front with
            // " & ", later ones with ","; names A, B, C give "C,B & A".
            for (int i = 0; i < names.Count; i++) {
                if (i == 0) {
                    waitingForList += names[i];
                }
                else if (i == 1) {
                    waitingForList = waitingForList.Insert(0, names[i] + " & ");
                }
                else {
                    waitingForList = waitingForList.Insert(0, names[i] + ",");
                }
            }

            // All three stages use the same waiting-title prefix followed by the list.
            if (this.Type == NTClient.STATUS_READY.READY_NETWORK) {
                this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_waiting_title") + waitingForList;
                MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            } else if (this.Type == NTClient.STATUS_READY.READY_CREATE) {
                this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_waiting_title") + waitingForList;
                MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            } else if (this.Type == NTClient.STATUS_READY.READY_LOAD) {
                this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_waiting_title") + waitingForList;
                MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
            }
        }
    }

    private void Update() {
        // SetMin is called every frame until all clients are ready, so the countdown does not run
        // while anyone is missing.
        if (allClientsReady == false) {
            this.syncTimerCDStartGame.SetMin();
            return;
        }

        this.syncTimerCDStartGame.UpdateAsync();
        
        if (this.Type == NTClient.STATUS_READY.READY_NETWORK) {
            // Remaining seconds are MaxTime minus MaxTime times the clamped progress, cut to an
            // int; MaxTime 5 at progress 0.3 gives 5 - 1.5 = 3.5, shown as "3s". This text
            // replaces the waiting text every frame.
            this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_network_continue") + " " + (int)(this.syncTimerCDStartGame.MaxTime - this.syncTimerCDStartGame.MaxTime * this.syncTimerCDStartGame.GetValue01Clamped()) + "s";
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
        } else if (this.Type == NTClient.STATUS_READY.READY_CREATE) {
            this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_newgame_continue") + " " + (int)(this.syncTimerCDStartGame.MaxTime - this.syncTimerCDStartGame.MaxTime * this.syncTimerCDStartGame.GetValue01Clamped()) + "s";
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
        }
        else if (this.Type == NTClient.STATUS_READY.READY_LOAD) {
            this.textReadyStatus.text = LanguageManager.GetEntry("ui_general_ready_panel_msg_load_continue") + " " + (int)(this.syncTimerCDStartGame.MaxTime - this.syncTimerCDStartGame.MaxTime * this.syncTimerCDStartGame.GetValue01Clamped()) + "s";
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetInfoText(this.textReadyStatus.text);
        }
    }

    public void UpdateFromNTClients() {
        ResetToNull();
        // Names are cleared before the client pass below collects the not-ready ones again.
        names.Clear();

        // Resize interface
        while (uiReadySlots.Count < 1 || uiReadySlots.Count < MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count) {
            // The list is handed to the helper, and the loop can end only once uiReadySlots has
            // grown.
            UIMainReadySlotPanelScript scriptLocal = UITools.CreateAndLinkPanelPrefab<UIMainReadySlotPanelScript>(prefabReadySlot, parentReadySlots, uiReadySlots);
            scriptLocal.gameObject.SetActive(true);
        }
        // Reset
        foreach (UIMainReadySlotPanelScript item in uiReadySlots) {
            item.SetVisible(false);
        }

        // Display over NTClients
        if (NTSettings.IsSinglePlayer())
        {
            // Single player has no client pool: the network stage shows nothing, while create and
            // load show the load manager's all-ready flag on slot 0, on the button and in
            // allClientsReady.
            if (Type == NTClient.STATUS_READY.READY_NETWORK) {

            } else if (Type == NTClient.STATUS_READY.READY_CREATE) {
                uiReadySlots[0].ReInit(MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate);
                this.uiSelectButtonReady.SetSelected(MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate);
                allClientsReady = MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate;
            } else if (Type == NTClient.STATUS_READY.READY_LOAD) {
                uiReadySlots[0].ReInit(MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyLoad);
                this.uiSelectButtonReady.SetSelected(MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyLoad);
                allClientsReady = MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyLoad;
            }

            // Enable / Disable button panel
            UpdatePanelEnabled();
            // Returns so the multi-client pass below does not run.
            return;
        }

        int panelCount = 0;
        // Starts true; any client not at this stage clears it and is added to the waiting names.
        allClientsReady = true;
        foreach (KeyValuePair<int, NTClient> item in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients) {

            uiReadySlots[panelCount].ReInit(item.Value.StatusReady == this.Type);

            if (item.Value.StatusReady != this.Type) {
                allClientsReady = false;
                names.Add(item.Value.Name);
            }
            
            panelCount++;
        }
        
        // Without a main client allClientsReady is forced false, so no countdown starts even when
        // every listed client is ready.
        if (MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient != null) {

        } else {
            allClientsReady = false;
        }

        // Enable / Disable button panel
        UpdatePanelEnabled();
    }

    //#################################################################################
    // Actions
    //#################################################################################

    public void ButtonActionReady() {
        if (Type == NTClient.STATUS_READY.READY_NETWORK) {
            MainManager.NetworkMainManager.NetworkMainClient.ChangeNetworkReadyState();
        } else if (Type == NTClient.STATUS_READY.READY_CREATE) {
            // The create stage steps the menu from scenario to world to colonists; only the
            // colonist screen toggles create-ready, and with IS_GAMEMODE set only when both skills
            // and items are valid.
            switch (MainManager.UIManager.UIMainPanelScript.MainMenuMode) {
                case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_SCENARIO:
                    MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_WORLD);
                    break;
                case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_WORLD:
                    MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS);
                    break;
                case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS:
                    if (NpcMainManager.IsAllStartSkillsValid() && NpcMainManager.IsStartItemsValid() && Settings.IS_GAMEMODE) {
                        MainManager.NetworkMainManager.NetworkMainClient.ChangeCreateReadyState();
                    } else if (Settings.IS_GAMEMODE == false) {
                        MainManager.NetworkMainManager.NetworkMainClient.ChangeCreateReadyState();
                    }
                    break;
            }
        }
        else if (Type == NTClient.STATUS_READY.READY_LOAD) {
            // Load-ready is toggled only when a save is chosen or when this process is a client.
            if (SaveAndLoadManager.CurrentSaveFileInfo != null || NTSettings.IsClient()) {
                MainManager.NetworkMainManager.NetworkMainClient.ChangeLoadReadyState();
            }
        }

        // The click sound plays even when no state changed.
        AudioKeys.Play("aui_ui_click00");
    }

    //#################################################################################
    // Utils
    //#################################################################################

    private void ResetToNull() {
        // Clears status, button selection and allClientsReady and hides all slots; the slots are
        // kept for reuse.
        this.textReadyStatus.text = string.Empty;

        this.uiSelectButtonReady.SetSelected(false);
        this.allClientsReady = false;
        foreach (UIMainReadySlotPanelScript item in uiReadySlots) {
            item.SetVisible(false);
        }
    }
}
