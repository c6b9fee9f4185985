/*
 * Edits a resource burn job before it is sent: which items of one resource type to destroy, how
 * many, and, for weapons, a quality range. ReInit asks the burner's ResourceBurnInfo to set up its
 * working job set, RecourceBurnJobSetT, for the chosen item group. It then draws the slots,
 * button, slider and layout from that set. Every edit goes through a ResourceBurnInfo method first
 * and then redraws from RecourceBurnJobSetT, so the panel keeps no job data besides the burner
 * reference. ButtonActionDestroy passes the job to NTSendAddRecourceBurnJob only when at least one
 * item is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UIBCResourceBurnJobSetPanelScript : MonoBehaviour
{

    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    public GameObject prefabUISlot;
    [SerializeField]
    public RectTransform parentUISlots;
    [SerializeField]
    public RectTransform mainUISlots;

    [SerializeField]
    private TMP_InputField inputFieldCount;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textButton;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonAction;

    [SerializeField]
    public UIDoubleRangeSlider UIDoubleRangeSlider;
    [SerializeField]
    private TextMeshProUGUI textQualitySelect;

    public BuildComponentResourceBurner buildComponentRecourceBurn;

    private bool isSpecial;

    [SerializeField]
    public List<UIBCResourceBurnJobSetSlotPanelScript> uiSlots = new List<UIBCResourceBurnJobSetSlotPanelScript>();

    // corpse has no quality
    [SerializeField]
    private float qualityOffset = 29f;
    /// <summary>
    /// These are layout values for the item list. qualityOffPosition and qualityOffHeight apply
    /// when the quality slider is hidden, and both are reduced by qualityOffset when it is shown.
    /// </summary>
    [SerializeField]
    private float qualityOffPosition = -135f;
    [SerializeField]
    private float qualityOffHeight = 252f;

   
    //#################################################################################

    public void Init()
    {
        // The slot prefab stays inactive as a template for the pooled slots.
        prefabUISlot.gameObject.SetActive(false);

        // UIDoubleRangeSlider
        UIDoubleRangeSlider.Init();
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    //#################################################################################

    public void ReInit(BuildComponentResourceBurner buildComponentRecourceBurn, ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType, bool isSpecial)
    {
        uiShiftHider.SetActive(true);
        this.isSpecial = isSpecial;
        textTitle.text = ItemFunctions.GetItemResourceTypeNameSpecial(itemResourceType, isSpecial);
        textButton.text = LanguageManager.GetEntry("ui_ingame_bcrecourceburn_title_destroy");

        this.buildComponentRecourceBurn = buildComponentRecourceBurn;
        ResourceBurnInfo.RecourceBurnItem recourceBurnItem = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnItems[itemResourceType];
        // Everything below reads RecourceBurnJobSetT after this call, so this call has to come
        // first.
        buildComponentRecourceBurn.ResourceBurnInfo.ReInitRecourceBurnJobJobSet(recourceBurnItem, isSpecial);
        
        ReInitSlots(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT);
        ReInitButton();

        // Sets the slider's upper limit to 5 before applying the job set's stored quality range
        // and refreshing the range text.
        UIDoubleRangeSlider.SetMaxLimit(5);
        UIDoubleRangeSlider.SetRange(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.QualityRange.x, buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.QualityRange.y);
        UpdateUpgrade();

        ResetByResourceType(itemResourceType);
    }

    private void ResetByResourceType(ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType)
    {
        // Only weapons show the quality slider. With the field defaults, the item list moves to
        // -135 - 29 = -164 and its height shrinks to 252 - 29 = 223 to make room. Other types use
        // -135 and 252.
        if (itemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON) // weapon
        {
            UIDoubleRangeSlider.gameObject.SetActive(true);
            mainUISlots.anchoredPosition = new Vector2(mainUISlots.anchoredPosition.x, this.qualityOffPosition - this.qualityOffset);
            mainUISlots.sizeDelta = new Vector2(mainUISlots.sizeDelta.x, this.qualityOffHeight - this.qualityOffset);
        }
        else
        {
            UIDoubleRangeSlider.gameObject.SetActive(false);
            mainUISlots.anchoredPosition = new Vector2(mainUISlots.anchoredPosition.x, this.qualityOffPosition);
            mainUISlots.sizeDelta = new Vector2(mainUISlots.sizeDelta.x, this.qualityOffHeight);
        }
    }

    //#################################################################################

    private void ReInitSlots(ResourceBurnInfo.RecourceBurnJobSet r)
    {
        // All pooled slots are hidden first. Each reused slot's ReInit then sets its own
        // visibility, so slots not reused in this pass stay hidden.
        foreach (UIBCResourceBurnJobSetSlotPanelScript ui in uiSlots)
        {
            ui.gameObject.SetActive(false);
        }

        int counter = 0;
        for (int i = 0; i < r.RecourceBurnItem.ItemInfos.Count; i++)
        {
            // normal Item
            Item item = ItemDataBase.GetItemByID(r.RecourceBurnItem.ItemInfos[i].ItemID);
            // An item with a combined info gets an extra slot for that combined info before its
            // own slot. If the item is marked IsBlockedByCombinedInfo, only the combined slot
            // remains. For example, a blocked item yields 1 slot and an unblocked one yields 2.
            ItemCombinedInfo itemCombinedInfo = ItemDataBase.GetItemCombinedInfoByID(item.PSIItem.ID);

            // combine item
            if (itemCombinedInfo != null) // custom weapons
            {
                UIBCResourceBurnJobSetSlotPanelScript uiSlot = counter < uiSlots.Count ? uiSlots[counter] : UITools.CreateAndLinkPanelPrefab(prefabUISlot, parentUISlots, uiSlots);
                counter++;
                uiSlot.ReInit(itemCombinedInfo,
                    ButtonActionItem,
                    ResourceBurnInfo.ContainsItemInfo(r.ItemInfos, itemCombinedInfo.PSIItem.ID, r.RecourceBurnItem.ItemInfos[i].Type),
                    r.RecourceBurnItem.ItemInfos[i].Type);
            }

            // #### get normal item
            if (item.PSIItem.IsBlockedByCombinedInfo) { continue; }

            // counter, not i, picks the pooled slot, because one item can fill two slots.
            UIBCResourceBurnJobSetSlotPanelScript ui = counter < uiSlots.Count ? uiSlots[counter] : UITools.CreateAndLinkPanelPrefab(prefabUISlot, parentUISlots, uiSlots);
            counter++;
            ui.ReInit(item, 
                ButtonActionItem,
                ResourceBurnInfo.ContainsItemInfo(r.ItemInfos, item.PSIItem.ID, r.RecourceBurnItem.ItemInfos[i].Type),
                r.RecourceBurnItem.ItemInfos[i].Type);
        }
    }

    private void ReInitButton()
    {
        // The action button is enabled only while the job set holds at least one item.
        uiButtonAction.SetEnabled(!(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.ItemInfos.Count == 0));
    }

    public void UpdateUpgrade()
    {
        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.QualityRange);
    }

    //#################################################################################

    public void UpdatePanel()
    {
        // main panel
        if (buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.IsInfinity)
        {
            // The count field is always rewritten from the job set, which also replaces any
            // rejected text the user typed.
            inputFieldCount.text = "inf";
        }
        else
        {
            inputFieldCount.text = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.Count.ToString();
        }

        ReInitButton();
    }

    //#################################################################################

    private void ButtonActionItem(Item item, byte type)
    {
        // Hands the item's ID and type to ChangeRecourceBurnSetItems, then redraws every slot so
        // each checkmark matches the updated set.
        buildComponentRecourceBurn.ResourceBurnInfo.ChangeRecourceBurnSetItems(item.PSIItem.ID, type);
        ReInitSlots(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT);
        ReInitButton();
    }

    //#################################################################################

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDestroy()
    {
        // An empty selection sends nothing and leaves the panel open, the same rule ReInitButton
        // applies to the button.
        if (buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.ItemInfos.Count == 0) { return; }

        buildComponentRecourceBurn.NTSendAddRecourceBurnJob();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    //#################################################################################

    public void InputFieldActionCount()
    {
        int count = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.Count;
        string s = inputFieldCount.text;
        // Spaces are stripped, so input like "1 000" parses as 1000.
        s = Regex.Replace(s, " ", string.Empty);

        // TryParse overwrites count and sets it to 0 on failure. In that case the field is redrawn
        // from the stored count, so "inf" on an infinite job simply stays as it is.
        bool success = int.TryParse(s, out count);
        if (!success)
        {
            UpdatePanel();
            return;
        }

        // The sound plays only on an actual change, but the parsed count is stored either way.
        if (count != buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.Count)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobSetCount(count);
        UpdatePanel();
    }

    public void ButtonActionAddCount(int count)
    {
        // Holding left Ctrl enlarges the four step sizes: ±1 becomes ±25 and ±10 becomes ±100. Any
        // other step passes through unchanged.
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

        buildComponentRecourceBurn.ResourceBurnInfo.ChangeRecourceBurnJobSetCount(count);
        UpdatePanel();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfinity()
    {
        // Flips the job set's infinity flag based on its current value, then redraws the count
        // field.
        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobSetInfinity(!buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetT.IsInfinity);
        UpdatePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    public void DoubleSliderActionQuality(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");
        float min = u.CurrentMin;
        float max = u.CurrentMax;
        // Slider values are cast to byte, which drops any fraction, so 2.7 becomes 2.
        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobSetQualityRange(new Vector2Byte((byte)min, (byte)max));
        UpdateUpgrade();
    }

    //#################################################################################

    public bool IsFocused()
    {
        return inputFieldCount.isFocused;
    }

}
