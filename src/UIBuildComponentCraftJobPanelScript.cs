/*
 * Shows one queued craft job as a row in a building's job list. ReInit copies the job's item title
 * and sprite into the row, along with its count or infinity icon, its action label and its arrow
 * color. It then calls TryReInitAIItemProduction with the building owner's ID to show or hide the
 * production-manager indicator. The row keeps the job in CraftJob. The delete, up and down
 * handlers pass that job to the craft building the main player currently has open, and the edit
 * handler passes it to the craft panel. SetEnabled, Resize and SetSelected are called from outside
 * to lock the buttons, fit the width to the scroll bar and tint the background.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class UIBuildComponentCraftJobPanelScript : MonoBehaviour
{
    // Panel width with (x) and without (y) the scroll bar.
    [SerializeField]
    private Vector2 ScrollSizeX;

    [SerializeField]
    private RectTransform rectTransformPanel;

    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private TMPro.TextMeshProUGUI textTitle;
    [SerializeField]
    private TMPro.TextMeshProUGUI textQuality;
    [SerializeField]
    private TMPro.TextMeshProUGUI textCount;
    [SerializeField]
    private TMPro.TextMeshProUGUI textAction;
    [SerializeField]
    private Image imageInf;
    [SerializeField]
    private Image imageArrow;

    /// <summary>
    /// The job this row displays, set by ReInit and read by every button handler and by
    /// TryReInitAIItemProduction, which returns early while it is null.
    /// </summary>
    public CraftInfo.CraftJob CraftJob;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonDelete;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonUp;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonDown;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonEdit;

    /// <summary>
    /// Opens the item production panel for this job's item; TryReInitAIItemProduction hides it when
    /// the item is not production-managed or the job type does not qualify.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonItemProductionManager;

    /// <summary>
    /// Indicator icon whose sprite and color TryReInitAIItemProduction sets from the production
    /// mode; the three sprites below are the ones it swaps between.
    /// </summary>
    [SerializeField]
    private Image imageItemProductionDefault;
    [SerializeField]
    private Sprite spriteItemProductionDefault;
    [SerializeField]
    private Sprite spriteItemProductionReached;
    [SerializeField]
    private Sprite spriteItemProductionProduce;

    /// <summary>
    /// Fills the row from craftJob, using b only for its owner ID, which selects whose production
    /// settings the indicator reflects. The quality text is cleared first so that only the upgrade
    /// branch and the quality-item dismantle branch leave text in it.
    /// </summary>
    public void ReInit(BuildComponentCraft b, CraftInfo.CraftJob craftJob)
    {
        this.CraftJob = craftJob;

        textTitle.text = CraftJob.CraftItem.ItemUnit.Item.PSIItem.Title;
        this.imageItem.sprite = craftJob.CraftItem.ItemUnit.Item.PSIItem.ItemSprite;

        this.textQuality.text = string.Empty;

        // Infinite jobs show the infinity icon instead of a number, so the count text is emptied.
        if (craftJob.IsInfinity == true)
        {
            this.imageInf.enabled = true;
            this.textCount.text = string.Empty;
        }
        else
        {
            this.imageInf.enabled = false;
            this.textCount.text = craftJob.Count.ToString();
        }

        // Each craft type picks its action label; craft, upgrade, cook and animal feed share the
        // craft arrow color, while dismantle and butcher use the dismantle color. A type matching
        // none of these branches keeps the label and arrow color from the previous ReInit.
        if(CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.CRAFT)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;

            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_CRAFT);
        }
        else if (CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;

            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_UPGRADE);


            // Upgrade shows the range produced by GetQualityRangePlus1 applied to the job's range,
            // not the job's own range.
            this.textQuality.text = ItemQualityManager.CreateQualityLevelRangeString(ItemQualityManager.GetQualityRangePlus1(craftJob.QualityRange));
        }
        else if (CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.COOK)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;

            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_COOK);
        }
        else if(CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;

            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_CRAFTANIMALFEED);
        }
        else if (CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_DISMANTLE;

            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_DISMANTLE);

            // Dismantle lists the quality range only for items that carry quality; other dismantle
            // jobs keep the emptied text.
            if(ItemQualityManager.IsQualityItem(CraftJob.CraftItem.ItemUnit.Item) == true)
            {
                this.textQuality.text = ItemQualityManager.CreateQualityLevelRangeString(craftJob.QualityRange);
            }
        }
        else if (CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
        {
            this.imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_DISMANTLE;
            this.textAction.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_MSG_ACTION_BUTCHER);
        }

        // Runs after CraftJob is assigned, because the indicator check reads this.CraftJob.
        TryReInitAIItemProduction(b.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Applies one enabled state to all five buttons and to the count text's border, so the row
    /// locks or unlocks as a unit.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        this.uiSelectButtonDelete.SetEnabled(isEnabled);
        this.uiSelectButtonUp.SetEnabled(isEnabled);
        this.uiSelectButtonDown.SetEnabled(isEnabled);
        this.uiSelectButtonEdit.SetEnabled(isEnabled);

        this.uiSelectButtonItemProductionManager.SetEnabled(isEnabled);

        UITools.SetTextBorderBXEnabled(textCount, isEnabled);
    }

    /// <summary>
    /// A true value uses ScrollSizeX.x as the width and false uses ScrollSizeX.y, keeping the
    /// current height; the Vector3 converts implicitly to the Vector2 sizeDelta, dropping z.
    /// </summary>
    public void Resize(bool isScrollActive)
    {
        if(isScrollActive == true)
        {
            this.rectTransformPanel.sizeDelta = new Vector3(ScrollSizeX.x, rectTransformPanel.sizeDelta.y);
        }
        else
        {
            this.rectTransformPanel.sizeDelta = new Vector3(ScrollSizeX.y, rectTransformPanel.sizeDelta.y);
        }
    }

    public void ButtonActionDelete()
    {
        // Goes through the building the main player currently has open, not the b passed to
        // ReInit, so the row acts on whichever building is open at click time.
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft.SendDeleteCraftJob(CraftJob);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionUp()
    {
        // Up passes true and Down passes false to the same swap call on the open building.
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft.SendSwapCraftJob(CraftJob, true);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDown()
    {
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft.SendSwapCraftJob(CraftJob, false);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        // Editing is handed to the craft panel, which receives this row's job.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ButtonActionEditJob(CraftJob);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionAIItemProduction()
    {
        // The panel is opened, then filled for this job's item, then that item's entry is
        // highlighted, in that order.
        MainManager.UIManager.UITopMainPanelScript.OpenItemProductionPanelScriptFromButton();
        MainManager.UIManager.UIItemProductionPanelScript.ReInitFromItem(CraftJob.CraftItem.ItemUnit.Item);
        MainManager.UIManager.UIItemProductionPanelScript.TrySetEntryHighLighted(CraftJob.CraftItem.ItemUnit.Item);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Selected rows get the 20 background tint and unselected rows the 10 tint.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        if(isSelected == true)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_10;
        }
    }

    /// <summary>
    /// Shows the production indicator only for craft, cook and animal-feed jobs whose item the
    /// production manager handles; upgrade, dismantle and butcher jobs hide both the button and the
    /// icon. aiPlayerID picks whose production info and mode are read. It can be called on its own
    /// to refresh the indicator without redoing the rest of ReInit.
    /// </summary>
    public void TryReInitAIItemProduction(int aiPlayerID)
    {
        if(CraftJob == null)
        {
            return;
        }

        bool isProductItem = AIItemProductionManager.CheckIfItemIsItemProduction(CraftJob.CraftItem.ItemUnit.Item) && 
                                                 (this.CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.CRAFT || 
                                                  this.CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.COOK ||
                                                  this.CraftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED);

        if (isProductItem == false || CraftJob.CraftItem.ItemUnit.Item == null)
        {
            uiSelectButtonItemProductionManager.SetInvisible(true);

            imageItemProductionDefault.enabled = false;

            return;
        }

        uiSelectButtonItemProductionManager.SetInvisible(false);
        imageItemProductionDefault.enabled = true;

        // Looks up the given player's production settings for this item.
        AIItemProductionManager.AIItemProductionInfo aiItemProductionInfo = AIItemProductionManager.GetAIItemProductionInfo(aiPlayerID, CraftJob.CraftItem.ItemUnit.Item);

        // Defaults are set before the lookup result is checked, so a missing info or a mode
        // matching no branch leaves the default sprite with the infinity color.
        imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_INF;
        this.imageItemProductionDefault.sprite = spriteItemProductionDefault;

        if (aiItemProductionInfo == null)
        {
            return;
        }

        // Each mode sets a sprite and color pair. UNDER_MIN gets the produce sprite in yellow and
        // PRODUCE the produce sprite in green. ZERO gets the reached sprite in red, STAY the
        // reached sprite in yellow and OVER_MAX the reached sprite in green. INFINITY keeps the
        // default sprite.
        AIItemProductionManager.PRODUCTION_MODE ePRODUCTION_MODE = AIItemProductionManager.GetProductionMode(aiItemProductionInfo, aiPlayerID);

        if(ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.INFINITY)
        {
            imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_INF;

            return;
        }
        else if (ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.UNDER_MIN)
        {
            this.imageItemProductionDefault.sprite = spriteItemProductionProduce;
            this.imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
        }
        else if (ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.ZERO)
        {
            this.imageItemProductionDefault.sprite = spriteItemProductionReached;
            this.imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_RED;
        }
        else if (ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.PRODUCE)
        {
            this.imageItemProductionDefault.sprite = spriteItemProductionProduce;
            this.imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
        }
        else if (ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.STAY)
        {
            this.imageItemProductionDefault.sprite = spriteItemProductionReached;
            this.imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_YELLOW;
        }
        else if (ePRODUCTION_MODE == AIItemProductionManager.PRODUCTION_MODE.OVER_MAX)
        {
            this.imageItemProductionDefault.sprite = spriteItemProductionReached;
            this.imageItemProductionDefault.color = MainManager.Constants.COLOR_PRODUCTIONMANAGER_GREEN;
        }
    }
}
