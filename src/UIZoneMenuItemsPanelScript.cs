/*
 * Drives the item-zone menu: Init builds one collapsible dictionary section per resource type
 * once, and each ReInit then takes the current zone from the main player's zone controller and
 * pushes it into the name panel, the owner-only buttons, every section, the priority control, the
 * default sort-state checkmark and the open/close-all buttons. Two modes exist: NORMAL allows
 * sort-state editing and open/close-all, while ITEMCOUNT shows a pooled list of rows for the
 * zone's non-zero item counts, with upgradeable resources split by quality. Init must run before
 * ReInit, since dictSlots is only filled there. The scroll content height is recomputed from the
 * summed section heights whenever sections are created, opened, closed or switched to explorer
 * mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuItemsPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider;

    [SerializeField]
    UINamePanelResizer uiNamePanelResizer;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonDelete;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonEdit;

    [SerializeField]
    RectTransform contentDictSecion;

    [SerializeField]
    GameObject prefabDictSection;

    [SerializeField]
    RectTransform parentDictSecion;

    [SerializeField]
    UIPriorityButtonPanelScript uiPriorityButton;

    [SerializeField]
    Image imageSortStateTypeDefault;

    [SerializeField]
    UIButtonCheckMark uiCheckMarkStateDefault;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonOpenAll;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonCloseAll;


    [SerializeField]
    Image imageButtonModes;

    [SerializeField]
    Sprite spriteModeNormal;

    [SerializeField]
    Sprite spriteModeItemCount;

    [SerializeField]
    RectTransform goItemCounsPanel;

    [SerializeField]
    GameObject prefabItemCountSlot;

    [SerializeField]
    RectTransform parentItemCountSlot;

    [SerializeField]
    RectTransform parentItemCountSlotContent;

    /// <summary>
    /// Zone last shown, cached by ReInit; the default checkmark's enabled state and item-count mode
    /// read this field, while most button handlers re-read the player's current zone instead.
    /// </summary>
    public TerrainZoneItems TerrainZoneItems;



    /// <summary>
    /// One section per resource type, filled only in Init; before Init every loop over it does
    /// nothing.
    /// </summary>
    List<UIZoneMenuItemDictionarySection> dictSlots = new List<UIZoneMenuItemDictionarySection>();

    /// <summary>
    /// Pool of item-count rows that only grows; rows beyond the current count are hidden, not
    /// destroyed.
    /// </summary>
    [SerializeField]
    private List<UIZoneMenuItemsItemCountPanelScript> uiSlotsItemCounts = new List<UIZoneMenuItemsItemCountPanelScript>();
    /// <summary>
    /// Shared buffer returned by CreateItemSlotList; its contents are replaced on every call.
    /// </summary>
    private List<TerrainZoneItemCountInfo> zoneSlotsItemCount = new List<TerrainZoneItemCountInfo>();



    /// <summary>
    /// Starts as NORMAL, the enum's first value; several enabled states below require NORMAL.
    /// </summary>
    public UIZoneMenuItemsPanelScript.MODE Mode;



    public void Init()
    {
        // Templates are hidden so they don't appear as live entries; each clone is activated
        // explicitly.
        prefabDictSection.gameObject.SetActive(false);
        prefabItemCountSlot.gameObject.SetActive(false);

        uiCheckMarkStateDefault.SetActionDown(ButtonActionChangeAllStortStateType);

        float yOffsetSumTMP = 0;

        int maxIterations = Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;

        // The loop starts at 1, so enum value 0 gets no section; with five enum values, sections
        // for 1 to 4 are made.
        for (int i = 1; i < maxIterations; i++)
        {

            UIZoneMenuItemDictionarySection tmp = UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemDictionarySection>(prefabDictSection, parentDictSecion, dictSlots);
            tmp.gameObject.SetActive(true);
            tmp.Init((ItemFunctions.ITEM_RESOURCE_TYPE)i);
            // The summed section heights become the scroll content height below.
            yOffsetSumTMP += tmp.YSize;

        }

        // The layout rebuilds force sizes to update immediately instead of on a later frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentDictSecion);
        contentDictSecion.sizeDelta = new Vector2(contentDictSecion.sizeDelta.x, yOffsetSumTMP);
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentDictSecion);

        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
    }

    public void ReInit()
    {
        // With no player or zone, the panel keeps whatever it showed before.
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        TerrainZoneItems = MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems;
        TerrainZoneItems tmpItemZone = MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems;

        // The name panel is tinted with the menu colour of the zone owner's materials.
        uiNamePanelResizer.ReInit(tmpItemZone.Name, AIPlayerManager.GetGeneralMaterials(tmpItemZone.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);


        // Delete and rename are only enabled when the main player owns the zone.
        uiButtonDelete.SetEnabled(tmpItemZone.NTIdentity.IsMainOwner());
        uiButtonEdit.SetEnabled(tmpItemZone.NTIdentity.IsMainOwner());


        // Depends on the TerrainZoneItems field assigned above, so that assignment must come
        // first.
        ResetButtonStateDefault();
        foreach (var aaa in dictSlots)
        {
            aaa.ReInitFromTerrainZone(tmpItemZone);
        }

        SetPriorityActive();

        ReInitSortStateTypes();

        ResetOpenCloseButtons();

        // Rebuilds the count rows only when ITEMCOUNT mode is active.
        TryReInitItemCountSlots();


    }

    /// <summary>
    /// The default checkmark can be changed only in NORMAL mode, by the zone's owner.
    /// </summary>
    void ResetButtonStateDefault()
    {
        uiCheckMarkStateDefault.SetEnabled(Mode == MODE.NORMAL && TerrainZoneItems != null && TerrainZoneItems.NTIdentity.IsMainOwner());
        ReInitSortStateType();
    }



    public void ReloadRLF()
    {
        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            s.ReloadRLF();
        }
    }

    /// <summary>
    /// Refreshes only the priority display from the current zone; other parts keep their state.
    /// </summary>
    public void ReInitOpen()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.Priority, 9);
    }

    /// <summary>
    /// Only the owner may change priority; non-owners still see the value.
    /// </summary>
    void SetPriorityActive()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        uiPriorityButton.SetEnabled(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.NTIdentity.IsMainOwner());
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.Priority, 9);
    }





    /// <summary>
    /// Explorer mode can change section heights, so the content size is recomputed afterwards.
    /// </summary>
    public void ReInitExplorerMode()
    {
        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            s.ReInitExplorerMode();
        }

        ReInitSize();
    }

    /// <summary>
    /// Same sizing as at the end of Init: sum section heights, rebuild, set the content height,
    /// rebuild again.
    /// </summary>
    public void ReInitSize()
    {
        float yOffsetSumTMP = 0;

        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            yOffsetSumTMP += s.YSize;
        }


        LayoutRebuilder.ForceRebuildLayoutImmediate(parentDictSecion);

        contentDictSecion.sizeDelta = new Vector2(contentDictSecion.sizeDelta.x, yOffsetSumTMP);

        LayoutRebuilder.ForceRebuildLayoutImmediate(contentDictSecion);
    }


    public void ReInitSortStateTypes()
    {
        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            s.ReInitSortStateType();
        }

        ReInitSortStateType();
    }


    /// <summary>
    /// Maps a three-way state to a sprite and colour: ALLOWED gives the yes mark, NOT_ALLOWED the
    /// no mark, any other state the maybe mark; isEnabled picks the normal or disabled colour.
    /// </summary>
    void SetImageAllowed(Image image, TerrainZoneItems.SORT_TYPE_STATE state, bool isEnabled)
    {
        if (state == TerrainZoneItems.SORT_TYPE_STATE.ALLOWED)
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_YES;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        }
        else if (state == TerrainZoneItems.SORT_TYPE_STATE.NOT_ALLOWED)
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_NO;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_X_NORMAL : MainManager.Constants.COLOR_CHECKMARK_X_DISABLED;
        }
        else
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_MAYBE;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_M_NORMAL : MainManager.Constants.COLOR_CHECKMARK_M_DISABLED;
        }
    }



    public void ReInitSortStateType()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        // The image looks enabled only in NORMAL mode and only for the zone's owner, matching
        // ResetButtonStateDefault.
        SetImageAllowed(imageSortStateTypeDefault, MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.SortStateTypeAll.SortStateTypeDefault, Mode == MODE.NORMAL && MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.NTIdentity.IsMainOwner());
    }



    public void ResetFromTerrainZoneItem()
    {
        ReInit();
    }



    public void ButtonActionClose()
    {
        // Closing clears the mode through ModeChangeManager rather than hiding this panel
        // directly.
        MainManager.ModeChangeManager.SetModeNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        // Opens the rename panel with the current name and the zone manager's rename sender, then
        // closes the confirm panel so only one dialog is shown.
        MainManager.UIManager.UINameChangePanelScript.ReInitDefault(MainManager.TerrainZoneManager.SendSetNewTerrainZoneName, MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems, UIManager.POSITION_ITEMZONEMENU_NORMAL, MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.Name);
        MainManager.UIManager.UIIngameSurePanelScript.SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDelete()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        // Asks for confirmation, passing the zone controller's delete handler for the yes choice,
        // and closes the rename panel.
        MainManager.UIManager.UIIngameSurePanelScript.ReInit(this, MainManager.MainPlayer.PlayerZoneController.ButtonDeleteActionYes, null, UIManager.POSITION_ITEMZONEMENU_NORMAL, "ui_ingame_suremenu_msg", MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.Name);
        MainManager.UIManager.UINameChangePanelScript.SetNull();

        AudioKeys.Play("aui_ui_click00");
    }


    public void ButtonActionPriorityUp()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        // Priority changes by one step, then the display is re-read from the controller rather
        // than computed here.
        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.ChangePriority(1);
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.Priority, 9);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorityDown()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.ChangePriority(-1);
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.BCMPriorityController.Priority, 9);
        AudioKeys.Play("aui_ui_click00_deep");
    }





    /// <summary>
    /// Toggles the stored state types on the zone itself, then refreshes every section and the
    /// sort-state images from the zone.
    /// </summary>
    public void ButtonActionChangeAllStortStateType(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null)
        {
            return;
        }

        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems.ChangeAllStoreStateTypes();

        foreach(UIZoneMenuItemDictionarySection u1 in dictSlots)
        {
            u1.ReInitFromTerrainZone(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems);
        }

        ReInitSortStateTypes();

        AudioKeys.Play("aui_ui_checkbox00");
    }









    /// <summary>
    /// Open-all is enabled when at least one section is closed, close-all when at least one is
    /// open, both only in NORMAL mode; with one open and one closed section both are enabled, and
    /// with no sections both are disabled.
    /// </summary>
    public void ResetOpenCloseButtons()
    {
        bool trueNormalFalseExplorerClose = false;
        bool trueNormalFalseExplorerOpen = false;

        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            if (s.IsOpen)
            {
                trueNormalFalseExplorerClose = true;
            }

            if (!s.IsOpen)
            {
                trueNormalFalseExplorerOpen = true;
            }
        }

        uiButtonOpenAll.SetEnabled(Mode == MODE.NORMAL && trueNormalFalseExplorerOpen);
        uiButtonCloseAll.SetEnabled(Mode == MODE.NORMAL && trueNormalFalseExplorerClose);

    }

    /// <summary>
    /// Sections may decline to open; heights change either way, so size and button states are
    /// refreshed afterwards.
    /// </summary>
    public void ButtonActionOpenAll()
    {
        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            s.TryOpenFromOutside();
        }

        ReInitSize();

        ResetOpenCloseButtons();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Mirrors ButtonActionOpenAll, closing sections instead.
    /// </summary>
    public void ButtonActionCloseAll()
    {
        foreach (UIZoneMenuItemDictionarySection s in dictSlots)
        {
            s.TryCloseFromOutside();
        }

        ReInitSize();

        ResetOpenCloseButtons();

        AudioKeys.Play("aui_ui_click00_deep");
    }




    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }




    public enum MODE
    {
        NORMAL,
        ITEMCOUNT
    }



    /// <summary>
    /// Flips between the two modes; entering ITEMCOUNT shows the count panel and rebuilds its rows,
    /// leaving it only hides the panel and keeps the pooled rows.
    /// </summary>
    public void ButtonActionSwitchMode()
    {
        if (Mode == MODE.ITEMCOUNT)
        {
            imageButtonModes.sprite = spriteModeNormal;

            goItemCounsPanel.gameObject.SetActive(false);
            Mode = MODE.NORMAL;

            AudioKeys.Play("aui_ui_click00");
        }
        else
        {
            imageButtonModes.sprite = spriteModeItemCount;

            goItemCounsPanel.gameObject.SetActive(true);
            Mode = MODE.ITEMCOUNT;
            ReInitItemCountSlots();

            AudioKeys.Play("aui_ui_click00_deep");
        }
        

        // Both button states depend on Mode, so they are refreshed after every switch.
        ResetOpenCloseButtons();
        ResetButtonStateDefault();
    }

    public void TryReInitItemCountSlots()
    {
        if (Mode != MODE.ITEMCOUNT)
        {
            return;
        }

        if (TerrainZoneItems == null)
        {
            return;
        }

        ReInitItemCountSlots();
    }

    /// <summary>
    /// For change notices about a particular zone: rows are rebuilt only if that zone is, by
    /// reference, the one shown in ITEMCOUNT mode.
    /// </summary>
    public void TryReInitItemCountSlots(TerrainZoneItems terrainZoneItems)
    {
        if (Mode != MODE.ITEMCOUNT)
        {
            return;
        }

        if (TerrainZoneItems == null || TerrainZoneItems != terrainZoneItems)
        {
            return;
        }

        ReInitItemCountSlots();
    }



    /// <summary>
    /// Keeps only entries with a non-zero count, in their original order, in the shared buffer.
    /// </summary>
    List<TerrainZoneItemCountInfo> CreateItemSlotList(TerrainZoneItems terrainZoneItems)
    {
        zoneSlotsItemCount.Clear();

        foreach (TerrainZoneItemCountInfo kvp in terrainZoneItems.TerrainZoneItemCountInfosLocal.TerrainZoneItemCountInfos)
        {
            if (kvp.Count != 0)
            {
                zoneSlotsItemCount.Add(kvp);
            }
        }

        return zoneSlotsItemCount;
    }


    /// <summary>
    /// Hides every pooled row, then fills rows in order, reusing the pool while the counter is
    /// below its size and otherwise creating a row from the prefab with the pool list passed in;
    /// e.g. three entries, one upgradeable with two qualities, yield four rows, so a pool of two
    /// reuses two and creates two.
    /// </summary>
    void ReInitItemCountSlots()
    {
        if (TerrainZoneItems == null)
        {
            return;
        }

        List<TerrainZoneItemCountInfo> itemCountsInZone = CreateItemSlotList(TerrainZoneItems);

        foreach (UIZoneMenuItemsItemCountPanelScript s in uiSlotsItemCounts)
        {
            if (s.gameObject.activeSelf)
            {
                s.gameObject.SetActive(false);
            }
        }

        int itemSlotCounter = 0;
        for (int i = 0; i < itemCountsInZone.Count; i++)
        {
            TerrainZoneItemCountInfo a1 = itemCountsInZone[i];

            // Upgradeable resources are broken down by quality for the main owner: one plain row
            // if only quality 0 exists, else one row per quality entry with a coloured quality
            // label.
            if (a1.Item is ItemResource && ((ItemResource)a1.Item).PSIUpgrade.IsUpgrade)
            {
                ItemQualityManager.ItemQualityZoneContent c = ItemQualityManager.CreateItemQualityZoneContentStatic(a1.Item, NTSettings.MAIN_OWNER_ID);

                if (c.IsOnlyQuality0())
                {
                    UIZoneMenuItemsItemCountPanelScript s = itemSlotCounter < uiSlotsItemCounts.Count ? uiSlotsItemCounts[itemSlotCounter] : UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemsItemCountPanelScript>(prefabItemCountSlot, parentItemCountSlot, uiSlotsItemCounts);
                    itemSlotCounter++;
                    s.gameObject.SetActive(true);

                    s.ImageItem.sprite = a1.Item.PSIItem.ItemSprite;
                    s.TextItem.text = a1.Item.PSIItem.Title;
                    s.TextCount.text = a1.Count.ToString();
                }
                else
                {
                    foreach(var c1 in c.ItemQualityZoneInfos)
                    {
                        UIZoneMenuItemsItemCountPanelScript s = itemSlotCounter < uiSlotsItemCounts.Count ? uiSlotsItemCounts[itemSlotCounter] : UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemsItemCountPanelScript>(prefabItemCountSlot, parentItemCountSlot, uiSlotsItemCounts);
                        itemSlotCounter++;
                        s.gameObject.SetActive(true);

                        s.ImageItem.sprite = a1.Item.PSIItem.ItemSprite;
                        s.TextItem.text = a1.Item.PSIItem.Title + " " + ItemQualityManager.CreateQualityLevelStringColored(c1.Quality);
                        s.TextCount.text = a1.Count.ToString();
                    }
                }
                
            }
            else
            {
                UIZoneMenuItemsItemCountPanelScript s = itemSlotCounter < uiSlotsItemCounts.Count ? uiSlotsItemCounts[itemSlotCounter] : UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemsItemCountPanelScript>(prefabItemCountSlot, parentItemCountSlot, uiSlotsItemCounts);
                itemSlotCounter++;
                s.gameObject.SetActive(true);

                s.ImageItem.sprite = a1.Item.PSIItem.ItemSprite;
                s.TextItem.text = a1.Item.PSIItem.Title;
                s.TextCount.text = a1.Count.ToString();
            }
            
        }

        // Rebuilds the row parent to get its height, copies that height to the scroll content,
        // then rebuilds the content.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentItemCountSlot);
        parentItemCountSlotContent.sizeDelta = new Vector2(parentItemCountSlotContent.sizeDelta.x, parentItemCountSlot.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentItemCountSlotContent);
    }
}
