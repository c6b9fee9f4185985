/*
 * Sets up one pending craft job for a selected craft item and lets the player adjust it. The panel
 * shows the item, a count field, the ingredients it needs or gives back, a quality range slider
 * and, for cooking and butchering, a list of ingredient slots the player can pick from. One of
 * ReInit, ReInitUpgrade, ReInitCook or ReInitButcher must run first. Each of them goes through
 * ReInitDefault, which stores buildComponentCraft and resets the job set in its CraftInfo. After
 * that, every button, input field and slider handler writes to CraftInfo and then redraws from
 * CraftInfo.CraftJobSetT. ButtonActionCraft sends the finished job and hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildComponentCraftJobSetPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;
    [SerializeField]
    private RectTransform rectTransformThis;
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private TextMeshProUGUI textItem;
    [SerializeField]
    private TextMeshProUGUI textQualityItem;
    [SerializeField]
    private TMP_InputField inputFieldCount;
    [SerializeField]
    private TextMeshProUGUI textButton;
    [SerializeField]
    private TextMeshProUGUI textRequired;
    [SerializeField]
    private RectTransform rectTransformContent;
    [SerializeField]
    private List<UIItemSlotPanelScript> uiItemSlotPanelScripts = new List<UIItemSlotPanelScript>();
    /// <summary>
    /// Extra height added to qualityOffHeight while the dismantle quality slider is visible, so
    /// with the defaults the panel becomes 270 + 29 = 299 tall.
    /// </summary>
    [SerializeField]
    private float qualityOffset = 29f;
    [SerializeField]
    private float qualityOffHeight = 270f;
    [SerializeField]
    private GameObject prefabCookItemSlot;
    [SerializeField]
    private Transform parentCookItemSlots;
    /// <summary>
    /// Cook and butcher slots are created from prefabCookItemSlot only when needed and linked into
    /// this list. Later refreshes reuse them and only toggle them active; nothing here removes
    /// them.
    /// </summary>
    private List<UIBuildComponentCraftJobSetCookSlotPanelScript> uiCookSlots = new List<UIBuildComponentCraftJobSetCookSlotPanelScript>();
    [SerializeField]
    private TextMeshProUGUI textFoodType;
    [SerializeField]
    private Button buttonFoodTypePrev;
    [SerializeField]
    private Button buttonFoodTypeNext;
    /// <summary>
    /// Index into the food item's PSIFoodCookInfos that picks the current recipe variant.
    /// ReInitDefault resets it to 0.
    /// </summary>
    private int foodTypeIndex;
    [SerializeField]
    public UIMainSelectButtonPanelScript uiButtonInfo;

    [SerializeField]
    public UIDoubleRangeSlider UIDoubleRangeSlider;
    [SerializeField]
    private TextMeshProUGUI textQualitySelect;

    private BuildComponentCraft buildComponentCraft;

    /// <summary>
    /// Number of cook ingredient items shown on the previous UpdateItems call. It starts at 0, and
    /// when it changes all slots are hidden and then shown again.
    /// </summary>
    private int lastCount;

    /// <summary>
    /// Only prepares the quality slider, and only when one is assigned.
    /// </summary>
    public void Init()
    {
        if (UIDoubleRangeSlider != null)
        {
            UIDoubleRangeSlider.Init();
        }
    }

    /// <summary>
    /// Handles plain craft and dismantle. Every item slot is cleared first because the new item may
    /// list fewer ingredients than the previous one, and slots past that count stay empty.
    /// uiItemSlotPanelScripts must hold at least as many entries as ItemUnitsCraft or
    /// ItemUnitsDismantle, otherwise the indexing throws.
    /// </summary>
    public void ReInit(BuildComponentCraft buildComponentCraft, CraftInfo.CraftItem craftItem)
    {
        ReInitDefault(buildComponentCraft, craftItem);
        
        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiItemSlotPanelScripts)
        {
            uiItemSlotPanelScript.SetNull();
        }

        // Cleared here; the quality text is filled again only for a dismantle of a quality item,
        // through UpdateDismantle.
        textQualityItem.text = string.Empty;

        if (craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            for (int i = 0; i < craftItem.ItemUnitsDismantle.Count; i++)
            {
                uiItemSlotPanelScripts[i].ReInit(craftItem.ItemUnitsDismantle[i]);
            }
            textRequired.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_gain");
            // Only quality items get the range slider. Its upper limit is MaxDisassebmleQuality,
            // and its handles start at the job set's QualityRange, which ReInitDefault has just
            // reset.
            if (ItemQualityManager.IsQualityItem(craftItem.ItemUnit.Item))
            {
                UIDoubleRangeSlider.gameObject.SetActive(true);

                rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, qualityOffHeight + qualityOffset);
                UIDoubleRangeSlider.SetMaxLimit(buildComponentCraft.CraftInfo.MaxDisassebmleQuality);
                UIDoubleRangeSlider.SetRange(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.y);

                UpdateDismantle();
            }
            else
            {
                UIDoubleRangeSlider.gameObject.SetActive(false);

                rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, qualityOffHeight);
            }
        }
        else
        {
            for (int i = 0; i < craftItem.ItemUnitsCraft.Count; i++)
            {
                uiItemSlotPanelScripts[i].ReInit(craftItem.ItemUnitsCraft[i]);
            }
            textRequired.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_requires");

            UIDoubleRangeSlider.gameObject.SetActive(false);

            rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, qualityOffHeight);
        }
    }

    /// <summary>
    /// Shows ingredient slots for the selected quality range and caps the slider at
    /// MaxUpgradeQuality. Unlike ReInit, it does not change whether the slider is active.
    /// </summary>
    public void ReInitUpgrade(BuildComponentCraft buildComponentCraft, CraftInfo.CraftItem craftItem)
    {
        ReInitDefault(buildComponentCraft, craftItem);
        
        textRequired.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_requires");

        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiItemSlotPanelScripts)
        {
            uiItemSlotPanelScript.SetNull();
        }
        
        for (int i = 0; i < craftItem.ItemUnitsCraft.Count; i++)
        {
            uiItemSlotPanelScripts[i].ReInitQualityRange(craftItem.ItemUnitsCraft[i], buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.y);
        }

        UIDoubleRangeSlider.SetMaxLimit(buildComponentCraft.CraftInfo.MaxUpgradeQuality);
        UIDoubleRangeSlider.SetRange(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.y);
        UpdateUpgrade();
    }

    /// <summary>
    /// UpdateTypeButtons runs before UpdateItems, and both read foodTypeIndex, which ReInitDefault
    /// has just set to 0, so the panel always opens on the first cook variant.
    /// </summary>
    public void ReInitCook(BuildComponentCraft buildComponentCraft, CraftInfo.CraftItem craftItem)
    {
        ReInitDefault(buildComponentCraft, craftItem);
        UpdateTypeButtons();
        UpdateItems();
    }

    public void ReInitButcher(BuildComponentCraft buildComponentCraft, CraftInfo.CraftItem craftItem)
    {
        ReInitDefault(buildComponentCraft, craftItem);
        UpdateItems();
    }

    /// <summary>
    /// Setup shared by every ReInit variant. ReInitCraftJobSet must run before CraftJobSetT is read
    /// so that the count field shows the new job rather than the old one. The button label is
    /// chosen first by component type (kitchen, animal feed, butcher). Only for other components
    /// does it fall back to the static craft mode held on UIBuildComponentCraftPanelScript.
    /// Butchering hides the info button.
    /// </summary>
    private void ReInitDefault(BuildComponentCraft buildComponentCraft, CraftInfo.CraftItem craftItem) 
    {
        this.buildComponentCraft = buildComponentCraft;
        foodTypeIndex = 0;

        imageItem.sprite = craftItem.ItemUnit.Item.PSIItem.ItemSprite;
        textItem.text = craftItem.ItemUnit.Item.PSIItem.Title;

        uiShiftHider.SetActive(true);

        buildComponentCraft.CraftInfo.ReInitCraftJobSet(craftItem);
        // An endless job shows the text "inf" instead of a number. InputFieldActionCount fails to
        // parse that text and simply restores it.
        if (buildComponentCraft.CraftInfo.CraftJobSetT.IsInfinity)
        {
            inputFieldCount.text = "inf";
        }
        else
        {
            inputFieldCount.text = buildComponentCraft.CraftInfo.CraftJobSetT.Count.ToString();
        }

        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN)
        {
            uiButtonInfo.gameObject.SetActive(true);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_cook");
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            uiButtonInfo.gameObject.SetActive(true);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_animalfeed");
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            uiButtonInfo.gameObject.SetActive(false);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_butcher");
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.CRAFT)
        {
            uiButtonInfo.gameObject.SetActive(true);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_craft");
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            uiButtonInfo.gameObject.SetActive(true);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_upgrade");
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            uiButtonInfo.gameObject.SetActive(true);
            textButton.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_title_dismantle");
        }
    }

    /// <summary>
    /// Only hides the panel. The stored buildComponentCraft and the job set stay as they are.
    /// </summary>
    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Puts the job count back into the input field. IsInfinity is read from the stored component,
    /// while a finite count is read through MainManager's current player build component craft.
    /// </summary>
    public void UpdatePanel()
    {
        if (buildComponentCraft.CraftInfo.CraftJobSetT.IsInfinity)
        {
            inputFieldCount.text = "inf";
        }
        else
        {
            inputFieldCount.text = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft.CraftInfo.CraftJobSetT.Count.ToString();
        }
    }

    /// <summary>
    /// Kitchen and animal feed list every item that matches the food types of the current cook
    /// variant. In that branch the third slot argument is true when the item is absent from the job
    /// set's ItemInfos with type 0. Butchering lists the craft item's own ItemInfos, and there the
    /// flag is true when the item is present with the matching type.
    /// </summary>
    public void UpdateItems()
    {
        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN || buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            PSIFoodCookInfo psiFoodCookInfo = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos[foodTypeIndex];
            List<Item> itemList = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfo.FoodTypes);

            // Slots are only hidden and shown again when the number of items changes. For example,
            // going from 5 items to 3 hides all five and then reactivates the first three. With
            // the same count, slots are updated in place and keep their active state.
            bool deactivate = lastCount != itemList.Count;
            lastCount = itemList.Count;

            if (deactivate)
            {
                foreach (UIBuildComponentCraftJobSetCookSlotPanelScript uiBuildComponentCraftJobSetCookSlotPanelScript in uiCookSlots)  
                {
                    uiBuildComponentCraftJobSetCookSlotPanelScript.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                // A new slot is created exactly when i reaches the list length. Because i grows by
                // one each pass, at most one slot is appended per pass and uiCookSlots stays
                // aligned with itemList.
                UIBuildComponentCraftJobSetCookSlotPanelScript uiBuildComponentCraftJobSetCookSlotPanelScript = i == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[i];
                uiBuildComponentCraftJobSetCookSlotPanelScript.Action = ButtonActionChangeItemCookID;
                uiBuildComponentCraftJobSetCookSlotPanelScript.ReInit(itemList[i], psiFoodCookInfo.RequiredCount, !CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetT.ItemInfos, itemList[i].PSIItem.ID, (byte)0), 0);

                if (deactivate)
                {
                    uiBuildComponentCraftJobSetCookSlotPanelScript.gameObject.SetActive(true);
                }
            }
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            // All slots are hidden first because some entries may be skipped below, so only the
            // slots actually used are shown again.
            foreach (UIBuildComponentCraftJobSetCookSlotPanelScript uiBuildComponentCraftJobSetCookSlotPanelScript in uiCookSlots)
            {
                uiBuildComponentCraftJobSetCookSlotPanelScript.gameObject.SetActive(false);
            }

            // Counts the slots used, kept apart from i because skipped entries take no slot. For
            // three ItemInfos with the second one blocked, uiI ends at 2.
            int uiI = 0;

            for (int i =0; i < buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos.Count; i++)
            {
                Item item = ItemDataBase.GetItemByID<Item>(buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos[i].ItemID);
                ItemCombinedInfo itemCombinedInfoCorpse = ItemDataBase.GetItemCombinedInfoByID(item.PSIItem.ID);

                // When the item has combined info, the slot shows that combined info instead of
                // the item. Items without it that are marked IsBlockedByCombinedInfo are skipped.
                if (itemCombinedInfoCorpse != null)
                {
                    UIBuildComponentCraftJobSetCookSlotPanelScript uiBuildComponentCraftJobSetCookSlotPanelScript = uiI == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[uiI];
                    uiI++;
                    uiBuildComponentCraftJobSetCookSlotPanelScript.Action = ButtonActionChangeItemCookID;
                    uiBuildComponentCraftJobSetCookSlotPanelScript.ReInit(itemCombinedInfoCorpse, 1, CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetT.ItemInfos, item.PSIItem.ID, buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos[i].Type), buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos[i].Type);
                    uiBuildComponentCraftJobSetCookSlotPanelScript.gameObject.SetActive(true);
                }
                else
                {
                    if (item.PSIItem.IsBlockedByCombinedInfo)
                    {
                        continue;
                    }

                    UIBuildComponentCraftJobSetCookSlotPanelScript uiBuildComponentCraftJobSetCookSlotPanelScript = uiI == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[uiI];
                    uiI++;
                    uiBuildComponentCraftJobSetCookSlotPanelScript.Action = ButtonActionChangeItemCookID;
                    uiBuildComponentCraftJobSetCookSlotPanelScript.ReInit(item, 1, CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetT.ItemInfos, item.PSIItem.ID, buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos[i].Type), buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemInfos[i].Type);
                    uiBuildComponentCraftJobSetCookSlotPanelScript.gameObject.SetActive(true);
                }
            }
        }
        // Forces a rebuild so the content size takes in slots created or activated during this
        // call within the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    /// <summary>
    /// The next and previous buttons are disabled when the item has only one cook variant. For
    /// animal feed, the label is overwritten with the item's own FoodType instead of the variant's.
    /// </summary>
    private void UpdateTypeButtons()
    {
        List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;

        textFoodType.text = ItemFoodManager.GetNameOfFoodType(psiFoodCookInfos[foodTypeIndex].GetFoodType());
        buttonFoodTypeNext.interactable = psiFoodCookInfos.Count != 1;
        buttonFoodTypePrev.interactable = psiFoodCookInfos.Count != 1;

        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            textFoodType.text = ItemFoodManager.GetNameOfFoodType(((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemUnit.Item).PSIFood.FoodType);
        }
    }

    /// <summary>
    /// Any positive isNext steps forward and anything else steps back. The step goes through a
    /// helper that wraps around the list, and the label and ingredient slots are then redrawn for
    /// the new variant.
    /// </summary>
    public void ButtonActionChangeFoodType(int isNext)
    {
        List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;

        foodTypeIndex = Tools.GetNextMemeberOfListRepeat<PSIFoodCookInfo>(psiFoodCookInfos, foodTypeIndex, isNext > 0);
        UpdateTypeButtons();
        UpdateItems();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Redraws each slot for the current range. Both quality texts show the range shifted through
    /// GetQualityRangePlus1, whereas UpdateDismantle shows it unshifted.
    /// </summary>
    public void UpdateUpgrade()
    {
        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiItemSlotPanelScripts)
        {
            uiItemSlotPanelScript.ReInitQualityRange(uiItemSlotPanelScript.Item, buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange.y);
        }

        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(ItemQualityManager.GetQualityRangePlus1(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange));
        textQualityItem.text = ItemQualityManager.CreateQualityLevelRangeString(ItemQualityManager.GetQualityRangePlus1(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange));
    }

    public void UpdateDismantle()
    {
        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange);
        textQualityItem.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentCraft.CraftInfo.CraftJobSetT.QualityRange);
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionCraft()
    {
        buildComponentCraft.SendAddCraftJob();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfo()
    {
        MainManager.UIManager.UIItemInfoPanelScript.ReInit(buildComponentCraft.CraftInfo.CraftJobSetT.CraftItem.ItemUnit.Item, UIManager.POSITION_ITEM_MENU_CRAFT_INFO, -1);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Spaces are removed before parsing, so "1 000" becomes 1000. Text that is not an integer,
    /// such as "inf", changes nothing and the field is restored. The input sound plays only when
    /// the number differs from the stored count, and the final UpdatePanel shows whatever CraftInfo
    /// actually stored.
    /// </summary>
    public void InputFieldActionCount()
    {
        int count = buildComponentCraft.CraftInfo.CraftJobSetT.Count;
        string countText = inputFieldCount.text;
        countText = Regex.Replace(countText, @" ", string.Empty);

        bool result = int.TryParse(countText, out count);

        if (!result)
        {
            UpdatePanel();
            return;
        }

        if (count != buildComponentCraft.CraftInfo.CraftJobSetT.Count)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        buildComponentCraft.CraftInfo.SetCraftJobSetCount(count);
        UpdatePanel();
    }

    /// <summary>
    /// Holding left Ctrl scales the steps: ±1 becomes ±25 and ±10 becomes ±100, so +10 becomes
    /// +100. Any other value passes through unchanged.
    /// </summary>
    public void ButtonActionAddCount(int count)
    {
        if (MainInputManager.IS_LCTRL_PRESSED)
        {
            if (count == -1)
            {
                count = -25;
            }
            else if (count == -10)
            {
                count = -100;
            }
            else if (count == 1)
            {
                count = 25;
            }
            else if (count == 10)
            {
                count = 100;
            }
        }

        buildComponentCraft.CraftInfo.ChangeCraftJobSetCount(count);
        UpdatePanel();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Flips the endless flag, and UpdatePanel then shows either "inf" or the count.
    /// </summary>
    public void ButtonActionInfinity()
    {
        buildComponentCraft.CraftInfo.SetCraftJobSetInfinity(!buildComponentCraft.CraftInfo.CraftJobSetT.IsInfinity);
        UpdatePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Callback given to every ingredient slot. After CraftInfo changes the chosen ingredients, the
    /// slots are rebuilt so their flags match.
    /// </summary>
    public void ButtonActionChangeItemCookID(int itemID, byte type)
    {
        buildComponentCraft.CraftInfo.ChangeCraftJobSetCookItems(itemID, type);
        UpdateItems();
    }

    /// <summary>
    /// The slider's float values are cast to byte, which cuts off the fraction, so 2.7 becomes 2.
    /// The upgrade slots and texts are then redrawn for the new range.
    /// </summary>
    public void DoubleSliderActionQuality(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");
        float min = u.CurrentMin;
        float max = u.CurrentMax;

        buildComponentCraft.CraftInfo.SetCraftJobSetQualityRange(new Vector2Byte((byte)min, (byte)max));
        UpdateUpgrade();
    }

    /// <summary>
    /// Same as the upgrade handler, except that only the dismantle quality texts are refreshed.
    /// </summary>
    public void DoubleSliderActionQualityDismantle(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");
        float min = u.CurrentMin;
        float max = u.CurrentMax;
        Log.Writeln("A " + buildComponentCraft);
        buildComponentCraft.CraftInfo.SetCraftJobSetQualityRange(new Vector2Byte((byte)min, (byte)max));
        UpdateDismantle();
    }

    /// <summary>
    /// Tells callers whether the count field currently has keyboard focus.
    /// </summary>
    public bool IsFocused()
    {
        return inputFieldCount.isFocused;
    }
}
