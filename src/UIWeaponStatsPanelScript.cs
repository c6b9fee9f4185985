/*
 * Builds and switches a four-tab stats panel: weapons, science fields, power buildings and
 * tradeable resources. Init fills each tab from item database lists by copying hidden slot prefabs
 * under their layout parents, then gives one action per tab to the switch-button strip and opens
 * the weapons tab. ReInitFromExplorerMode later shows or hides the slots already held in the lists
 * according to lock and progress state. ReInit, SetNull and ButtonActionClose show or hide the
 * whole panel through the shift hider.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponStatsPanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject goWeapons;

    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private List<UIWeaponStatsSlotPanelScript> uiSlots = new List<UIWeaponStatsSlotPanelScript>();

    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private RectTransform parentSlots;

    [SerializeField]
    private GameObject goScience;

    [SerializeField]
    private GameObject prefabScienceSlot;

    [SerializeField]
    private RectTransform parentScienceSlots;

    [SerializeField]
    private Color colorScienceBasic;

    [SerializeField]
    private Color colorScienceModern;

    [SerializeField]
    private Color colorScienceComputer;

    [SerializeField]
    private Color colorScienceNuclear;

    [SerializeField]
    private List<UIWSScienceSlotPanelScript> uiScienceSlots = new List<UIWSScienceSlotPanelScript>();

    [SerializeField]
    private GameObject goPower;

    [SerializeField]
    private GameObject prefabPowerSlot;

    [SerializeField]
    private RectTransform parentPowerSlots;

    [SerializeField]
    private List<UIWSPowerSlotPanelScript> uiPowerSlots = new List<UIWSPowerSlotPanelScript>();

    [SerializeField]
    private GameObject goTrade;

    [SerializeField]
    private GameObject prefabTradeSlot;

    [SerializeField]
    private RectTransform parentTradeSlots;

    [SerializeField]
    private List<UIWSTradeSlotPanelScript> uiTradeSlots = new List<UIWSTradeSlotPanelScript>();

    [SerializeField]
    public UISwitchButtonsSelect switchButtonPanelScript;

    /// <summary>
    /// Scratch list reused by CreateNiceItemSFList. It is cleared and refilled on each call and
    /// returned by reference, so a later call rewrites any list a caller still holds.
    /// </summary>
    List<ItemSF> itemsSF = new List<ItemSF>();

    public void ReInit()
    {
        uiShiftHider.SetActive(true);
    }

    public void Init()
    {
        // All four tabs are built before the buttons are wired, so the tab opened below already
        // holds its slots.
        InitWeapons();
        InitScience();
        InitPower();
        InitTrade();

        // The array position is the button index: 0 weapons, 1 science, 2 power, 3 trade.
        switchButtonPanelScript.Init(new Action[] {
            ButtonActionWeapons,
            ButtonActionScience,
            ButtonActionPower,
            ButtonActionTrade,
        });

        // Marks button 0 as selected without running its action, then opens the weapons tab
        // directly, so opening the panel plays no click sound.
        switchButtonPanelScript.SetButtonClickedAtIndexWithOutAction(0);
        ActionWeapons();
    }

    #region Weapons
    /// <summary>
    /// Button callback that plays the click sound before switching. ActionWeapons is also called
    /// from Init, where no sound is wanted.
    /// </summary>
    private void ButtonActionWeapons()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        ActionWeapons();
    }

    void ActionWeapons()
    {
        SetAllPanelsActiveFalse();
        goWeapons.gameObject.SetActive(true);
    }
    #endregion

    #region Science
    private void ButtonActionScience()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        ActionScience();
    }

    void ActionScience()
    {
        SetAllPanelsActiveFalse();
        goScience.gameObject.SetActive(true);
    }
    #endregion

    private void ButtonActionPower()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        ActionPower();
    }

    void ActionPower()
    {
        SetAllPanelsActiveFalse();
        goPower.gameObject.SetActive(true);
    }

    private void ButtonActionTrade()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        ActionTrade();
    }

    void ActionTrade()
    {
        SetAllPanelsActiveFalse();
        goTrade.gameObject.SetActive(true);
    }

    /// <summary>
    /// Every tab switch runs this first, so whichever tab was open, only the newly chosen root ends
    /// up active.
    /// </summary>
    private void SetAllPanelsActiveFalse()
    {
        goWeapons.gameObject.SetActive(false);
        goScience.gameObject.SetActive(false);
        goPower.gameObject.SetActive(false);
        goTrade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only toggles visibility of slots that already exist and rebuilds nothing, so it can be
    /// called repeatedly after lock state changes.
    /// </summary>
    public void ReInitFromExplorerMode()
    {
        foreach (var slot in uiSlots)
        {
            // Weapon rows are shown unless the item is explorer-locked for the main owner ID.
            slot.gameObject.SetActive(!ItemExplorationManager.IsItemExplorerLockedDebugCheck(slot.Item, NTSettings.MAIN_OWNER_ID));
        }

        foreach (var slot in uiScienceSlots)
        {
            // Section summary rows carry a null item, so they are skipped and keep their
            // visibility.
            if (slot.Item == null) continue;
            // With no progress info, or no entry for this field's ID, the slot keeps its current
            // visibility. Otherwise it is shown only when the field is enabled and not locked by
            // the demo.
            if (MainManager.ScienceManager.GetMainScienceFieldProgressInfosTotal() != null)
            {
                if (MainManager.ScienceManager.GetMainScienceFieldProgressInfosTotal().ScienceFieldProgressInfosDict.ContainsKey(slot.Item.ID))
                    slot.gameObject.SetActive(MainManager.ScienceManager.GetMainScienceFieldProgressInfosTotal().ScienceFieldProgressInfosDict[slot.Item.ID].IsEnabled() && !slot.Item.IsLockedByDemo());
            }
        }

        foreach (var slot in uiPowerSlots)
        {
            // Power and trade rows both hide when IsItemScieneLocked reports their item as locked.
            slot.gameObject.SetActive(!ItemExplorationManager.IsItemScieneLocked(slot.Item));
        }

        foreach (var slot in uiTradeSlots)
        {
            slot.gameObject.SetActive(!ItemExplorationManager.IsItemScieneLocked(slot.Item));
        }
    }

    private void InitWeapons()
    {
        // The prefab stays a hidden template. Only the created copies are activated.
        prefabSlot.gameObject.SetActive(false);

        List<Item> items = ItemDataBase.GetEquipmentListSL();

        for (int i = 0; i < items.Count; i++)
        {
            var slot = UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlots, uiSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(items[i]);
        }

        // Forces the layout now so slot positions and sizes are correct in this frame instead of
        // after the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentSlots);
    }

    /// <summary>
    /// Lays out science fields in prerequisite order as basic, modern, computer and nuclear
    /// sections, each followed by a summary row. Ignored fields are skipped throughout. Fields of
    /// any other section are appended last in grey with no summary.
    /// </summary>
    private void InitScience()
	{
        prefabScienceSlot.gameObject.SetActive(false);

        // This local list is the itemsSF field returned by CreateNiceItemSFList, so all five loops
        // walk the same ordered list.
        List<ItemSF> itemsSF = CreateNiceItemSFList();

        foreach (ItemSF item in itemsSF)
        {
            if (item.SectionType != "basic") continue;
            if (item.IsIgnore == true) continue;

            var slot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(item, colorScienceBasic);
        }

        //NonScience
        var basicSummarySlot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
        basicSummarySlot.gameObject.SetActive(true);
        // A summary row gets a null item, a true flag and the section's total from
        // GetFullScienceLengthOf divided by 1440.
        basicSummarySlot.ReInit(null, colorScienceBasic, true, GetFullScienceLengthOf(itemsSF, "basic") / 1440);

        foreach (var item in itemsSF)
        {
            if (item.SectionType != "modern") continue;
            if (item.IsIgnore == true) continue;

            var slot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(item, colorScienceModern);
        }

        //NonScience
        var modernSummarySlot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
        modernSummarySlot.gameObject.SetActive(true);
        modernSummarySlot.ReInit(null, colorScienceBasic, true, GetFullScienceLengthOf(itemsSF, "modern") / 1440);

        foreach (var item in itemsSF)
        {
            if (item.SectionType != "computer") continue;
            if (item.IsIgnore == true) continue;

            var slot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(item, colorScienceComputer);
        }

        //NonScience
        var computerSummarySlot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
        computerSummarySlot.gameObject.SetActive(true);
        computerSummarySlot.ReInit(null, colorScienceBasic, true, GetFullScienceLengthOf(itemsSF, "computer") / 1440);

        foreach (var item in itemsSF)
        {
            if (item.SectionType != "nuclear") continue;
            if (item.IsIgnore == true) continue;

            var slot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(item, colorScienceNuclear);
        }

        //NonScience
        var nuclearSummarySlot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
        nuclearSummarySlot.gameObject.SetActive(true);
        nuclearSummarySlot.ReInit(null, colorScienceBasic, true, GetFullScienceLengthOf(itemsSF, "nuclear") / 1440);

        foreach (var item in itemsSF)
        {
            if (item.SectionType == "basic") continue;
            if (item.SectionType == "modern") continue;
            if (item.SectionType == "computer") continue;
            if (item.SectionType == "nuclear") continue;

            if (item.IsIgnore == true) continue;

            var slot = UITools.CreateAndLinkPanelPrefab(prefabScienceSlot, parentScienceSlots, uiScienceSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(item, Color.grey);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(parentScienceSlots);
    }

    /// <summary>
    /// Adds up MaxRequiredPoints times the research time of each point type over every non-ignored
    /// field of the given section. Example: a field needing 10 points of a type with time 3 and 5
    /// points of a type with time 2 adds 10*3 + 5*2 = 40.
    /// </summary>
    float GetFullScienceLengthOf(List<ItemSF> itemsSF, string type)
    {
        float time = 0;

        foreach (var item in itemsSF)
        {
            if(item.SectionType != type) continue;
            if (item.IsIgnore == true) continue;

            foreach (var scienceInfo in item.ItemSciencePointInfos)
            {
                var scieceItem = ItemDataBase.GetItemSPByID(scienceInfo.ScienceType);
                time += scienceInfo.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(scieceItem);
            }
        }

        return time;
    }

    /// <summary>
    /// Orders science fields so each comes after all of its required fields. The entry at key 1 is
    /// placed first without checks. Each of up to 100 passes then collects every unlisted,
    /// non-ignored field whose requirements are already listed, and appends the batch after the
    /// pass. Example: if B needs key 1 and C needs B, then B (and every field with no requirements)
    /// joins in pass 0 and C joins in pass 1. Fields in a requirement cycle, or more than 100
    /// levels deep, are left out.
    /// </summary>
    List<ItemSF> CreateNiceItemSFList()
    {
        itemsSF.Clear();

        itemsSF.Add(ItemDataBase.DataBaseSF[1]);

        for(int j = 0; j < 100; j++)
        {
            List<ItemSF> tempList = new List<ItemSF>();

            foreach (var item in ItemDataBase.DataBaseSF)
            {
                // A batch is appended only after its pass, so a field found in this pass cannot
                // satisfy another field's requirement until the next pass.
                if (itemsSF.Contains(item.Value)) continue;
                if (tempList.Contains(item.Value)) continue;
                if (item.Value.IsIgnore == true) continue;

                bool teeest = true;

                foreach (int requiredSF in item.Value.RequiredScienceFieldsIDs)
                {
                    ItemSF sf = ItemDataBase.DataBaseSF[requiredSF];
                    if (!itemsSF.Contains(sf) || tempList.Contains(sf)) teeest = false;
                }

                if (teeest) tempList.Add(item.Value);
            }

            foreach (var item in tempList)
            {
                itemsSF.Add(item);
            }
        }

        return itemsSF;
    }

    #region Power
    /// <summary>
    /// Three passes run in order: generators (non-zero ProducingUnits), then consumers (non-zero
    /// RequiredUnits), then batteries (non-zero MaxUnits). A building that matches more than one
    /// pass gets one row per match.
    /// </summary>
    void InitPower()
    {
        prefabPowerSlot.gameObject.SetActive(false);

        List<ItemBuildComponent> items = ItemDataBase.GetListOfItems<ItemBuildComponent>();

        foreach (var item in items)
        {
            var itemBC = item;
            if(itemBC.PSIBuildModules.PSIMBuildPowerGeneratorInfo != null)
            {
                if(itemBC.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits != 0)
                {
                    var slot = UITools.CreateAndLinkPanelPrefab(prefabPowerSlot, parentPowerSlots, uiPowerSlots);
                    slot.gameObject.SetActive(true);
                    slot.ReInit(itemBC);
                }
            }
        }


        foreach (var item in items)
        {
            var itemBC = item;
            if (itemBC.PSIBuildModules.PSIMBuildPowerConsumerInfo != null)
            {
                if (itemBC.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits != 0)
                {
                    var slot = UITools.CreateAndLinkPanelPrefab(prefabPowerSlot, parentPowerSlots, uiPowerSlots);
                    slot.gameObject.SetActive(true);
                    slot.ReInit(itemBC);
                }
            }
        }


        foreach (var item in items)
        {
            var itemBC = item;
            if (itemBC.PSIBuildModules.PSIMBuildPowerBatteryInfo != null)
            {
                if (itemBC.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits != 0)
                {
                    var slot = UITools.CreateAndLinkPanelPrefab(prefabPowerSlot, parentPowerSlots, uiPowerSlots);
                    slot.gameObject.SetActive(true);
                    slot.ReInit(itemBC);
                }
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(parentPowerSlots);
    }
    #endregion

    #region Trade
    void InitTrade()
    {
        prefabTradeSlot.gameObject.SetActive(false);

        // Sorting by PSIItem ID first puts each type group in ascending ID order, because the
        // passes below keep list order.
        List<Item> items = ItemDataBase.GetAllResourceItemListSL();
        items.Sort((Item x, Item y) => 
        {
            return x.PSIItem.ID.CompareTo(y.PSIItem.ID);
        });

        // Each pass keeps one resource type, grouping rows as resource, material, food, weapon,
        // ammo, then special. Items of any other type get no row.
        for(int j = 0; j < 6; j++)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Every entry is cast to ItemResource, so any other item type in the list throws
                // here.
                var itemBC = (ItemResource)items[i];
                ItemFunctions.ITEM_RESOURCE_TYPE type = ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE;

                if (j == 0) type = ItemFunctions.ITEM_RESOURCE_TYPE.RESOURCE;
                if (j == 1) type = ItemFunctions.ITEM_RESOURCE_TYPE.MATERIAL;
                if (j == 2) type = ItemFunctions.ITEM_RESOURCE_TYPE.FOOD;
                if (j == 3) type = ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON;
                if (j == 4) type = ItemFunctions.ITEM_RESOURCE_TYPE.AMMO;
                if (j == 5) type = ItemFunctions.ITEM_RESOURCE_TYPE.SPECIAL;

                if (itemBC.PSIResource.ResourceType != type) continue;

                var slot = UITools.CreateAndLinkPanelPrefab(prefabTradeSlot, parentTradeSlots, uiTradeSlots);
                slot.gameObject.SetActive(true);
                slot.ReInit(items[i]);
            }
        }


        LayoutRebuilder.ForceRebuildLayoutImmediate(parentTradeSlots);
    }
    #endregion

    /// <summary>
    /// Close button: plays the click sound, hides this panel, then asks the top main panel to hide
    /// its left-side panels.
    /// </summary>
    public void ButtonActionClose()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        SetNull();
        MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
    }

    /// <summary>
    /// Only hides the panel. ReInit shows it again with the slots already built.
    /// </summary>
    public void SetNull()
	{
        uiShiftHider.SetActive(false);
    }
}
