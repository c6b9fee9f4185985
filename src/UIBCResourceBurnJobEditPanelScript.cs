/*
 * Shows the editor for one resource burn job: a grid of item slots to toggle, a count field with
 * an infinity toggle, and a quality range slider that is shown only for weapons. ReInit copies the
 * chosen job into the component's edit set, RecourceBurnJobSetE, and every later read and write
 * goes through that set rather than through the job. Slot clicks, count buttons, the count field
 * and the slider each change the edit set through ResourceBurnInfo and then redraw only the parts
 * they affect. ButtonActionEdit sends the edit set through the component and closes the panel.
 */
using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBCResourceBurnJobEditPanelScript : MonoBehaviour
{
    #region InspectorFields;
    [SerializeField]
    UIShiftHider uiShiftHider;

    [SerializeField]
    public GameObject prefabUISlot;
    [SerializeField]
    public RectTransform parentUISlots;
    [SerializeField]
    public List<UIBCResourceBurnJobSetSlotPanelScript> uiSlots = new List<UIBCResourceBurnJobSetSlotPanelScript>();
    [SerializeField]
    public RectTransform mainUISlots;

    [SerializeField]
    TMP_InputField inputFieldCount;
    [SerializeField]
    TextMeshProUGUI textTitle;
    [SerializeField]
    TextMeshProUGUI textButton;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonAction;

    [SerializeField]
    public UIDoubleRangeSlider UIDoubleRangeSlider;
    [SerializeField]
    TextMeshProUGUI textQualitySelect;

    /// <summary>
    /// Layout values for the slot area: qualityOffPosition and qualityOffHeight place it when the
    /// slider is hidden, and qualityOffset is taken off both when the slider is shown.
    /// </summary>
    [SerializeField]
    float qualityOffset = 29f, qualityOffPosition = -135f, qualityOffHeight = 197f; 
    #endregion Fields
    /// <summary>
    /// Set on each ReInit; every handler below reads it, so ReInit must run before any button or
    /// input event reaches this panel.
    /// </summary>
    public BuildComponentResourceBurner buildComponentRecourceBurn;

    public void Init()
    {
        // The prefab is hidden so that the template object itself never shows among the slots.
        prefabUISlot.gameObject.SetActive(false);

        UIDoubleRangeSlider.Init();
    }


    #region PanelReInit
    public void SetNull()
    {
        // Hiding goes through the shift hider, not through the GameObject, which stays active.
        uiShiftHider.SetActive(false);
    }

    public void ReInit(BuildComponentResourceBurner buildComponentRecourceBurn, ResourceBurnInfo.RecourceBurnJob rbJob)
    {

        uiShiftHider.SetActive(true);
        textTitle.text = ItemFunctions.GetItemResourceTypeNameSpecial(rbJob.RecourceBurnItem.ItemResourceType, rbJob.IsSpecial);

        this.buildComponentRecourceBurn = buildComponentRecourceBurn;
        ResourceBurnInfo.RecourceBurnItem rbi = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnItems[rbJob.RecourceBurnItem.ItemResourceType];
        // This must come before the reads of RecourceBurnJobSetE below, because slots, button
        // state and slider range are all drawn from the edit set it fills.
        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnEditFromRecourceBurnJob(rbJob);
        ReInitSlots(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE);
        ReInitButton();

        // quality
        UIDoubleRangeSlider.SetMaxLimit(5);
        UIDoubleRangeSlider.SetRange(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.QualityRange.x, buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.QualityRange.y);
        UpdateUpgrade();
        // defaults by Resource
        ResetByResourceType(rbJob);
    }

    /// <summary>
    /// Switches between the weapon layout and the plain layout. With the default values a weapon
    /// job puts the slot area at y = -135 - 29 = -164 with height 197 - 29 = 168, while any other
    /// type uses -135 and 197.
    /// </summary>
    private void ResetByResourceType(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        if (rbJob.RecourceBurnItem.ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON)
        {
            UIDoubleRangeSlider.gameObject.SetActive(true);
            mainUISlots.anchoredPosition = new Vector2(mainUISlots.anchoredPosition.x, qualityOffPosition - qualityOffset);
            mainUISlots.sizeDelta = new Vector2(mainUISlots.sizeDelta.x, qualityOffHeight - qualityOffset);
        }
        else
        {
            UIDoubleRangeSlider.gameObject.SetActive(false);
            mainUISlots.anchoredPosition = new Vector2(mainUISlots.anchoredPosition.x, qualityOffPosition);
            mainUISlots.sizeDelta = new Vector2(mainUISlots.sizeDelta.x, qualityOffHeight);
        }
    }

    /// <summary>
    /// Fills pooled slots in order with the selectable items of the job's resource type, and marks
    /// a slot as chosen when the edit set's ItemInfos hold that item ID and type.
    /// </summary>
    private void ReInitSlots(ResourceBurnInfo.RecourceBurnJobSet r)
    {
        foreach (var item in uiSlots)
        {
            // Every pooled slot is hidden first, so slots beyond the number filled below stay
            // hidden.
            item.gameObject.SetActive(false);
        }

        int count = 0;
        for (int i = 0; i < r.RecourceBurnItem.ItemInfos.Count; i++)
        {
            Item it = ItemDataBase.GetItemByID(r.RecourceBurnItem.ItemInfos[i].ItemID);
            ItemCombinedInfo itci = ItemDataBase.GetItemCombinedInfoByID(it.PSIItem.ID);
            // create ComiditationItem before Normal Item
            if (itci!= null)
            {
                // An existing pooled slot is reused while count is within the pool; otherwise a
                // new one is made from the prefab by UITools.CreateAndLinkPanelPrefab, which is
                // given the pool list.
                UIBCResourceBurnJobSetSlotPanelScript uiSlotCI = count < uiSlots.Count ? uiSlots[count] : UITools.CreateAndLinkPanelPrefab<UIBCResourceBurnJobSetSlotPanelScript>(prefabUISlot, parentUISlots, uiSlots);
                count++;
                uiSlotCI.ReInit(itci, ButtonActionItem, ResourceBurnInfo.ContainsItemInfo(r.ItemInfos, itci.PSIItem.ID, r.RecourceBurnItem.ItemInfos[i].Type), r.RecourceBurnItem.ItemInfos[i].Type);
            }
            // create original Item if no comiditation if
            if (it.PSIItem.IsBlockedByCombinedInfo)
            {
                continue;
            }
            UIBCResourceBurnJobSetSlotPanelScript uiSlot = count < uiSlots.Count ? uiSlots[count] : UITools.CreateAndLinkPanelPrefab<UIBCResourceBurnJobSetSlotPanelScript>(prefabUISlot, parentUISlots, uiSlots);
            count++;
            uiSlot.ReInit(it, ButtonActionItem, ResourceBurnInfo.ContainsItemInfo(r.ItemInfos, it.PSIItem.ID, r.RecourceBurnItem.ItemInfos[i].Type), r.RecourceBurnItem.ItemInfos[i].Type);
        }
    }

    private void ReInitButton()
    {
        // Confirming is only possible while the edit set holds at least one item, which matches
        // the guard in ButtonActionEdit.
        uiButtonAction.SetEnabled(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.ItemInfos.Count != 0);
    }

    #region UpdateInteratble
    public void UpdateUpgrade()
    {
        
        textQualitySelect.text = ItemQualityManager.CreateQualityLevelRangeString(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.QualityRange);
    }

    /// <summary>
    /// Redraws the count field from the edit set, showing "inf" instead of a number when the job
    /// has no limit.
    /// </summary>
    public void UpdatePanel()
    {
        if (buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.IsInfinity)
        {
            inputFieldCount.text = "inf";
        }
        else
        {
            inputFieldCount.text = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.Count.ToString();
        }
        ReInitButton();
    }
    #endregion
    #endregion

    #region Buttons
    private void ButtonActionItem(Item item, byte type)
    {
        // Toggling an item changes the selection, so both the slots and the confirm button are
        // redrawn.
        buildComponentRecourceBurn.ResourceBurnInfo.ChangeRecourceBurnEditItems(item.PSIItem.ID, type);
        ReInitSlots(buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE);
        ReInitButton();
    }
    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        // With no item selected nothing is sent and the panel stays open.
        if (buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.ItemInfos.Count == 0)
        {
            return;
        }

        buildComponentRecourceBurn.NTSendEditRecourceJobJob();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Handles a finished entry in the count field. Spaces are removed before parsing, so "1 000"
    /// becomes 1000. Text that still does not parse, such as "inf" or an empty field, leaves the
    /// count as it was and puts the current value back into the field.
    /// </summary>
    public void InputFieldActionCount()
    {
        int i = buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.Count;
        string s = inputFieldCount.text;
        s = System.Text.RegularExpressions.Regex.Replace(s, @" ", string.Empty);
            
        bool isInt = int.TryParse(s, out i);
        if (!isInt)
        {
            UpdatePanel();
            return;
        }

        // The sound plays only when the value differs from the stored count, but the value is
        // written back in either case.
        if (i != buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.Count)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobEditCount(i);
        
        UpdatePanel();
    }

    /// <summary>
    /// Steps the edit count by the button's amount. With left Ctrl held, steps of ±1 become ±25 and
    /// steps of ±10 become ±100, and any other amount passes through unchanged.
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
        buildComponentRecourceBurn.ResourceBurnInfo.ChangeRecourceBurnJobEditCount(count);

        UpdatePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfinity()
    {
        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobEditInfinity(!buildComponentRecourceBurn.ResourceBurnInfo.RecourceBurnJobSetE.IsInfinity);
        UpdatePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    public void DoubleSliderActionQuality(UIDoubleRangeSlider u)
    {
        AudioKeys.Play("aui_ui_slider00");
        var qMin = u.CurrentMin;
        var qMax = u.CurrentMax;
       
        // The slider values are cast to byte; within the limit of 5 set in ReInit they fit.
        buildComponentRecourceBurn.ResourceBurnInfo.SetRecourceBurnJobEditQualityRange(new Vector2Byte((byte)qMin, (byte)qMax));
        UpdateUpgrade();
    }
    #endregion

    /// <summary>
    /// Reports whether the count field has keyboard focus; the burner panel's IsFocused combines
    /// this result with the set panel's.
    /// </summary>
    public bool IsFocused()
    {
        return inputFieldCount.isFocused;
    }
}
