/*
 * Edits a copy of a craft job (CraftInfo.CraftJobSetE) that is loaded from an existing job and
 * sent back through SendEditCraftJob. One of the four ReInit entry points shows the panel through
 * ReInitDefault, which copies the job and resets the food-type index. Each then adds its
 * mode-specific parts: the quality slider for dismantle and upgrade jobs, or ingredient slots for
 * cook and butcher jobs. The button, input and slider handlers change the edit copy through
 * CraftInfo setters, then redraw from it. Close and Edit hide the panel through uiShiftHider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;

public class UIBuildComponentCraftJobEditPanelScript : MonoBehaviour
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

    private BuildComponentCraft buildComponentCraft;
    private int Count;
    private bool IsInfinity;

    [SerializeField]
    private RectTransform rectTransformContent;
    [SerializeField]
    private GameObject prefabCookItemSlot;
    [SerializeField]
    private Transform parentCookItemSlots;
    private List<UIBuildComponentCraftJobSetCookSlotPanelScript> uiCookSlots = new List<UIBuildComponentCraftJobSetCookSlotPanelScript>();

    [SerializeField]
    private TextMeshProUGUI textFoodType;
    [SerializeField]
    private Button buttonFoodTypePrev;
    [SerializeField]
    private Button buttonFoodTypeNext;
    /// <summary>
    /// Index into the food's PSIFoodCookInfos list; every ReInit path resets it to 0 before
    /// anything reads it.
    /// </summary>
    private int foodTypeIndex = 0;

    [SerializeField]
    public UIDoubleRangeSlider UIDoubleRangeSlider;
    [SerializeField]
    private TextMeshProUGUI textQualitySelect;

    /// <summary>
    /// Item count shown on the last kitchen or animal-feed redraw. It starts at 0, so the first
    /// non-empty list forces a full visibility reset of the slots.
    /// </summary>
    private int lastCount;

    /// <summary>
    /// Added to qualityOffHeight when the quality slider is visible. With the default values that
    /// gives 210 instead of 170.
    /// </summary>
    [SerializeField]
    private float qualityOffset = 40;
    [SerializeField]
    private float qualityOffHeight = 170;

    public void Init()
    {
        if (UIDoubleRangeSlider != null)
        {
            UIDoubleRangeSlider.Init();
        }
    }

    /// <summary>
    /// Generic entry point. Only dismantle jobs whose item has quality show the slider and get the
    /// taller panel; every other job hides the slider and uses qualityOffHeight alone.
    /// </summary>
    public void ReInit(BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        // Cleared first so that jobs without quality show no stale text; UpdateDismantle refills
        // it only in the quality case.
        textQualityItem.text = string.Empty;

        ReInitDefault(buildComponentCraft, craftJob);

        if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            if (ItemQualityManager.IsQualityItem(craftJob.CraftItem.ItemUnit.Item))
            {
                UIDoubleRangeSlider.gameObject.SetActive(true);
                rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, qualityOffHeight + qualityOffset);

                // Dismantle jobs cap the slider at MaxDisassebmleQuality, and the handles start at
                // the range copied into the edit job.
                UIDoubleRangeSlider.SetMaxLimit(buildComponentCraft.CraftInfo.MaxDisassebmleQuality);
                UIDoubleRangeSlider.SetRange(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange.y);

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
            UIDoubleRangeSlider.gameObject.SetActive(false);
            rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, qualityOffHeight);
        }
    }

    /// <summary>
    /// Upgrade jobs cap the slider at MaxUpgradeQuality instead. This path neither toggles slider
    /// visibility and panel size nor clears textQualityItem.
    /// </summary>
    public void ReInitUpgrade(BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        ReInitDefault(buildComponentCraft, craftJob);

        UIDoubleRangeSlider.SetMaxLimit(buildComponentCraft.CraftInfo.MaxUpgradeQuality);
        UIDoubleRangeSlider.SetRange(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange.x, buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange.y);

        UpdateUpgrade();
    }

    /// <summary>
    /// ReInitDefault must run first, because UpdateTypeButtons and UpdateItems read CraftJobSetE
    /// and the foodTypeIndex that it sets.
    /// </summary>
    public void ReInitCook(BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        ReInitDefault(buildComponentCraft, craftJob);
        UpdateTypeButtons();
        UpdateItems();
    }

    public void ReInitButcher(BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        ReInitDefault(buildComponentCraft, craftJob);
        UpdateItems();
    }

    /// <summary>
    /// Shared setup: copies craftJob into CraftJobSetE through CraftInfo, and from then on every
    /// read and write on this panel goes through that edit copy.
    /// </summary>
    private void ReInitDefault(BuildComponentCraft buildComponentCraft, CraftInfo.CraftJob craftJob)
    {
        foodTypeIndex = 0;

        this.buildComponentCraft = buildComponentCraft;
        buildComponentCraft.CraftInfo.SetCraftJobEditFromCraftJob(craftJob);
        
        imageItem.sprite = buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item.PSIItem.ItemSprite;
        textItem.text = buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item.PSIItem.Title;
        Count = buildComponentCraft.CraftInfo.CraftJobSetE.Count;
        IsInfinity = buildComponentCraft.CraftInfo.CraftJobSetE.IsInfinity;

        uiShiftHider.SetActive(true);
        // Infinite jobs display the literal "inf" in place of a number.
        inputFieldCount.text = buildComponentCraft.CraftInfo.CraftJobSetE.IsInfinity ? "inf" : buildComponentCraft.CraftInfo.CraftJobSetE.Count.ToString();
    }

    public void UpdateItems()
    {
        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN || buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            // Kitchen and animal-feed modes cast the crafted item to ItemFood and list every item
            // matching the food types of the selected cook info.
            PSIFoodCookInfo foodCookInfo = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos[foodTypeIndex];
            List<Item> itemss = ItemDataBase.GetFoodTypeItemListSL(foodCookInfo.FoodTypes);

            // Slot visibility is reset only when the number of items changes. For example, if 5
            // slots were shown and 3 items now match, all 5 are hidden and the first 3 are
            // reinitialised and reactivated. If 5 items match again, visibility is left as it is
            // and only the contents are refreshed.
            bool needDeactivate = lastCount != itemss.Count;
            lastCount = itemss.Count;

            if (needDeactivate)
            {
                foreach (UIBuildComponentCraftJobSetCookSlotPanelScript i in uiCookSlots)
                {
                    i.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < itemss.Count; i++)
            {
                // An existing slot is reused while the index is inside uiCookSlots; a new one is
                // created from the prefab only when the index reaches the end of the list.
                UIBuildComponentCraftJobSetCookSlotPanelScript slot = i == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[i];
                slot.Action = ButtonActionChangeItemCookID;
                // Kitchen slots receive the negation of ContainsItemInfo, checked with type 0,
                // whereas butcher slots below receive the containment result directly.
                slot.ReInit(itemss[i], foodCookInfo.RequiredCount, !CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetE.ItemInfos, itemss[i].PSIItem.ID, 0), 0);

                if (needDeactivate)
                {
                    slot.gameObject.SetActive(true);
                }
            }
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            // Butcher mode always hides every slot first and then shows only the ones it fills.
            foreach (UIBuildComponentCraftJobSetCookSlotPanelScript i in uiCookSlots)
            {
                i.gameObject.SetActive(false);
            }

            // A separate counter from i, so that skipped entries leave no gaps. For example, if
            // entry 1 of 3 is skipped, entries 0 and 2 fill slots 0 and 1.
            int count = 0;

            for (int i = 0; i < buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos.Count; i++)
            {
                Item item = ItemDataBase.GetItemByID<Item>(buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos[i].ItemID);
                ItemCombinedInfo comInfo = ItemDataBase.GetItemCombinedInfoByID(item.PSIItem.ID);
                
                // An item that has combined info is shown through that info instead of the item
                // itself, with the entry's Type passed along.
                if (comInfo != null)
                {
                    UIBuildComponentCraftJobSetCookSlotPanelScript slot = count == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[count];
                    count++;
                    slot.Action = ButtonActionChangeItemCookID;
                    slot.ReInit(comInfo, 1, CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetE.ItemInfos, item.PSIItem.ID, buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos[i].Type), buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos[i].Type);
                    slot.gameObject.SetActive(true);
                }
                else
                {
                    // An item without combined info is skipped when its IsBlockedByCombinedInfo
                    // flag is set.
                    if (item.PSIItem.IsBlockedByCombinedInfo)
                    {
                        continue;
                    }

                    UIBuildComponentCraftJobSetCookSlotPanelScript slot = count == uiCookSlots.Count ? UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftJobSetCookSlotPanelScript>(prefabCookItemSlot, parentCookItemSlots, uiCookSlots) : uiCookSlots[count];
                    count++;
                    slot.Action = ButtonActionChangeItemCookID;
                    slot.ReInit(item, 1, CraftInfo.ContainsItemInfo(buildComponentCraft.CraftInfo.CraftJobSetE.ItemInfos, item.PSIItem.ID, buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos[i].Type), buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemInfos[i].Type);
                    slot.gameObject.SetActive(true);
                }
                
            }
        }
    }

    private void UpdateTypeButtons()
    {
        List<PSIFoodCookInfo> foodCookInfo = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
        textFoodType.text = ItemFoodManager.GetNameOfFoodType(foodCookInfo[foodTypeIndex].GetFoodType());
        
        // With a single cook info there is nothing to cycle through, so both arrows are disabled.
        buttonFoodTypeNext.interactable = foodCookInfo.Count != 1;
        buttonFoodTypePrev.interactable = foodCookInfo.Count != 1;

        // Animal feed overwrites the label with the food's own FoodType, so the cook-info food
        // type set above does not stay visible.
        if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            textFoodType.text = ItemFoodManager.GetNameOfFoodType(((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item).PSIFood.FoodType);
        }
    }

    public void UpdateUpgrade()
    {
        // Upgrade text shows the range after GetQualityRangePlus1, whereas dismantle below shows
        // the stored range unchanged.
        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(ItemQualityManager.GetQualityRangePlus1(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange));
        textQualityItem.text = ItemQualityManager.CreateQualityLevelRangeString(ItemQualityManager.GetQualityRangePlus1(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange));
    }

    public void UpdateDismantle()
    {
        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange);
        textQualityItem.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentCraft.CraftInfo.CraftJobSetE.QualityRange);
    }

    public void ButtonActionChangeFoodType(int isNext)
    {
        List<PSIFoodCookInfo> foodCookInfo = ((ItemFood)buildComponentCraft.CraftInfo.CraftJobSetE.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
        // A positive isNext steps to the next cook info and any other value steps back; the slots
        // are then rebuilt for the new food types.
        foodTypeIndex = Tools.GetNextMemeberOfListRepeat<PSIFoodCookInfo>(foodCookInfo, foodTypeIndex, isNext > 0);
        
        UpdateTypeButtons();
        UpdateItems();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    public void UpdatePanel()
    {
        inputFieldCount.text = buildComponentCraft.CraftInfo.CraftJobSetE.IsInfinity ? "inf" : buildComponentCraft.CraftInfo.CraftJobSetE.Count.ToString();
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        // Sends the edited copy before hiding the panel.
        buildComponentCraft.SendEditCraftJob();
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void InputFieldActionCount()
    {
        // This initial value is replaced by TryParse, which also writes count when parsing fails.
        int count = buildComponentCraft.CraftInfo.CraftJobSetE.Count;
        string countText = inputFieldCount.text;
        // Spaces are stripped so that grouped input such as "1 000" parses as 1000.
        countText = Regex.Replace(countText, " ", string.Empty);

        bool bb = int.TryParse(countText, out count);

        // Input that does not parse, such as "inf" or an empty field, is discarded and the field
        // is redrawn from the edit copy.
        if (!bb)
        {
            UpdatePanel();
            return;
        }

        // The input sound plays only when the typed number differs from the stored count.
        if (count != buildComponentCraft.CraftInfo.CraftJobSetE.Count)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        // UpdatePanel then shows the value the edit copy holds after this setter, not the raw text
        // that was typed.
        buildComponentCraft.CraftInfo.SetCraftJobEditCount(count);

        UpdatePanel();
    }

    public void ButtonActionAddCount(int count)
    {
        // Holding left Ctrl enlarges the standard steps: -1 becomes -25, -10 becomes -100, 1
        // becomes 25 and 10 becomes 100; any other value is used unchanged.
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

        buildComponentCraft.CraftInfo.ChangeCraftJobEditCount(count);

        UpdatePanel();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfinity()
    {
        // Toggles infinity from the edit copy's current flag.
        buildComponentCraft.CraftInfo.SetCraftJobEditInfinity(!buildComponentCraft.CraftInfo.CraftJobSetE.IsInfinity);

        UpdatePanel();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionChangeItemCookID(int itemID, byte type)
    {
        // Wired to every slot as its Action; the slot supplies the item id and type, and the full
        // slot list is redrawn so that it reflects the change.
        buildComponentCraft.CraftInfo.SetCraftJobEditItemIdForbidden(itemID, type);
        UpdateItems();
    }

    public void DoubleSliderActionQuality(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");

        float min = u.CurrentMin;
        float max = u.CurrentMax;

        // Casting the slider floats to byte truncates them; for example, handles at 2.7 and 5.2
        // store a range of 2 to 5.
        buildComponentCraft.CraftInfo.SetCraftJobEditQualityRange(new Vector2Byte((byte)min, (byte)max));

        UpdateUpgrade();
    }

    public void DoubleSliderActionQualityDismantle(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");

        float min = u.CurrentMin;
        float max = u.CurrentMax;

        // Stores the range the same way as DoubleSliderActionQuality; the only difference is the
        // dismantle-style text.
        buildComponentCraft.CraftInfo.SetCraftJobEditQualityRange(new Vector2Byte((byte)min, (byte)max));

        UpdateDismantle();
    }

    /// <summary>
    /// Reports whether the count field currently has keyboard focus.
    /// </summary>
    public bool IsFocused()
    {
        return inputFieldCount.isFocused;
    }
}
