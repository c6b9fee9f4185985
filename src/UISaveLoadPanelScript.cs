/*
 * Drives the save and load menu panel. It builds a pooled list of folder headers and save slots
 * from SaveAndLoadManager and shows the selected save's header details. It also enables the save,
 * delete, ready and Steam Cloud controls according to the main menu mode and whether this machine
 * is a network client. Selection changes arrive through SelectSlot, SelectMultiSlot and ReInit,
 * and ResetButtonsSaveMode and ResetButtonsLoadMode then recompute button states from
 * SaveAndLoadManager. On the host in load mode, player dropdowns map each player stored in the
 * save to a connected client through NTSettings.LoadOwnerIDMapperController. Overwrite, delete and
 * clear-cloud first open the confirmation panel and run a SureAction callback once confirmed.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Save Load Panel Script for save, loading and deleting files
/// </summary>
public class UISaveLoadPanelScript : MonoBehaviour
{
    // reference
    [SerializeField]
    private UIShiftHider uiShiftHider;

    /// <summary>
    /// Sub-panels swapped by ReInitFromMode: the saving panel is shown only in save mode and the
    /// loading panel only in load mode.
    /// </summary>
    [SerializeField]
    public UISaveLoadSavingPanelScript UISaveLoadSavingPanelScript;
    [SerializeField]
    public UISaveLoadLoadingPanelScript UISaveLoadLoadingPanelScript;

    /// <summary>
    /// Ready/load panel. ReInitFromMode sets its button key, and ReInit and ResetButtonsLoadMode
    /// refresh its enabled state.
    /// </summary>
    [SerializeField]
    public UINetworkReadyPanelScript UISaveLoadReadyPanelScript;

    //TESTOBJECTS
    [SerializeField]
    public Texture2D[] TESTTEX;

    // set childs
    [SerializeField]
    private GameObject prefabUISaveLoadSlotPanel;
    /// <summary>
    /// Parent that CreateAndLinkPanelPrefab places each pooled slot panel under.
    /// </summary>
    [SerializeField]
    private Transform parentUISaveLoadSlotPanels;
    /// <summary>
    /// Extra header shown in save mode when the current world has no save folder yet. It is not
    /// part of the pooled list and is not counted there.
    /// </summary>
    [SerializeField]
    private UISaveLoadSlotPanelScript uiSaveLoadSlotFake;

    [SerializeField]
    private RectTransform rectTransformScrollRect;
    [SerializeField]
    private RectTransform rectTransformViewPort;
    [SerializeField]
    private RectTransform rectTransformSlots;
    /// <summary>
    /// Receives the measured height of rectTransformSlots in ReInitLayout so the scroll content
    /// matches the slot list.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransformSlotsContent;

    [SerializeField]
    private UILanguageText textTitla;

    [SerializeField]
    private Image imageSave;

    [SerializeField]
    private TextMeshProUGUI textDate;

    [SerializeField]
    private TextMeshProUGUI textVersion;

    [SerializeField]
    private TextMeshProUGUI textWorldName;

    [SerializeField]
    private TextMeshProUGUI textDays;

    [SerializeField]
    private TextMeshProUGUI textPlayTime;

    [SerializeField]
    private TextMeshProUGUI textMapSize;

    /// <summary>
    /// Compressed size. The D field below shows the decompressed size, and both are formatted in
    /// ReInit.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textFileSizeC;
    [SerializeField]
    private TextMeshProUGUI textFileSizeD;

    [SerializeField]
    private TextMeshProUGUI textNTIdentity;

    [SerializeField]
    private TextMeshProUGUI textPlayers;

    [SerializeField]
    private RectTransform rectTransformMultiPanel;

    [SerializeField]
    private TextMeshProUGUI textMultiFiles;

    /// <summary>
    /// save name panel
    /// </summary>
    [SerializeField]
    private UIInputField InputFieldSaveName;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiMainSelectButtonDelete;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiMainSelectButtonSave;

    [SerializeField]
    private TextMeshProUGUI textInfo;

    [SerializeField]
    private Image imageSaveRotation;

    /// <summary>
    /// Shown by ResetButtonsSaveMode when the typed name is invalid, only on the host and only with
    /// no multi-selection.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textInvalidFileName;

    // SteamCloud
    [SerializeField]
    private RectTransform rectTransformSteamCloud;

    [SerializeField]
    private UIButtonCheckMark uiButtonSteamCloud;

    [SerializeField]
    private TextMeshProUGUI textSteamCloudInfo;

    /// <summary>
    /// Disabled in Init. Re-enabled through SetButtonClearCloudEnabled or after the cloud checkbox
    /// is toggled.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonClearCloud;

    /// <summary>
    /// DROPDOWNS & PlayerSelect
    /// </summary>
    [SerializeField]
    private List<TextMeshProUGUI> textsPlayerSelect = new List<TextMeshProUGUI>();
    /// <summary>
    /// Indexed in step with SaveNTPlayers and LoadNetworkOwnerMappers, so entry i picks the client
    /// for saved player i.
    /// </summary>
    [SerializeField]
    private List<UIDropDownMenu> uiDropDownMenusPlayerSelect = new List<UIDropDownMenu>();

    // file info save object
    private SaveFileInfo SaveFileInfo;

    // uiplatform slot panels
    private List<UISaveLoadSlotPanelScript> uiSaveLoadSlotPanels = new List<UISaveLoadSlotPanelScript>();

    /// <summary>
    /// Last save name handled. SetInputFieldText stores it with the world prefix removed for
    /// display, while ButtonActionInputFieldSaveName stores it with the prefix added before passing
    /// it to TryCreateSaveName.
    /// </summary>
    private string inputText = string.Empty; // the text for save name input
    /// <summary>
    /// True only while SetInputFieldText assigns the field text. If that assignment triggers
    /// ButtonActionInputFieldSaveName, the handler returns early instead of treating the code's own
    /// change as user input.
    /// </summary>
    private bool IsSetField = false; // is field changed by setting it up? Navigation Bug

    /// <summary>
    /// Call once before use. It hides the slot template, clears the detail view through
    /// ReInit(null) and wires the cloud checkbox. Clear-cloud stays disabled until
    /// SetButtonClearCloudEnabled or the cloud toggle turns it on.
    /// </summary>
    public void Init()
    {
        // The template stays inactive; clones made in ReInitSaveLoadSlots are activated one by
        // one.
        prefabUISaveLoadSlotPanel.gameObject.SetActive(false);

        ReInit(null);

        UISaveLoadReadyPanelScript.Init();

        uiButtonSteamCloud.SetActionDown(ButtonActionSteamCloudEnabledForApp);

        textSteamCloudInfo.enabled = false;
        uiButtonClearCloud.SetEnabled(false);
    }

    public void SetButtonClearCloudEnabled(bool isEnabled)
    {
        uiButtonClearCloud.SetEnabled(isEnabled);
    }

    /// <summary>
    /// Unity update
    /// </summary>
    private void Update()
    {
        // While SaveAndLoadManager reports a save in progress, spins the indicator at 100 degrees
        // per second. The negative angle about z makes it turn clockwise.
        if(SaveAndLoadManager.IsSaving)
        {
            imageSaveRotation.enabled = true;
            imageSaveRotation.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * -100);
        }
        else
        {
            imageSaveRotation.enabled = false;
        }
    }

    /// <summary>
    /// Reinit the save slots
    /// </summary>
    public void ReInitSaveLoadSlots()
    {
        // create objects
        while (uiSaveLoadSlotPanels.Count < SaveAndLoadManager.SaveFileInfos.Count + SaveAndLoadManager.SaveDictInfos.Count)
        {
            // Grows the pool to one panel per entry of SaveDictInfos plus one per entry of
            // SaveFileInfos. Panels are never destroyed here, and surplus ones are hidden at the
            // end. Example: two folders holding 3 and 1 files need 6 panels.
            UISaveLoadSlotPanelScript UISaveLoadSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UISaveLoadSlotPanelScript>(prefabUISaveLoadSlotPanel, parentUISaveLoadSlotPanels, uiSaveLoadSlotPanels);
            UISaveLoadSlotPanelScript.gameObject.SetActive(false);
        }
        // Hidden by default; shown again below only when the current world has no folder.
        uiSaveLoadSlotFake.gameObject.SetActive(false);

        bool isSaveGameMode = MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME;

        int count = 0;

        foreach(SaveDictInfo saveDictInfo in SaveAndLoadManager.SaveDictInfos)
        {
            // Clients see no local slots. On the host in save mode, only the folder whose
            // WorldName matches the currently loaded world is shown.
            bool isShowLocal = !NTSettings.IsClient();
            if(isShowLocal && isSaveGameMode)
            {
                // is world save possible in terms of world
                isShowLocal = TerrainMapManager.WorldName == saveDictInfo.WorldName;
            }

            // Panels are filled in list order, a header then its files, so count runs across both.
            // With folders of 3 and 1 files, headers sit at 0 and 4 and files at 1 to 3 and 5.
            uiSaveLoadSlotPanels[count].SetActive(isShowLocal);
            uiSaveLoadSlotPanels[count].ReInitHeader(saveDictInfo);
            uiSaveLoadSlotPanels[count].SetDictSaveMode(isSaveGameMode);

            count++;
            foreach (SaveFileInfo saveFileInfo in saveDictInfo.SaveFileInfos)
            {
                // A file panel is visible only under a folder that is open and itself visible.
                uiSaveLoadSlotPanels[count].SetActive(saveDictInfo.IsDictionaryOpen && isShowLocal);
                uiSaveLoadSlotPanels[count].ReInit(saveFileInfo);
                count++;
            }

        }

        // fake panel in save mode
        if (!NTSettings.IsClient() && isSaveGameMode)
        {
            // search save dict
            SaveDictInfo saveDict = SaveAndLoadManager.TryGetSaveDictByWorldName(TerrainMapManager.WorldName);
            // Null means no folder exists yet for the current world.
            if (saveDict == null)
            {
                // doesnt exist, add the fake
                uiSaveLoadSlotFake.gameObject.SetActive(true);

                // The header is built open with only the world name set. It is a new SaveDictInfo
                // created here and not added to SaveAndLoadManager.
                uiSaveLoadSlotFake.ReInitHeader(new SaveDictInfo() { IsDictionaryOpen = true, WorldName = TerrainMapManager.WorldName });
                uiSaveLoadSlotFake.SetDictSaveMode(isSaveGameMode);
            }
        }



        // disable the rest
        for (; count < uiSaveLoadSlotPanels.Count; count++)
        {
            // Hides pooled panels left over from a longer earlier list.
            uiSaveLoadSlotPanels[count].SetActive(false);
        }

        ReInitLayout();

    }

    /// <summary>
    /// Resets the viewport to the origin and rebuilds layouts in dependency order.
    /// rectTransformSlots is rebuilt first so its height is current, that height is copied to
    /// rectTransformSlotsContent, and then content and viewport are rebuilt so the scroll area
    /// matches the list.
    /// </summary>
    public void ReInitLayout()
    {
        // Assigning x = 1 and then 0 leaves the viewport at the origin by way of an actual
        // position change.
        rectTransformViewPort.anchoredPosition = new Vector2(1, 0);
        rectTransformViewPort.anchoredPosition = new Vector2(0, 0);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        // Only the height is copied; the content rect keeps its own width.
        rectTransformSlotsContent.sizeDelta = new Vector2(rectTransformSlotsContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlotsContent);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformViewPort);
    }

    /// <summary>
    /// Reinit detail panel
    /// </summary>
    /// <param name="saveInfo"></param>
    public void ReInit(SaveFileInfo saveInfo)
    {
        // Recomputes save-mode buttons before the selection field changes. It runs again at the
        // end, once SaveFileInfo holds the new value.
        ResetButtonsSaveMode();
        // Kept for the delete-button rules and for DropDownActionFinal, which rebuilds the
        // dropdowns from it.
        this.SaveFileInfo = saveInfo;
        textInfo.SetText(string.Empty);

        // have info
        if (saveInfo != null)
        {
            imageSave.sprite = saveInfo.SpriteSave;
            imageSave.enabled = true;
            textDate.text = saveInfo.SaveHead.Date;
            textVersion.text = saveInfo.SaveHead.Version;
            textDays.text = saveInfo.SaveHead.Days;
            textPlayTime.text = NTTimeManager.ConvertToDoublePointMappedValue(saveInfo.SaveHead.PlayTime);

            textWorldName.text = saveInfo.SaveHead.WorldName;
            // MapSize is truncated to an int and shown as a square. For example, 256.7 becomes
            // "256 x 256".
            textMapSize.text = (int)saveInfo.SaveHead.MapSize + " x " + (int)saveInfo.SaveHead.MapSize;

            // calc kb sizes
            
            //compressed
            long kilobytes = (int)(saveInfo.SaveHead.FileSizeC / 1000);
            // Sizes are split at 1000 bytes, not 1024, with one truncated decimal. FileSizeC 12345
            // gives 12 and (12345 - 12000) / 100 = 3, shown as "12.3 kb".
            long hundreds = (int)(saveInfo.SaveHead.FileSizeC - kilobytes * 1000) / 100;
            textFileSizeC.text = kilobytes + "." + hundreds + " kb";

            //decompressed
            kilobytes = (int)(saveInfo.SaveHead.FileSizeD / 1000);
            // Same split for the decompressed size.
            hundreds = (int)(saveInfo.SaveHead.FileSizeD - kilobytes * 1000) / 100;
            textFileSizeD.text = kilobytes + "." + hundreds + " kb";




            textNTIdentity.text = saveInfo.SaveHead.SaveNTSettings.NTIdentityID + string.Empty;

            // In load mode, warns when the save's player count does not fit. Single player needs
            // exactly one stored player; otherwise the count must equal the number of clients in
            // the network client pool. This only sets the message, and ReInitDropDowns makes its
            // own count comparison.
            if(MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME)
            {
                if(NTSettings.IsSinglePlayer())
                {
                    if (saveInfo.SaveHead.SaveNTPlayers.Length != 1)
                    {
                        textInfo.SetText(LanguageManager.GetEntry("ui_load_menu_info_wrong_player_count_msg"));
                    }
                }
                else
                {
                    if(saveInfo.SaveHead.SaveNTPlayers.Length != MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count)
                    {
                        textInfo.SetText(LanguageManager.GetEntry("ui_load_menu_info_wrong_player_count_msg"));
                    }
                }
            }

            // players
            textPlayers.text = saveInfo.SaveHead.SaveNTPlayers.Length + string.Empty;

            // players id select
            foreach(TextMeshProUGUI textMesh in textsPlayerSelect)
            {
                // All labels are cleared first so entries from a save with more players do not
                // remain.
                textMesh.text = string.Empty;
            }
            for (int i = 0; i < saveInfo.SaveHead.SaveNTPlayers.Length; i++)
            {
                // Shows each stored player as [Name] [OwnerID], one label per player in save
                // order.
                textsPlayerSelect[i].text = "[" + saveInfo.SaveHead.SaveNTPlayers[i].Name + "] [" + saveInfo.SaveHead.SaveNTPlayers[i].OwnerID + "]";
            }

            // Any selected file can be deleted; the reset calls at the end may still change this
            // by mode.
            uiMainSelectButtonDelete.SetEnabled(true);

            // setup dropdown menus
            ReInitDropDowns(saveInfo);
        }
        // no info
        else
        {
            // With nothing selected, a client is told that only the host can load, and every
            // detail field shows "-".
            if(NTSettings.IsClient())
            {
                textInfo.SetText(LanguageManager.GetEntry("ui_load_menu_info_only_host_can_load_msg"));
            }


            imageSave.enabled = false;
            textDate.text = "-";
            textVersion.text = "-";
            textDays.text = "-";
            textWorldName.text = "-";
            textMapSize.text = "-";
            // Clears the save name through SetInputFieldText so the change is not treated as user
            // input.
            SetInputFieldText(string.Empty);
            textFileSizeC.text = "-";
            textFileSizeD.text = "-";
            textNTIdentity.text = "-";
            textPlayers.text = "-";
            textPlayTime.text = "-";

            UISaveLoadReadyPanelScript.UpdatePanelEnabled();

            foreach (TextMeshProUGUI textMesh in textsPlayerSelect)
            {
                textMesh.text = string.Empty;
            }

            ReInitDropDownsNull();
        }

        // Both resets check the menu mode first, so only the one matching the current mode does
        // anything.
        ResetButtonsSaveMode();
        ResetButtonsLoadMode();
    }

    private void ReInitDropDownsNull()
    {
        foreach (UIDropDownMenu uiDropDownMenu in uiDropDownMenusPlayerSelect)
        {
            uiDropDownMenu.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every dropdown first. They are shown again only on the host, outside save mode, when
    /// the save holds exactly as many players as the server's client pool.
    /// </summary>
    private void ReInitDropDowns(SaveFileInfo saveInfo)
    {
        // deactivate all
        foreach (UIDropDownMenu uiDropDownMenu in uiDropDownMenusPlayerSelect)
        {
            uiDropDownMenu.gameObject.SetActive(false);
        }

        if (NTSettings.IsClient()) return;
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME) return;

        if(saveInfo.SaveHead.SaveNTPlayers.Length != MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients.Count)
        {
            return;
        }

        // Must run before ReInitDropDownsMenus, which reads LoadNetworkOwnerMappers[i] for each
        // saved player.
        NTSettings.LoadOwnerIDMapperController.ReInit(saveInfo);

        ReInitDropDownsMenus(saveInfo);

    }

    private void ReInitDropDownsMenus(SaveFileInfo saveInfo)
    {
        // For each saved player, lists every connected client and preselects the one its mapper
        // points at. If no listed client equals that client, index stays 0.
        for (int i = 0; i < saveInfo.SaveHead.SaveNTPlayers.Length; i++)
        {
            uiDropDownMenusPlayerSelect[i].gameObject.SetActive(true);

            int mappedOwnerID = NTSettings.LoadOwnerIDMapperController.LoadNetworkOwnerMappers[i].MappedOwnerID;
            NTClient client = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.GetClientByID(mappedOwnerID);

            int o = 0;
            int index = 0;
            List<string> options = new List<string>();
            foreach (KeyValuePair<int, NTClient> clientEntry in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
            {
                // Option order follows the enumeration of NTClients. DropDownActionFinal walks the
                // same dictionary to turn a chosen index back into a client ID.
                options.Add("[" + clientEntry.Value.ID + "] " + clientEntry.Value.Name);

                if (client == clientEntry.Value)
                {
                    index = o;
                }

                o++;
            }

            // Each of the first four dropdowns gets its own callback so the selection handler
            // knows which saved player row changed.
            if (i == 0)
            {
                uiDropDownMenusPlayerSelect[i].ReInit(index, DropDownAction0, UIDropDownMenu.CreateList(options.ToArray()));
            }

            if (i == 1)
            {
                uiDropDownMenusPlayerSelect[i].ReInit(index, DropDownAction1, UIDropDownMenu.CreateList(options.ToArray()));
            }

            if (i == 2)
            {
                uiDropDownMenusPlayerSelect[i].ReInit(index, DropDownAction2, UIDropDownMenu.CreateList(options.ToArray()));
            }

            if (i == 3)
            {
                uiDropDownMenusPlayerSelect[i].ReInit(index, DropDownAction3, UIDropDownMenu.CreateList(options.ToArray()));
            }
        }
    }

    /// <summary>
    /// Each callback binds a fixed row index to the chosen dropdown value.
    /// </summary>
    private void DropDownAction0(int i) { DropDownActionFinal(0, i); }
    private void DropDownAction1(int i) { DropDownActionFinal(1, i); }
    private void DropDownAction2(int i) { DropDownActionFinal(2, i); }
    private void DropDownAction3(int i) { DropDownActionFinal(3, i); }

    /// <summary>
    /// Maps saved player row index to the client at position value in the NTClients enumeration.
    /// Example: with clients enumerated as ID 5 then ID 9, value 1 maps the row to ID 9. A value
    /// past the end leaves -1, meaning unmapped. The menus are then rebuilt so every row shows the
    /// updated mapping.
    /// </summary>
    private void DropDownActionFinal(int index, int value)
    {
        int loadOwnerID = NTSettings.LoadOwnerIDMapperController.LoadNetworkOwnerMappers[index].LoadOwnerID;

        int currentMappedOwnerID = -1; // not mapped can happen.
        int j = 0;
        foreach (KeyValuePair<int, NTClient> client in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (j == value)
            {
                currentMappedOwnerID = client.Value.ID;
            }

            j++;
        }

        NTSettings.LoadOwnerIDMapperController.ReSetOwner(loadOwnerID, currentMappedOwnerID);

        // reInit it
        ReInitDropDownsMenus(SaveFileInfo);
    }

    /// <summary>
    /// reinit for save or load
    /// </summary>
    public void ReInitFromMode(UIMainPanelScript.MAIN_MENU_MODE mode)
    {
        switch (mode)
        {
            case UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME:
                // reset mode
                SaveAndLoadManager.CloseAllSaveDictInfos(false);
                // Load mode starts with the first save file selected, or null when there are none.
                SaveAndLoadManager.SelectSaveFile(SaveAndLoadManager.SaveFileInfos.Count == 0 ? null : SaveAndLoadManager.SaveFileInfos[0]);
                ReInit(SaveAndLoadManager.CurrentSaveFileInfo);

                textTitla.SetKey("ui_load_menu_load_title");

                // Clients get a ready button; the host gets a load button.
                UISaveLoadReadyPanelScript.uiSelectButtonReady.SetKey(NTSettings.IsClient() ? "ui_general_ready_title" : "ui_load_menu_loadbutton_load_title");

                UISaveLoadSavingPanelScript.gameObject.SetActive(false);
                UISaveLoadLoadingPanelScript.gameObject.SetActive(true);

                InputFieldSaveName.gameObject.SetActive(false);

                ReInitNetwork(mode);


                // Clients cannot load. The detail view is cleared, delete is disabled, and the
                // host-only message replaces whatever ReInit set.
                if (NTSettings.IsClient())
                {
                    ReInit(null);
                    UISaveLoadReadyPanelScript.UpdatePanelEnabled();
                    uiMainSelectButtonDelete.SetEnabled(false);

                    textInfo.text = LanguageManager.GetEntry("ui_load_menu_info_only_host_can_load_msg");
                }
                break;
            case UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME:
                // reset mode
                SaveAndLoadManager.CloseAllSaveDictInfos(false);
                // Save mode keeps the current save file selected rather than jumping to the first
                // one.
                SaveAndLoadManager.SelectSaveFile(SaveAndLoadManager.CurrentSaveFileInfo);
                ReInit(SaveAndLoadManager.CurrentSaveFileInfo);

                textTitla.SetKey("ui_load_menu_save_title");

                UISaveLoadSavingPanelScript.gameObject.SetActive(true);
                UISaveLoadLoadingPanelScript.gameObject.SetActive(false);

                // On a client, every save control is disabled and the detail view emptied. The
                // host gets the name field and the save button.
                if (NTSettings.IsClient())
                {
                    ReInit(null);
                    InputFieldSaveName.gameObject.SetActive(false);
                    uiMainSelectButtonSave.SetEnabled(false);
                    uiMainSelectButtonDelete.SetEnabled(false);

                    textInfo.text = LanguageManager.GetEntry("ui_load_menu_info_only_host_can_save_msg");

                }
                else
                {
                    InputFieldSaveName.gameObject.SetActive(true);
                    uiMainSelectButtonSave.SetEnabled(true);

                }

                ReInitNetwork(mode);
                break;
        }

        // The ready panel refreshes from the client list after either branch.
        UISaveLoadReadyPanelScript.UpdateFromNTClients();
    }

    /// <summary>
    /// Slot panels are disabled on clients and enabled on the host.
    /// </summary>
    public void ReInitNetwork(UIMainPanelScript.MAIN_MENU_MODE mode)
    {
        if (NTSettings.IsClient())
        {
            for (int i = 0; i < uiSaveLoadSlotPanels.Count; i++)
            {
                uiSaveLoadSlotPanels[i].SetEnabled(false);

            }
        }
        else
        {
            for (int i = 0; i < uiSaveLoadSlotPanels.Count; i++)
            {
                uiSaveLoadSlotPanels[i].SetEnabled(true);

            }
        }

    }

    /// <summary>
    /// Reset buttons for save mode
    /// </summary>
    public void ResetButtonsSaveMode()
    {
        // Only save mode is handled; in other modes the buttons are left as they are.
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode != UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME) return; // only in save mode needed

        // The label switches to overwrite when SaveAndLoadManager reports that the current name
        // matches an existing file.
        uiMainSelectButtonSave.SetText(SaveAndLoadManager.CheckOfOverwriteExistingFile() ? LanguageManager.GetEntry("ui_load_menu_savebutton_overwrite_title") : LanguageManager.GetEntry("ui_load_menu_savebutton_save_title"));

        // SAVE BUTTON
        bool b = true;
        // Save is blocked while the name is invalid or a save is running.
        if (!SaveAndLoadManager.IsCurrentFileNameValid() || SaveAndLoadManager.IsSaving)
        {
            b = false;
        }
        uiMainSelectButtonSave.SetEnabled(b);

        // DELETE BUTTON
        b = true;
        // Delete needs a selected file or a multi-selection, and no save in progress.
        if ((SaveFileInfo == null && !SaveAndLoadManager.IsMultiSaveSelected()) || SaveAndLoadManager.IsSaving)
        {
            b = false;
        }
        uiMainSelectButtonDelete.SetEnabled(b);

        // INVALID TEXT
        textInvalidFileName.enabled = !SaveAndLoadManager.IsCurrentFileNameValid() && !NTSettings.IsClient() && !SaveAndLoadManager.IsMultiSaveSelected();

        // INPUT FIELD
        InputFieldSaveName.SetEnabled(!SaveAndLoadManager.IsSaving && !SaveAndLoadManager.IsMultiSaveSelected());
    }

    /// <summary>
    /// reset buttons for load mode
    /// </summary>
    public void ResetButtonsLoadMode()
    {
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode != UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME) return; // only in load mode needed


        // DELETE BUTTON
        bool b = true;
        // In load mode, delete depends only on a single file being selected.
        if (SaveFileInfo == null)
        {
            b = false;
        }
        uiMainSelectButtonDelete.SetEnabled(b);

        UISaveLoadReadyPanelScript.UpdatePanelEnabled();
    }

    #region BUTTONS & SLOTS

    /// <summary>
    /// exit the panel
    /// </summary>
    public void ButtonActionExit()
    {
        // Leaving load mode goes through ExitAllPanelsNetworkQuestion; other modes exit directly.
        if(MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME)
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
    /// select a slot, show the informations
    /// </summary>
    /// <param name="saveInfo"></param>
    public void SelectSlot(SaveFileInfo saveInfo)
    {
        foreach (UISaveLoadSlotPanelScript item in uiSaveLoadSlotPanels)
        {
            // Folder headers, which have SaveDictInfo set, are never marked selected. Only a file
            // panel whose SaveInfo equals saveInfo is.
            item.SetSelected(item.SaveDictInfo == null && item.SaveInfo == saveInfo);
        }

        // The name field follows the selection, and null clears it.
        SetInputFieldText(saveInfo == null ? string.Empty : saveInfo.SaveHead.Name);
    }

    public void SelectMultiSlot(List<SaveFileInfo> saveFileInfos)
    {
        foreach (UISaveLoadSlotPanelScript item in uiSaveLoadSlotPanels)
        {
            // Same rule as SelectSlot, matching against every file in the list.
            item.SetSelected(item.SaveDictInfo == null && saveFileInfos.Contains(item.SaveInfo));
        }

        // A multi-selection has no single name, so the field is cleared.
        SetInputFieldText(string.Empty);
    }

    /// <summary>
    /// this will handle the input text for everything
    /// </summary>
    /// <param name="text"></param>
    public void SetInputFieldText(string text)
    {
        IsSetField = true;
        if (string.IsNullOrEmpty(text))
        {
            
            inputText = text = string.Empty;
        }
        else
        {
            if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME)
            {
                // In save mode, the world prefix is stripped before display;
                // ButtonActionInputFieldSaveName adds it back when the user edits the name.
                inputText = SaveAndLoadManager.RemoveWorldPreFix2(text, TerrainMapManager.WorldName);
            }
        }

        InputFieldSaveName.InputField.text = inputText;
        IsSetField = false;
    }

    /// <summary>
    /// button action for new name prefix
    /// </summary>
    public void ButtonActionInputFieldSaveName()
    {
        // Ignores changes made by SetInputFieldText.
        if (IsSetField)
            return;


        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME)
        {
            // In save mode, the world prefix is added before the name reaches TryCreateSaveName.
            inputText = SaveAndLoadManager.AddWorldPreFix2(InputFieldSaveName.InputField.text, TerrainMapManager.WorldName);
        }
        else
        {
            inputText = InputFieldSaveName.InputField.text;
        }


        // Runs TryCreateSaveName and then ResetButtonsSaveMode, so the save button and
        // invalid-name text reflect the new name at once.
        SaveAndLoadManager.TryCreateSaveName(inputText);
        ResetButtonsSaveMode();
    }

    /// <summary>
    /// get the save game and reset the input text
    /// </summary>
    public void ButtonActionSave()
    {
        // An existing name needs confirmation, and SureActionOverwrite runs the same save path
        // once confirmed. Without a current file, the method returns before any prompt or sound.
        if (SaveAndLoadManager.CheckOfOverwriteExistingFile())
        {
            if (SaveAndLoadManager.CurrentSaveFileInfo == null) return;

            MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_main_sure_menu_info_overwritesave_msg"), SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.Name), SureActionOverwrite, null);
        }
        else
        {
            // A new name saves immediately, refreshes the buttons and switches the UI back to game
            // mode.
            SaveAndLoadManager.SaveGame(SaveAndLoadManager.SAVE_MODE.DEFAULT); // normal save
            ResetButtonsSaveMode();
            MainManager.UIManager.SetUIMode(UIManager.UIMODE.GAME);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Confirmation callback from the sure panel, with the same steps as the direct save in
    /// ButtonActionSave.
    /// </summary>
    public void SureActionOverwrite()
    {
        SaveAndLoadManager.SaveGame(SaveAndLoadManager.SAVE_MODE.DEFAULT); // normal save
        ResetButtonsSaveMode();
        MainManager.UIManager.SetUIMode(UIManager.UIMODE.GAME);
    }

    /// <summary>
    /// delete a save
    /// </summary>
    public void ButtonActionDelete()
    {
        // A multi-selection asks once, with the file count inserted into the message; otherwise
        // the current file's name is shown.
        if (SaveAndLoadManager.IsMultiSaveSelected())
        {
            MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_main_sure_menu_info_deletesave_multi_msg"), SaveAndLoadManager.CurrentSaveFileInfosMulti.Count.ToString()), SureActionDeleteMultiSaveFiles, null);

            AudioKeys.Play("aui_ui_click00");
        }
        else
        {
            // Without a current file there is nothing to confirm, so no prompt or sound follows.
            if (SaveAndLoadManager.CurrentSaveFileInfo == null) return;

            MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_main_sure_menu_info_deletesave_msg"), SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.Name), SureActionDeleteSaveFile, null);

            AudioKeys.Play("aui_ui_click00");
        }


    }

    /// <summary>
    /// Runs after confirmation. It deletes the file, rebuilds the slot list so removed entries
    /// disappear, then recomputes the save-mode buttons.
    /// </summary>
    public void SureActionDeleteSaveFile()
    {
        SaveAndLoadManager.DeleteSaveFile();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
    }

    /// <summary>
    /// Same steps as SureActionDeleteSaveFile for every file in the multi-selection.
    /// </summary>
    public void SureActionDeleteMultiSaveFiles()
    {
        SaveAndLoadManager.DeleteMultiSaveFiles();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ReInitSaveLoadSlots();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.ResetButtonsSaveMode();
    }

    /// <summary>
    /// A count of 0 hides the multi panel. Any other count shows it with the number and enables
    /// delete, after which ResetButtonsSaveMode may override the delete state in save mode.
    /// </summary>
    public void SetMultiSavePanel(int count)
    {
        if(count == 0)
        {
            // Checking activeSelf first skips SetActive when the state already matches.
            if (rectTransformMultiPanel.gameObject.activeSelf) rectTransformMultiPanel.gameObject.SetActive(false);
        }
        else
        {
            if (!rectTransformMultiPanel.gameObject.activeSelf) rectTransformMultiPanel.gameObject.SetActive(true);

            textMultiFiles.text = count.ToString();
            uiMainSelectButtonDelete.SetEnabled(true);
        }
        ResetButtonsSaveMode();
    }

    #endregion
    #region STEAM_CLOUD

    /// <summary>
    /// when pause menu is opened
    /// </summary>
    public void SetActive(bool isActive)
    {
        // Delegates visibility to uiShiftHider.
        uiShiftHider.SetActive(isActive);
    }

    public void SetSteamCloudEnabled(bool isEnabled)
    {
        // Shows or hides the whole Steam Cloud section.
        rectTransformSteamCloud.gameObject.SetActive(isEnabled);
    }

    public void SetSteamCloudEnabledForApp(bool isEnabled)
    {
        uiButtonSteamCloud.SetOn(isEnabled);
    }

    
    /// <summary>
    /// While cloud sync is active, the toggle only disables cloud for the app; otherwise it flips
    /// the app-level flag. The hint text is shown while cloud is enabled for the app but not
    /// synced. The checkmark and clear button are then set from STCloudManager's state rather than
    /// from the click itself.
    /// </summary>
    public void ButtonActionSteamCloudEnabledForApp(UIButtonCheckMark u)
    {
        if (STCloudManager.IS_CLOUD_SYNCED)
        {
            STCloudManager.DisableCloudForApp();
        }
        else
        {
            STCloudManager.EnabledCloudForApp(!STCloudManager.IS_CLOUD_ENABLED_FOR_APP);
        }

        if (STCloudManager.IS_CLOUD_ENABLED_FOR_APP && !STCloudManager.IS_CLOUD_SYNCED)
        {
            textSteamCloudInfo.enabled = true;
        }
        else
        {
            textSteamCloudInfo.enabled = false;
        }

        u.SetOn(STCloudManager.IS_CLOUD_ENABLED_FOR_APP);
        AudioKeys.Play("aui_ui_checkbox00");
        uiButtonClearCloud.SetEnabled(STCloudManager.IsCloudEnabled());
    }

    public void ButtonActionClearCloud()
    {
        // Does nothing unless cloud is enabled. The clear itself runs in SureActionClearCloud
        // after confirmation.
        if (!STCloudManager.IsCloudEnabled()) return;

        MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.GetEntry("ui_main_sure_menu_info_clear_cloud_msg"), SureActionClearCloud, null);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SureActionClearCloud()
    {
        STCloudManager.TryClearCloudCompletely();
    }



    #endregion
}
