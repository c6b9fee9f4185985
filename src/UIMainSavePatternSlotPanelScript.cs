/*
 * Shows one row of the save-pattern list: the pattern name, a cloud-sync icon and a selection
 * colour, plus an item preview for start-item patterns. ReInit or ReInitStartItems fill the row.
 * SetSelected and UpdateSelected recolour it. ButtonActionSelect passes clicks to the main
 * save-pattern panel, taking the multi-select path while left Ctrl is held.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class UIMainSavePatternSlotPanelScript : UIButton {
    public enum TYPE
    {
        START_COLONISTS = 0,
        START_ITEMS,
    }

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private Image imageCloud;

    [SerializeField]
    private TextMeshProUGUI textItemSlotEnd;


    public string Name;
    private bool IsSelected = false;

    public SavePattern SavePattern;

    [SerializeField]
    [Header("START ITEMS")]
    private List<UIItemSlotPanelScript> uiItemSlotPanelScripts = new List<UIItemSlotPanelScript>();

    #region METHODS
    /// <summary>
    /// A null name draws an "empty" placeholder in dim colours. The cloud icon is optional and
    /// null-checked, and the panel colour for a named row is left to UpdateSelected.
    /// </summary>
    public void ReInit(SavePattern savePattern, string name, bool isCloud)
    {
        this.SavePattern = savePattern;

        Name = name;

        if (name == null)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_EMPTY;
            textTitle.text = "empty";
        }
        else
        {
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textTitle.text = name;
        }

        if (imageCloud != null)
        {
            imageCloud.enabled = isCloud;
        }
    }

    /// <summary>
    /// Hides every item slot, then fills the first min(slot count, item count) in order and reports
    /// the overflow. Example: 4 slots and 6 items show 4 and "[+2]"; 6 slots and 4 items show 4
    /// with empty text. Unlike ReInit, this does not store SavePattern, and imageCloud must be
    /// assigned.
    /// </summary>
    public void ReInitStartItems(SavePattern savePattern)
    {
        Name = savePattern.Name;
        textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        textTitle.text = Name;

        imageCloud.enabled = savePattern.IsCloudSync;

        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiItemSlotPanelScripts)
        {
            uiItemSlotPanelScript.gameObject.SetActive(false);
        }

        for (int i = 0; i < uiItemSlotPanelScripts.Count && i < savePattern.SaveItemUnits.Length; i++)
        {
            SaveItemUnitResource saveItemUnit = savePattern.SaveItemUnits[i];
            UIItemSlotPanelScript uiItemSlotPanelScript = uiItemSlotPanelScripts[i];

            uiItemSlotPanelScript.gameObject.SetActive(true);
            uiItemSlotPanelScript.ReInit(new ItemUnit()
            {
                Item = ItemDataBase.GetItemByID<ItemResource>(saveItemUnit.ItemID),
                Count = saveItemUnit.Count,
            });
        }

        int count = savePattern.SaveItemUnits.Length - uiItemSlotPanelScripts.Count;
        if (count > 0)
        {
            textItemSlotEnd.text = "[+" + count + "]";
        }
        else
        {
            textItemSlotEnd.text = string.Empty;
        }
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;

        UpdateSelected();
    }
    #endregion

    /// <summary>
    /// A null Name returns at once, so the placeholder colours from ReInit stay. A disabled row is
    /// dimmed. Otherwise a selected row keeps the selected colour, and an unselected row is
    /// brighter under the pointer (50) than away from it (40).
    /// </summary>
    public override void UpdateSelected()
    {
        if (Name == null)
        {
            return;
        }

        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            if (textTitle != null)
            {
                textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_EMPTY;
            }
            return;
        }

        if (isPointerIn)
        {
            imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_50;
            if (textTitle != null)
            {
                textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
        else
        {
            imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            if (textTitle != null)
            {
                textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
    }

    #region BUTTON ACTION
    /// <summary>
    /// The main panel changes IsSelected during the call, so UpdateSelected runs afterwards to
    /// redraw this row.
    /// </summary>
    public void ButtonActionSelect()
    {
        if (MainInputManager.IS_LCTRL_PRESSED_ALWAYS)
        {
            MainManager.UIManager.UIMainSavePatternPanelScript.ButtonActionSelectPatternMulti(this);
        }
        else
        {
            MainManager.UIManager.UIMainSavePatternPanelScript.ButtonActionSelectPattern(this);
        }

        UpdateSelected();
    }
    #endregion
}
