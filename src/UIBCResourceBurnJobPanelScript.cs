/*
 * Draws one row in the list of resource burn jobs: a title with the number of items shown, up to
 * four item icons, the count or an infinity icon, and buttons to delete, move, or edit the job.
 * The row keeps the job it was drawn from in RBJob, and its buttons hand that job to the player's
 * current resource burner or to the burner panel. Item lookups fill a static list that all rows
 * share, so it is valid only during the ReInit call that filled it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public partial class UIBCResourceBurnJobPanelScript : MonoBehaviour
{
    // Panel width with (x) and without (y) the scroll bar.
    [SerializeField]
    private Vector2 ScrollSizeX;

    #region InspectorFields;
    [SerializeField]
    RectTransform rectTransformPanel;
    [SerializeField]
    Image imagePanel;
    [SerializeField]
    Image imageItemOne;
    [SerializeField]
    Image imageItemSecond0, imageItemSecond1, imageItemSecond2, imageItemSecond3;
    [SerializeField]
    TextMeshProUGUI textPlus;
    [SerializeField]
    TextMeshProUGUI textTitle;
    [SerializeField]
    TextMeshProUGUI textCount;
    [SerializeField]
    TextMeshProUGUI textAction;
    [SerializeField]
    Image imageInf;
    [SerializeField]
    Image imageArrow;

    /// <summary>
    /// The job this row was last drawn from; each button passes it on, so it must be set by ReInit
    /// first.
    /// </summary>
    public ResourceBurnInfo.RecourceBurnJob RBJob;

    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonDelete;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonUp;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonDown;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonEdit;

    #endregion Fields

    /// <summary>
    /// Static, so one list serves every row, and each ReInit overwrites what the previous row put
    /// in it.
    /// </summary>
    static List<Item> items = new List<Item>();

    public void ReInit(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        RBJob = rbJob;
        items.Clear();

        CreateItemsList(rbJob);

        // The bracketed number counts displayed entries, so combined-info entries and unblocked
        // base items are each counted once. One item with a combined entry and no block shows [2].
        textTitle.text = ItemFunctions.GetItemResourceTypeNameSpecial(RBJob.RecourceBurnItem.ItemResourceType, rbJob.IsSpecial) +" ["+ items.Count +"]";
        ReInitItemImage(rbJob);

        if (rbJob.IsInfinity)
        {
            imageInf.enabled = true;
            textCount.text = string.Empty;
        }
        else
        {
            imageInf.enabled = false;
            textCount.text = rbJob.Count.ToString();
        }

        imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_DISMANTLE;
        textAction.text = LanguageManager.GetEntry("ui_ingame_bccraftmenu_msg_action_destroy");
    }

    private void ReInitItemImage(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        // All icons and the extra text are cleared first, so an empty item list leaves the row
        // with no icons.
        imageItemOne.enabled = false;
        imageItemSecond0.enabled = false;
        imageItemSecond1.enabled = false;
        imageItemSecond2.enabled = false;
        imageItemSecond3.enabled = false;
        textPlus.text = string.Empty;

        CreateItemsList(rbJob);
       
        // One item uses the single large icon. Two to four items use that many of the small icons,
        // and more than four fill all four small icons.
        if (items.Count == 1)
        {
            imageItemOne.enabled = true;
            imageItemOne.sprite = items[0].PSIItem.ItemSprite;
        }
        else
        if (items.Count == 2)
        {
            imageItemSecond0.enabled = true;
            imageItemSecond0.sprite = items[0].PSIItem.ItemSprite;
            imageItemSecond1.enabled = true;
            imageItemSecond1.sprite = items[1].PSIItem.ItemSprite;
        }
        else
        if (items.Count == 3)
        {
            imageItemSecond0.enabled = true;
            imageItemSecond0.sprite = items[0].PSIItem.ItemSprite;
            imageItemSecond1.enabled = true;
            imageItemSecond1.sprite = items[1].PSIItem.ItemSprite;
            imageItemSecond2.enabled = true;
            imageItemSecond2.sprite = items[2].PSIItem.ItemSprite;
        }
        else
        if (items.Count >= 4)
        {
            imageItemSecond0.enabled = true;
            imageItemSecond0.sprite = items[0].PSIItem.ItemSprite;
            imageItemSecond1.enabled = true;
            imageItemSecond1.sprite = items[1].PSIItem.ItemSprite;
            imageItemSecond2.enabled = true;
            imageItemSecond2.sprite = items[2].PSIItem.ItemSprite;
            imageItemSecond3.enabled = true;
            imageItemSecond3.sprite = items[3].PSIItem.ItemSprite;
            if (items.Count > 4)
            {
                // For example, seven items show four icons and "+3".
                textPlus.text = "+" + (items.Count - 4);
            }
        }

        textPlus.text = ItemQualityManager.CreateQualityLevelRangeStringColored(rbJob.QualityRange);
        // The quality text is shown only for weapon jobs.
        textPlus.enabled = rbJob.RecourceBurnItem.ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON;
    }

    /// <summary>
    /// Rebuilds the shared items list in job order. For each item ID, the combined-info entry is
    /// added first when one exists, and the base item is then added unless it is blocked by
    /// combined info.
    /// </summary>
    private static void CreateItemsList(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        items.Clear();
        foreach (ResourceBurnInfo.BurnItemInfo bii in rbJob.ItemInfos)
        {
            Item item = ItemDataBase.GetItemByID<Item>(bii.ItemID);
            // 1. add the combinedItem
            ItemCombinedInfo itemComb = ItemDataBase.GetItemCombinedInfoByID(bii.ItemID);
            if (itemComb != null)
            {
                items.Add((Item)itemComb);
            }
            // 2. only add if not blocked by combined item
            if (item.PSIItem.IsBlockedByCombinedInfo)
            {
                continue;
            }
            items.Add(item);
        }
    }

    /// <summary>
    /// The same flag drives all four buttons; the burner panel passes whether the local player is
    /// the main owner.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        uiSelectButtonDelete.SetEnabled(isEnabled);
        uiSelectButtonUp.SetEnabled(isEnabled);
        uiSelectButtonDown.SetEnabled(isEnabled);
        uiSelectButtonEdit.SetEnabled(isEnabled);
    }

    /// <summary>
    /// Chooses the row width: ScrollSizeX.x is used when the list scrolls and ScrollSizeX.y when it
    /// does not.
    /// </summary>
    public void Resize(bool isScrollActive)
    {
        if (isScrollActive)
        {
            rectTransformPanel.sizeDelta = new Vector3(ScrollSizeX.x, rectTransformPanel.sizeDelta.y);
        }
        else
        {
            rectTransformPanel.sizeDelta = new Vector3(ScrollSizeX.y, rectTransformPanel.sizeDelta.y);
        }
    }

    #region Buttons
    /// <summary>
    /// The request goes to the main player's current resource burner, not to a component held by
    /// this row, and the row is not changed here.
    /// </summary>
    public void ButtonActionDelete()
    {
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentResourceBurner.SendDeleteRecourceBurnJob(RBJob);
        AudioKeys.Play("aui_ui_click00");
    }
    /// <summary>
    /// The bool picks the direction: true moves the job up and false moves it down.
    /// </summary>
    public void ButtonActionUp()
    {
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentResourceBurner.SendSwapRecourceBurnJob(RBJob, true);
        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionDown()
    {
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentResourceBurner.SendSwapRecourceBurnJob(RBJob, false);
        AudioKeys.Play("aui_ui_click00");
    }
    /// <summary>
    /// Opens the edit panel for this row's job through the burner panel, which first closes its
    /// other menus.
    /// </summary>
    public void ButtonActionEdit()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.ButtonActionEditJob(RBJob);
        AudioKeys.Play("aui_ui_click00");
    }
    #endregion

    /// <summary>
    /// The selected row, which the burner panel matches against the current job, gets the stronger
    /// panel color.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        if (isSelected)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_10;
        }
    }
}
