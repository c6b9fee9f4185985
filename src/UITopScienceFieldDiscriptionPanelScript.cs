/*
 * Shows the description panel for the science field currently selected in
 * MainManager.ScienceManager, with its picture, title, description, progress, per-science-type
 * point counts, the items it unlocks and a research button. Init builds one point panel for each
 * entry of ItemDataBase.DataBaseSP, so it has to run before ReInit can show or hide those panels
 * by science type. ReInit reads the selected ScienceFieldProgressInfo and does one of four things:
 * hides the panel, shows a placeholder view for a demo-locked field, shows a placeholder view in
 * explorer mode, or fills the full view. Unlock slot panels are created only when needed and
 * reused across calls. ButtonActionResearch sends the selected field's ID to the science manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;

public class UITopScienceFieldDiscriptionPanelScript : MonoBehaviour
{
    // set by Unity
    [SerializeField] private Sprite spriteScienceUnknown;
    /// <summary>
    /// Backdrop that only the two placeholder views turn on.
    /// </summary>
    [SerializeField] public Image imageUnknownBack;
    [SerializeField] public Image ImageScienceField;
    [SerializeField] public TextMeshProUGUI TextTitle;
    [SerializeField] public TextMeshProUGUI TextDiscription;
    [SerializeField] public TextMeshProUGUI TextLockedByVersion;
    /// <summary>
    /// Research button; ReInit hides it, disables it or relabels it depending on the field's state.
    /// </summary>
    [SerializeField] public UIMainSelectButtonPanelScript UISelectButtonResearch; 
    [SerializeField] public TextMeshProUGUI TextProgress;
    [SerializeField] public Image ImageProgress;
    /// <summary>
    /// Layout rect whose height, after a forced rebuild, is copied onto rectDiscriptionContent.
    /// </summary>
    [SerializeField] private RectTransform rectDiscription;
    [SerializeField] private RectTransform rectDiscriptionContent;
    /// <summary>
    /// Same pairing as the description rects, used for the list of unlock slots.
    /// </summary>
    [SerializeField] private RectTransform rectUnlock;
    [SerializeField] private RectTransform rectUnlockContent;

    [SerializeField] public Image imageMarkFinished;
    [SerializeField] public Image imageMarkLocked;

    /// <summary>
    /// Template for unlock slots. Init deactivates it, and ReInit activates each clone only when
    /// the clone has something to show.
    /// </summary>
    [SerializeField] private GameObject prefabUnlockSlot;
    [SerializeField] private Transform parentUnlockSlot;

    [SerializeField] private GameObject prefabScienceTypePointInfo;
    [SerializeField] private Transform parentScienceTypePointInfo;

    // set by code
    [SerializeField] public List<UITopScienceFieldDiscriptionUnlockSlotPanelScript> uiSlotsUnlock = new List<UITopScienceFieldDiscriptionUnlockSlotPanelScript>();
    /// <summary>
    /// One panel per science point type, filled by Init. ReInit finds panels through their
    /// ScienceType.
    /// </summary>
    [SerializeField] private List<UITopSciencePointPanelScript> uiTopSciencePointPanelScript = new List<UITopSciencePointPanelScript>();

    public void Init()
    {
        // Keeps the template itself from showing among the slots.
        prefabUnlockSlot.gameObject.SetActive(false);

        foreach (UITopSciencePointPanelScript s in uiTopSciencePointPanelScript)
        {
            // DestroyImmediate removes the old panels at once, so calling Init again does not
            // leave duplicates next to the new set.
            DestroyImmediate(s.gameObject);
        }

        uiTopSciencePointPanelScript.Clear();

        foreach (System.Collections.Generic.KeyValuePair<int, ItemSP> keyValue in ItemDataBase.DataBaseSP)
        {
            // The list is cleared just before this call and is later read by type, so each created
            // panel is expected to be linked into uiTopSciencePointPanelScript.
            UITopSciencePointPanelScript ui = UITools.CreateAndLinkPanelPrefab<UITopSciencePointPanelScript>(prefabScienceTypePointInfo, parentScienceTypePointInfo, uiTopSciencePointPanelScript);
            ui.gameObject.SetActive(true);
            // Binds the panel to its science point item, which sets the ScienceType that ReInit
            // matches against.
            ui.Init(keyValue.Value);
        }
    }

    /// <summary>
    /// Refreshes every widget from the selected field. Each branch sets the widgets it uses, so a
    /// view left over from an earlier field does not show through.
    /// </summary>
    public void ReInit()
    {
        // get last selected science field to display
        
        ScienceFieldProgressInfo sfpi = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoSelectedMain();

        // no science selected
        if (sfpi == null)
        {
            // Nothing is selected, so the whole panel is hidden and no other widget is touched.
            gameObject.SetActive(false);
            return;
        }

        // something selected
        gameObject.SetActive(true);

        // Cleared here; only the placeholder branches turn it back on.
        imageUnknownBack.enabled = false;


        //demo mode all science locked -> display dummy
        if(Settings.IS_DEMOMODE)
        {
            // A demo-locked field gets the placeholder view and returns early, so the explorer
            // check and the full view are skipped.
            if(sfpi.ItemSF.IsLockedByDemo())
            {
                ImageScienceField.sprite = spriteScienceUnknown;
                TextTitle.text = LanguageManager.GetEntry("ui_technology_unknown");


                // This branch is only reached in demo mode, so the unknown sprite and title set
                // just above are always replaced by the field's invalid sprite and its real title.
                if (Settings.IS_DEMOMODE)
                {
                    ImageScienceField.sprite = sfpi.ItemSF.SpriteInvalid;
                    TextTitle.text = sfpi.ItemSF.Title;
                }

                TextDiscription.text = string.Empty;
                TextProgress.text = "0%";
                ImageProgress.fillAmount = 0f;

                imageUnknownBack.enabled = true;

                UISelectButtonResearch.gameObject.SetActive(false);

                imageMarkFinished.enabled = false;
                imageMarkLocked.enabled = true;

                // Hides every point panel and unlock slot, so the placeholder lists no costs and
                // no unlocks.
                foreach (UITopSciencePointPanelScript p in uiTopSciencePointPanelScript)
                {
                    p.gameObject.SetActive(false);
                }

                foreach (UITopScienceFieldDiscriptionUnlockSlotPanelScript slot in uiSlotsUnlock)
                {
                    slot.gameObject.SetActive(false);
                }

                // Forces the layout to recompute now, so that sizeDelta already reflects the
                // emptied content before its height is copied.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectDiscription);
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectUnlock);
                // The content rect takes the freshly computed height and keeps its own width.
                rectDiscriptionContent.sizeDelta = new Vector2(rectDiscriptionContent.sizeDelta.x, rectDiscription.sizeDelta.y);
                rectUnlockContent.sizeDelta = new Vector2(rectUnlockContent.sizeDelta.x, rectUnlock.sizeDelta.y);

                TextLockedByVersion.enabled = false;
                // In this branch IsLockedByDemo() is true, so the version-lock message always
                // appears here and takes the place of the lock mark.
                if (sfpi.ItemSF.IsLockedByVersion || sfpi.ItemSF.IsLockedByDemo())
                {
                    TextLockedByVersion.enabled = true;
                    TextLockedByVersion.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                    TextLockedByVersion.text = LanguageManager.GetEntry("ui_technology_lockedbyversion_title");
                    imageMarkLocked.enabled = false;
                }


                return;
            }
        }

        // check for EXPLORER MODE
        if (!sfpi.IsOnlyOneEnabled() && Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON)
        {
            ImageScienceField.sprite = spriteScienceUnknown;
            TextTitle.text = LanguageManager.GetEntry("ui_technology_unknown");


            // Outside explorer mode this override still shows the real title when the demo flag is
            // set.
            if (Settings.IS_DEMOMODE)
            {
                ImageScienceField.sprite = sfpi.ItemSF.SpriteInvalid;
                TextTitle.text = sfpi.ItemSF.Title;
            }

            TextDiscription.text = string.Empty;
            TextProgress.text = "0%";
            ImageProgress.fillAmount = 0f;

            imageUnknownBack.enabled = true;

            UISelectButtonResearch.gameObject.SetActive(false);

            imageMarkFinished.enabled = false;
            imageMarkLocked.enabled = true;

            foreach (UITopSciencePointPanelScript p in uiTopSciencePointPanelScript)
            {
                p.gameObject.SetActive(false);
            }

            foreach(UITopScienceFieldDiscriptionUnlockSlotPanelScript slot in uiSlotsUnlock)
            {
                slot.gameObject.SetActive(false);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectDiscription);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectUnlock);
            rectDiscriptionContent.sizeDelta = new Vector2(rectDiscriptionContent.sizeDelta.x, rectDiscription.sizeDelta.y);
            rectUnlockContent.sizeDelta = new Vector2(rectUnlockContent.sizeDelta.x, rectUnlock.sizeDelta.y);

            TextLockedByVersion.enabled = false;
            // Here the condition can also be false, and the lock mark then stays visible.
            if (sfpi.ItemSF.IsLockedByVersion || sfpi.ItemSF.IsLockedByDemo())
            {
                TextLockedByVersion.enabled = true;
                TextLockedByVersion.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                TextLockedByVersion.text = LanguageManager.GetEntry("ui_technology_lockedbyversion_title");
                imageMarkLocked.enabled = false;
            }

            
            return;
        }

        // get data based on sfpi
        ImageScienceField.sprite = sfpi.ItemSF.SpriteValid;
        TextTitle.text = sfpi.ItemSF.Title;
        TextDiscription.text = sfpi.ItemSF.Description;
        // A version-locked field shows "-" in place of its description, and the unlock loop below
        // shows nothing for it.
        if(sfpi.ItemSF.IsLockedByVersion)
        {
            TextDiscription.text = "-";
        }
        // The cast truncates the percentage: a factor of 0.456 gives 45.6, which becomes "45%".
        TextProgress.text = (int)(sfpi.GetProgressFactor() * 100f) + "%";
        ImageProgress.fillAmount = sfpi.GetProgressFactor();

        // science types
        foreach (UITopSciencePointPanelScript p in uiTopSciencePointPanelScript)
        {
            // All point panels are hidden first, so types this field does not require stay hidden.
            p.gameObject.SetActive(false);
        }

        // Each requirement is matched to a panel by ScienceType. A requirement of 12 points out of
        // 40 shows "12/40" on the matching panel.
        foreach (ScienceFieldProgressInfo.SciencePointUpdateInfo scienceTypes in sfpi.SciencePointUpdateInfos)
        {
            foreach (UITopSciencePointPanelScript p in uiTopSciencePointPanelScript)
            {
                if (scienceTypes.ScienceType == p.ScienceType)
                {
                    p.gameObject.SetActive(true);
                    p.SetText(scienceTypes.CurrentRequiredPoints + "/" + scienceTypes.MaxRequiredPoints);
                }
            }
        }


        // slots unlock
        foreach(UITopScienceFieldDiscriptionUnlockSlotPanelScript slot in uiSlotsUnlock)
        {
            // Hides every slot left from a previous field that had more unlock entries.
            slot.gameObject.SetActive(false);
        }

        // The loop condition ends the loop at once for a version-locked field, so no slot is shown
        // for it.
        for (int i = 0; i < sfpi.ItemSF.ItemScienceItemLockInfos.Count && !sfpi.ItemSF.IsLockedByVersion; ++i)
        {
            // Adds a slot only when the index reaches the list size. For example, with 3 slots and
            // 5 lock infos, new slots are created at i = 3 and i = 4, and the slots are then
            // reused on later calls.
            if(i == uiSlotsUnlock.Count)
            {
                UITopScienceFieldDiscriptionUnlockSlotPanelScript slot = UITools.CreateAndLinkPanelPrefab<UITopScienceFieldDiscriptionUnlockSlotPanelScript>(prefabUnlockSlot,  parentUnlockSlot, uiSlotsUnlock);
            }

            // All seven material lock types share one layout: the material's icon, plus a
            // localized message about the material's name.
            if(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FENCE ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FLOOR ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_STAIR ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_ROOF ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_CHIMNEY ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_BATTLEMENT
                )
            {
                uiSlotsUnlock[i].gameObject.SetActive(true);
                uiSlotsUnlock[i].ImageItem.sprite = BuildWallManager.GetMaterialIconSpriteByKey(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemKey);
                // The localization key is built from the lowercase enum name. MATERIAL_WALL gives
                // "ui_technology_lock_msg_material_wall", with the material's name passed as the
                // replacement value.
                uiSlotsUnlock[i].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("ui_technology_lock_msg_" + sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType.ToString().ToLower(), new string[] { BuildWallManager.GetMaterialIconNameByKey(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemKey) });
                uiSlotsUnlock[i].TextType.text = ItemExplorationManager.CreateUnlockTypeMsg(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FENCE);
            }
            else 
            if (sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FENCE ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FLOOR ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_STAIR ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_ROOF ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_CHIMNEY ||
                sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_BATTLEMENT
            )
            {
                uiSlotsUnlock[i].gameObject.SetActive(true);
                // Color unlocks all use the "paint" icon. The title still names the item's key
                // through the material name lookup.
                uiSlotsUnlock[i].ImageItem.sprite = BuildWallManager.GetMaterialIconSpriteByKey("paint");
                uiSlotsUnlock[i].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("ui_technology_lock_msg_" + sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType.ToString().ToLower(), new string[] { BuildWallManager.GetMaterialIconNameByKey(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemKey) });
                uiSlotsUnlock[i].TextType.text = ItemExplorationManager.CreateUnlockTypeMsg(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FENCE);
            }
            else if (sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType == ItemExplorationManager.ITEM_LOCK_TYPE.SPACESHIP_MODULE)
            {
                // For a spaceship module, ItemID2 picks the module: 0 is thrusters, 1 the supply
                // module and 2 the cockpit. Any other value keeps the sprite and title the slot
                // had before.
                ItemBuildComponentSpaceProgram item = ItemDataBase.GetItemByID<ItemBuildComponentSpaceProgram>(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemID);
                uiSlotsUnlock[i].gameObject.SetActive(true);
                if (sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemID2 == 0)
                {
                    uiSlotsUnlock[i].ImageItem.sprite = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoThrusters.SpriteItem;
                    uiSlotsUnlock[i].TextTitle.text = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoThrusters.Title;
                }
                else if (sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemID2 == 1)
                {
                    uiSlotsUnlock[i].ImageItem.sprite = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoSupplyModule.SpriteItem;
                    uiSlotsUnlock[i].TextTitle.text = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoSupplyModule.Title;
                }
                else if (sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemID2 == 2)
                {
                    uiSlotsUnlock[i].ImageItem.sprite = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoCockpit.SpriteItem;
                    uiSlotsUnlock[i].TextTitle.text = item.PSIBuildSpaceProgramInfo.PSIBuildSpaceProgramBuildModuleInfoCockpit.Title;
                }
                uiSlotsUnlock[i].TextType.text = ItemExplorationManager.CreateUnlockTypeMsg(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType);

            }
            else
            {
                Item UnlockItem = ItemDataBase.GetItemByID(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemID);

                if (UnlockItem == null)
                {
                    // The slot stays hidden when the item ID does not resolve. Skipping keeps slot
                    // i aligned with lock info i.
                    continue;
                }

                uiSlotsUnlock[i].gameObject.SetActive(true);
                uiSlotsUnlock[i].ImageItem.sprite = UnlockItem.PSIItem.ItemSprite;
                uiSlotsUnlock[i].TextTitle.text = UnlockItem.PSIItem.Title;
                uiSlotsUnlock[i].TextType.text = ItemExplorationManager.CreateUnlockTypeMsg(sfpi.ItemSF.ItemScienceItemLockInfos[i].ItemLockType);

                // The slot is shown first and then hidden again if the item is demo-only outside
                // demo mode, or if it is locked by demo.
                if(!Settings.IS_DEMOMODE && UnlockItem.PSIItem.IsOnlyAvailableInDemo)
                {
                    uiSlotsUnlock[i].gameObject.SetActive(false);
                }
                if(UnlockItem.PSIItem.IsLockedByDemo)
                {
                    uiSlotsUnlock[i].gameObject.SetActive(false);
                }
            }
        }

        // The layout is rebuilt after the slots are toggled, so the copied heights include only
        // the visible slots.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectDiscription);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectUnlock);
        rectDiscriptionContent.sizeDelta = new Vector2(rectDiscriptionContent.sizeDelta.x, rectDiscription.sizeDelta.y);
        rectUnlockContent.sizeDelta = new Vector2(rectUnlockContent.sizeDelta.x, rectUnlock.sizeDelta.y);

        // buttons and marks

        UISelectButtonResearch.gameObject.SetActive(true);
        // The button is reset to enabled and not-selected before the checks below. Only the first
        // matching case then changes it.
        UISelectButtonResearch.SetEnabled(true);
        UISelectButtonResearch.SetIsDisabledSelected(false);
        imageMarkFinished.enabled = false;
        imageMarkLocked.enabled = false;

        // This check has the highest priority: the button shows the fixed text "IS_WFSV" and is
        // disabled, whatever state the field is in.
        if (MainManager.ScienceManager.IsWFSV)
        {
            UISelectButtonResearch.SetText("IS_WFSV");
            UISelectButtonResearch.SetEnabled(false);
        }
        else if (!sfpi.IsEnabled())
        {
            // A field that is not enabled shows the lock mark and no research button.
            imageMarkLocked.enabled = true;
            UISelectButtonResearch.gameObject.SetActive(false);
            UISelectButtonResearch.SetEnabled(false);
        }
        else if (sfpi == MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain())
        {
            // The field is already the one being researched, so the button shows the "selected"
            // state.
            UISelectButtonResearch.SetKey("ui_technology_selected_title");
            UISelectButtonResearch.SetIsDisabledSelected(true);
        }
        else if(sfpi.IsFinished())
        {
            // A finished field shows the finished mark and no button.
            imageMarkFinished.enabled = true;
            UISelectButtonResearch.gameObject.SetActive(false);
        }
        else
        {
            UISelectButtonResearch.SetKey("ui_technology_research_title");
        }

        // Runs after the cascade and overrides it: for a version- or demo-locked field, the button
        // and both marks are hidden and only the message is shown.
        TextLockedByVersion.enabled = false;
        if (sfpi.ItemSF.IsLockedByVersion || sfpi.ItemSF.IsLockedByDemo())
        {
            TextLockedByVersion.enabled = true;
            TextLockedByVersion.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            TextLockedByVersion.text = LanguageManager.GetEntry("ui_technology_lockedbyversion_title");
            UISelectButtonResearch.gameObject.SetActive(false);
            imageMarkFinished.enabled = false;
            imageMarkLocked.enabled = false;
        }

}

    /// <summary>
    /// Sends the selected field's ID to the science manager, or -1 when nothing is selected. The
    /// selection is fetched twice: once for the null check and once for the ID.
    /// </summary>
    public void ButtonActionResearch()
    {
        MainManager.ScienceManager.NTSendNewScienceFieldProgressInfoClient(MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoSelectedMain() == null ? -1 : MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoSelectedMain().ItemSF.ID);

        AudioKeys.Play("aui_ui_click00");
    }
}
