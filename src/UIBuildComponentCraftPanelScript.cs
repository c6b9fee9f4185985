/*
 * Drives the crafting panel of a crafting build component. ReInit builds one pooled row per craft
 * job and lays out the current job's input and output slots according to its craft type. It also
 * updates the progress bar and the owner-only buttons. A row of menus runs in sequence: add opens
 * the craft-type selector, a chosen type opens the job selector, and a chosen item opens the
 * matching set panel. Editing an existing job opens the matching edit panel instead. The last
 * component passed to ReInit is the state every button handler reads.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildComponentCraftPanelScript : MonoBehaviour
{
    /// <summary>
    /// Static, so one chosen craft type is shared by every instance of this panel.
    /// ButtonActionCraftType writes it just before the job selector is reinitialized.
    /// </summary>
    public static BuildComponentCraft.CRAFT_TYPE CRAFT_TYPE = BuildComponentCraft.CRAFT_TYPE.CRAFT;
    [SerializeField]
    private UIBuildComponentCraftJobTypeSelectPanelScript uiBuildComponentCraftJobTypeSelectPanelScript;
    [SerializeField]
    private UIBuildComponentCraftJobSelectPanelScript uiBuildComponentCraftJobSelectPanelScript;

    [SerializeField]
    private UIBuildComponentCraftJobSetPanelScript uiBuildComponentCraftJobSetPanelScript;
    [SerializeField]
    private UIBuildComponentCraftJobEditPanelScript uiBuildComponentCraftJobEditPanelScript;

    [SerializeField]
    private UIBuildComponentCraftJobSetPanelScript uiBuildComponentCraftJobSetUpgradePanelScript;
    [SerializeField]
    private UIBuildComponentCraftJobEditPanelScript uiBuildComponentCraftJobEditUpgradePanelScript;

    [SerializeField]
    public UIBuildComponentCraftJobSetPanelScript uiBuildComponentCraftJobSetCookPanelScript;
    [SerializeField]
    private UIBuildComponentCraftJobEditPanelScript uiBuildComponentCraftJobEditCookPanelScript;

    [SerializeField]
    public UIBuildComponentCraftJobSetPanelScript uiBuildComponentCraftJobSetButcherPanelScript;
    [SerializeField]
    private UIBuildComponentCraftJobEditPanelScript uiBuildComponentCraftJobEditButcherPanelScript;

    [SerializeField]
    private GameObject prefabCraftJobPanel;
    [SerializeField]
    private Transform contentCraftJobPanels;
    [SerializeField]
    private RectTransform contentCraftJobs;

    [SerializeField]
    private RectTransform rectTransformItemUnit;
    [SerializeField]
    private RectTransform rectTransformItemUnits;
    [SerializeField]
    private RectTransform rectTransformArrow;
    [SerializeField]
    private UIItemSlotPanelScript uiItemSlotPanelScriptOut;
    [SerializeField]
    private List<UIItemSlotPanelScript> uiItemSlotPanelScriptsIn = new List<UIItemSlotPanelScript>();
    [SerializeField]
    private Image imageProgressBarBack;
    [SerializeField]
    private Image imageProgressBar;
    [SerializeField]
    private TextMeshProUGUI textProgress;
    [SerializeField]
    private Image imageArrow;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonCancel;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonCraft;
    [SerializeField]
    private UIButtonCheckMark uiCheckMarkAutoSwitch;

    /// <summary>
    /// Null until the first ReInit call. Handlers that do not test it, such as
    /// CloseMenusJobSelectBack and ButtonActionAdd, throw if they run before then.
    /// </summary>
    private BuildComponentCraft buildComponentCraft;

    /// <summary>
    /// Pool of job rows, created from prefabCraftJobPanel. It only grows, and rows beyond the
    /// current job count stay hidden.
    /// </summary>
    private List<UIBuildComponentCraftJobPanelScript> uiBuildComponentCraftJobPanelScripts = new List<UIBuildComponentCraftJobPanelScript>();

    /// <summary>
    /// Every sub-panel is activated before the Init calls and the final CloseAllMenus, so the panel
    /// starts with all menus set to null.
    /// </summary>
    public void Init()
    {
        prefabCraftJobPanel.gameObject.SetActive(false);
        uiBuildComponentCraftJobTypeSelectPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobSelectPanelScript.gameObject.SetActive(true);

        uiBuildComponentCraftJobSetPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobSetUpgradePanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobSetCookPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobEditPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobEditUpgradePanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobEditCookPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobSetButcherPanelScript.gameObject.SetActive(true);
        uiBuildComponentCraftJobEditButcherPanelScript.gameObject.SetActive(true);

        uiCheckMarkAutoSwitch.SetActionDown(ButtonActionAutoSwitch);

        uiBuildComponentCraftJobSetPanelScript.Init();
        uiBuildComponentCraftJobEditPanelScript.Init();
        uiBuildComponentCraftJobSetUpgradePanelScript.Init();
        uiBuildComponentCraftJobEditUpgradePanelScript.Init();

        CloseAllMenus();
    }

    /// <summary>
    /// Does nothing when the main player has no current craft component, so the panel keeps
    /// whatever it showed last.
    /// </summary>
    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft != null)
        {
            ReInit(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCraft);
        }
    }

    public void ReInit(BuildComponentCraft buildComponentCraft)
    {
        this.buildComponentCraft = buildComponentCraft;

        // Tops the pool up to the job count. For example, 3 pooled rows and 5 jobs create 2 new
        // rows, while 5 rows and 3 jobs create none.
        while (uiBuildComponentCraftJobPanelScripts.Count < buildComponentCraft.CraftInfo.CraftJobs.Count)
        {
            UITools.CreateAndLinkPanelPrefab(prefabCraftJobPanel, contentCraftJobPanels, uiBuildComponentCraftJobPanelScripts);
        }

        // All rows are hidden first, so rows left over from a component with more jobs do not stay
        // visible.
        foreach (var item in uiBuildComponentCraftJobPanelScripts)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftJobs.Count; i++)
        {
            uiBuildComponentCraftJobPanelScripts[i].gameObject.SetActive(true);

            uiBuildComponentCraftJobPanelScripts[i].ReInit(buildComponentCraft, buildComponentCraft.CraftInfo.CraftJobs[i]);
            // The selected row is found by reference equality with CurrentCraftJob. With no
            // current job, no row is selected.
            uiBuildComponentCraftJobPanelScripts[i].SetSelected(buildComponentCraft.CraftInfo.CraftJobs[i] == buildComponentCraft.CraftInfo.CurrentCraftJob);
            // Non-owners see the job rows but cannot use them.
            uiBuildComponentCraftJobPanelScripts[i].SetEnabled(buildComponentCraft.NTIdentity.IsMainOwner());
        }

        // The layout is recalculated at once, so the following Resize calls work on this frame's
        // layout rather than the previous one.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentCraftJobs);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftJobs.Count; i++)
        {
            // The flag is true only when there are more than four jobs. For example, 5 jobs pass
            // true and 4 jobs pass false.
            uiBuildComponentCraftJobPanelScripts[i].Resize(buildComponentCraft.CraftInfo.CraftJobs.Count > 4);
        }

        ReInitSlots(buildComponentCraft.CraftInfo.CurrentCraftJob);

        ReInitProgress(buildComponentCraft);

        uiCheckMarkAutoSwitch.SetOn(buildComponentCraft.IsAutoSwitch);
        // Cancel needs both ownership and IsCancelValid. Craft and auto-switch need only
        // ownership.
        uiSelectButtonCancel.SetEnabled(buildComponentCraft.NTIdentity.IsMainOwner() && buildComponentCraft.IsCancelValid());
        uiSelectButtonCraft.SetEnabled(buildComponentCraft.NTIdentity.IsMainOwner());
        uiCheckMarkAutoSwitch.SetEnabled(buildComponentCraft.NTIdentity.IsMainOwner());
    }

    /// <summary>
    /// Resets every slot, the bar background and the arrow colour first. Each branch then fills
    /// only what its craft type uses. The result is a craft layout, with inputs on the left at x 7
    /// and the output on the right at x 232, or a dismantle layout, with the output at x 7 and
    /// inputs at x 116.
    /// </summary>
    public void ReInitSlots(CraftInfo.CraftJob craftJob)
    {
        foreach (var item in uiItemSlotPanelScriptsIn)
        {
            item.SetNull();
        }

        uiItemSlotPanelScriptOut.SetNull();

        imageProgressBarBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
        imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_NULL;

        if (craftJob != null)
        {
            // A fresh ItemUnit is built from the recipe's item and count. Some branches below
            // re-render this output slot afterwards.
            uiItemSlotPanelScriptOut.ReInit(new ItemUnit() { Item = craftJob.CraftItem.ItemUnit.Item, Count = craftJob.CraftItem.ItemUnit.Count });
            imageProgressBarBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;

            if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.CRAFT)
            {
                // Bounded by both lists. For example, a recipe with 4 ingredients and 3 slots
                // shows only the first 3 ingredients.
                for (int i = 0; i < craftJob.CraftItem.ItemUnitsCraft.Count && i < uiItemSlotPanelScriptsIn.Count; i++)
                {
                    // Each slot shows the recipe's required unit together with how many of that
                    // item the component's storage counts as valid.
                    uiItemSlotPanelScriptsIn[i].ReInit(craftJob.CraftItem.ItemUnitsCraft[i], buildComponentCraft.BCI.GetValidItemCountOfItem(craftJob.CraftItem.ItemUnitsCraft[i].Item));
                }

                rectTransformItemUnit.anchoredPosition = new Vector2(232.0f, -7.0f);
                rectTransformArrow.anchoredPosition = new Vector2(206.0f, -35.0f);
                rectTransformItemUnits.anchoredPosition = new Vector2(7.0f, -7.0f);

                imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;
            }
            else if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
            {
                // Counts storage slots that hold the first ingredient's item at exactly the job's
                // CurrentQualitySearch. Items at other qualities are ignored.
                int count = 0;
                for (int i = 0; i < buildComponentCraft.BCI.BCItemSlots.Count; i++)
                {
                    if (!buildComponentCraft.BCI.BCItemSlots[i].IsNull())
                    {
                        if (buildComponentCraft.BCI.BCItemSlots[i].ItemUnit.Item == craftJob.CraftItem.ItemUnitsCraft[0].Item && buildComponentCraft.BCI.BCItemSlots[i].ItemUnit.Status.Quality == craftJob.CurrentQualitySearch)
                        {
                            count++;
                        }
                    }
                }

                // The output is shown one quality step above the searched one. For example, a
                // search of 2 shows quality 3.
                byte quality = (byte)(craftJob.CurrentQualitySearch + 1);
                uiItemSlotPanelScriptOut.ReInitQualityColored(new ItemUnitResource() { Item = craftJob.CraftItem.ItemUnit.Item, Count = craftJob.CraftItem.ItemUnit.Count }, quality);

                for (int i = 0; i < craftJob.CraftItem.ItemUnitsCraft.Count && i < uiItemSlotPanelScriptsIn.Count; i++)
                {
                    if (i == 0)
                    {
                        // Only the first two input slots are filled. Slot 0 shows 1 of 1 once a
                        // matching item exists, and slot 1 needs a second one. With count 1, this
                        // gives slot 0 at 1/1 and slot 1 at 0/1.
                        uiItemSlotPanelScriptsIn[i].ReInitQualityWithCountColored(craftJob.CraftItem.ItemUnitsCraft[i], count >= 1 ? 1 : 0, 1, craftJob.CurrentQualitySearch);
                    }

                    if (i == 1)
                    {
                        uiItemSlotPanelScriptsIn[i].ReInitQualityWithCountColored(craftJob.CraftItem.ItemUnitsCraft[i], count >= 2 ? 1 : 0, 1, craftJob.CurrentQualitySearch);
                    }
                }

                rectTransformItemUnit.anchoredPosition = new Vector2(232.0f, -7.0f);
                rectTransformArrow.anchoredPosition = new Vector2(206.0f, -35.0f);
                rectTransformItemUnits.anchoredPosition = new Vector2(7.0f, -7.0f);

                imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;
            }
            else if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.COOK || craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
            {
                // The hard cast requires the output item to be an ItemFood. Any other item throws
                // InvalidCastException here.
                List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
                for (int i = 0; i < psiFoodCookInfos.Count && i < uiItemSlotPanelScriptsIn.Count; i++)
                {
                    // Each cook info lists accepted food types. The candidate items for those
                    // types are scanned in list order.
                    List<Item> itemList = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfos[i].FoodTypes);

                    int itemCount = 0;
                    Item validItem = null;
                    // Picks the first candidate with a nonzero valid count in storage. On a match,
                    // itemCount keeps that count for the slot display.
                    foreach (Item item in itemList)
                    {
                        itemCount = buildComponentCraft.BCI.GetValidItemCountOfItem(item);
                        if (itemCount != 0)
                        {
                            validItem = item;
                            break;
                        }
                    }

                    if (validItem != null)
                    {
                        // The candidate is cast to ItemResource and shown with the recipe's
                        // RequiredCount and the amount found in storage.
                        uiItemSlotPanelScriptsIn[i].ReInit(ItemUnitResource.NewItemUnitResource((ItemResource)validItem, psiFoodCookInfos[i].RequiredCount), itemCount);
                    }
                    else
                    {
                        // With no stocked candidate, the slot shows only the food-type back
                        // sprite.
                        uiItemSlotPanelScriptsIn[i].ReInitBack(ItemFoodManager.GetFoodTypeSpriteBack(psiFoodCookInfos[i].GetFoodType()));

                        if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.ANIMALFEED)
                        {
                            // For animal feed, that sprite is replaced by the one for the output
                            // food's own type.
                            uiItemSlotPanelScriptsIn[i].ReInitBack(ItemFoodManager.GetFoodTypeSpriteBack(((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.FoodType));
                        }
                    }

                }

                rectTransformItemUnit.anchoredPosition = new Vector2(232.0f, -7.0f);
                rectTransformArrow.anchoredPosition = new Vector2(206.0f, -35.0f);
                rectTransformItemUnits.anchoredPosition = new Vector2(7.0f, -7.0f);

                imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_CRAFT;
            }
            else if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
            {
                // The butcher item is read from the component's CurrentCraftJob rather than the
                // craftJob argument.
                ItemButcher itemButcher = buildComponentCraft.CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item as ItemButcher;

                ItemUnitResource itemUnitResource = buildComponentCraft.GetValidItemUnitButcher();
                // With no valid butcher input, the output shows the butcher-type back sprite and
                // all inputs are cleared again. Otherwise the found unit becomes the output and
                // the dismantle products fill the inputs.
                if (itemUnitResource.IsNull())
                {
                    uiItemSlotPanelScriptOut.ReInitBack(ItemFoodManager.GetButcherdTypeSpriteBack(itemButcher.PSIButcher.ButcherType));
                    foreach (var item in uiItemSlotPanelScriptsIn)
                    {
                        item.SetNull();
                    }
                }
                else
                {
                    uiItemSlotPanelScriptOut.ReInit(itemUnitResource);
                    for (int i = 0; i < craftJob.CraftItem.ItemUnitsDismantle.Count && i < uiItemSlotPanelScriptsIn.Count; i++)
                    {
                        uiItemSlotPanelScriptsIn[i].ReInit(craftJob.CraftItem.ItemUnitsDismantle[i], buildComponentCraft.BCI.GetValidItemCountOfItem(craftJob.CraftItem.ItemUnitsDismantle[i].Item));
                    }
                }

                rectTransformItemUnit.anchoredPosition = new Vector2(7.0f, -7.0f);
                rectTransformArrow.anchoredPosition = new Vector2(90.0f, -35.0f);
                rectTransformItemUnits.anchoredPosition = new Vector2(116.0f, -7.0f);

                imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_DISMANTLE;
            }
            else
            {
                // Every remaining craft type uses the dismantle layout, with the recipe's
                // dismantle units listed as its products.
                for (int i = 0; i < craftJob.CraftItem.ItemUnitsDismantle.Count && i < uiItemSlotPanelScriptsIn.Count; i++)
                {
                    uiItemSlotPanelScriptsIn[i].ReInit(craftJob.CraftItem.ItemUnitsDismantle[i], buildComponentCraft.BCI.GetValidItemCountOfItem(craftJob.CraftItem.ItemUnitsDismantle[i].Item));
                }

                if (ItemQualityManager.IsQualityItem(craftJob.CraftItem.ItemUnit.Item))
                {
                    // A result of -1 means storage holds no matching item within QualityRange, so
                    // the output is drawn with unknown quality. For items without quality, the
                    // plain output set earlier remains.
                    int findedQuality = buildComponentCraft.BCI.GetValidItemOfQuality(craftJob.CraftItem.ItemUnit.Item, craftJob.QualityRange);
                    if (findedQuality == -1)
                    {
                        uiItemSlotPanelScriptOut.ReInitQualityUnkownWithColored(new ItemUnitResource() { Item = craftJob.CraftItem.ItemUnit.Item, Count = craftJob.CraftItem.ItemUnit.Count });
                    }
                    else
                    {
                        uiItemSlotPanelScriptOut.ReInitQualityColored(new ItemUnitResource() { Item = craftJob.CraftItem.ItemUnit.Item, Count = craftJob.CraftItem.ItemUnit.Count }, (byte)findedQuality);
                    }
                }

                rectTransformItemUnit.anchoredPosition = new Vector2(7.0f, -7.0f);
                rectTransformArrow.anchoredPosition = new Vector2(90.0f, -35.0f);
                rectTransformItemUnits.anchoredPosition = new Vector2(116.0f, -7.0f);

                imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_DISMANTLE;
            }
        }
        else
        {
            // With no job, every slot stays empty and the layout falls back to the craft
            // arrangement.
            rectTransformItemUnit.anchoredPosition = new Vector2(232.0f, -7.0f);
            rectTransformArrow.anchoredPosition = new Vector2(206.0f, -35.0f);
            rectTransformItemUnits.anchoredPosition = new Vector2(7.0f, -7.0f);
        }
    }

    /// <summary>
    /// Has no effect before the first ReInit. Otherwise it passes the component owner's ID to every
    /// pooled row, including hidden ones.
    /// </summary>
    public void TryReInitSlotsItemProduction()
    {
        if (buildComponentCraft == null) { return; }

        foreach (var item in uiBuildComponentCraftJobPanelScripts)
        {
            item.TryReInitAIItemProduction(buildComponentCraft.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Reads the progress controller's 0..1 value twice, once for the bar and once for the label.
    /// </summary>
    public void ReInitProgress(BuildComponentCraft buildComponentCraft)
    {
        if (buildComponentCraft.CraftInfo.CurrentCraftJob == null)
        {
            imageProgressBar.fillAmount = 0.0f;
            textProgress.text = "-";
        }
        else
        {
            imageProgressBar.fillAmount = buildComponentCraft.NTProgressController.GetProgressValue01();
            // The percentage is truncated, not rounded. For example, 0.678 becomes 67%.
            textProgress.text = ((int)(buildComponentCraft.NTProgressController.GetProgressValue01() * 100.0f)).ToString() + "%";
        }
    }

    /// <summary>
    /// The check mark is set from IsAutoSwitch as it reads immediately after
    /// ChangeAutoSwitchClient, not from the mark's own previous state.
    /// </summary>
    void ButtonActionAutoSwitch(UIButtonCheckMark u)
    {
        if (buildComponentCraft != null)
        {
            buildComponentCraft.ChangeAutoSwitchClient();
            u.SetOn(buildComponentCraft.IsAutoSwitch);
            AudioKeys.Play("aui_ui_checkbox00");
        }
    }

    /// <summary>
    /// Sends the cancel request for the current craft job of the stored component. Nothing happens
    /// before the first ReInit.
    /// </summary>
    public void ButtonActionCancel()
    {
        if (buildComponentCraft != null)
        {
            buildComponentCraft.SendCancelCraftJob();
            AudioKeys.Play("aui_ui_click00");
        }
    }

    /// <summary>
    /// Sets all ten selection, set and edit sub-panels to null.
    /// </summary>
    public void CloseAllMenus()
    {
        uiBuildComponentCraftJobTypeSelectPanelScript.SetNull();
        uiBuildComponentCraftJobSelectPanelScript.SetNull();

        uiBuildComponentCraftJobSetPanelScript.SetNull();
        uiBuildComponentCraftJobEditPanelScript.SetNull();

        uiBuildComponentCraftJobSetUpgradePanelScript.SetNull();
        uiBuildComponentCraftJobEditUpgradePanelScript.SetNull();

        uiBuildComponentCraftJobSetCookPanelScript.SetNull();
        uiBuildComponentCraftJobEditCookPanelScript.SetNull();

        uiBuildComponentCraftJobSetButcherPanelScript.SetNull();
        uiBuildComponentCraftJobEditButcherPanelScript.SetNull();
    }

    public void SetNull()
    {
        CloseAllMenus();
    }

    /// <summary>
    /// Closes only the four set panels and the item info panel. The selection and edit panels keep
    /// their state.
    /// </summary>
    public void CloseMenusJobSelectClose()
    {

        uiBuildComponentCraftJobSetPanelScript.SetNull();
        uiBuildComponentCraftJobSetUpgradePanelScript.SetNull();
        uiBuildComponentCraftJobSetCookPanelScript.SetNull();
        uiBuildComponentCraftJobSetButcherPanelScript.SetNull();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Closes the same panels as CloseMenusJobSelectClose, then reopens the type selector. The
    /// selector receives null when the component's item is not an ItemBuildComponentCraft.
    /// </summary>
    public void CloseMenusJobSelectBack()
    {
        uiBuildComponentCraftJobSetPanelScript.SetNull();
        uiBuildComponentCraftJobSetUpgradePanelScript.SetNull();
        uiBuildComponentCraftJobSetCookPanelScript.SetNull();
        uiBuildComponentCraftJobSetButcherPanelScript.SetNull();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();

        if (buildComponentCraft.ItemBuildComponent is ItemBuildComponentCraft)
        {
            uiBuildComponentCraftJobTypeSelectPanelScript.ReInit(buildComponentCraft);
        }
        else
        {
            uiBuildComponentCraftJobTypeSelectPanelScript.ReInit(null);
        }
    }

    /// <summary>
    /// Closes every menu before opening the type selector, so only one menu path is open at a time.
    /// </summary>
    public void ButtonActionAdd()
    {
        CloseAllMenus();
        if (buildComponentCraft.ItemBuildComponent is ItemBuildComponentCraft)
        {
            uiBuildComponentCraftJobTypeSelectPanelScript.ReInit(buildComponentCraft);
        }
        else
        {
            uiBuildComponentCraftJobTypeSelectPanelScript.ReInit(null);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// The type is stored in the static field before the job selector is reinitialized.
    /// </summary>
    public void ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE craftType)
    {
        CRAFT_TYPE = craftType;

        uiBuildComponentCraftJobTypeSelectPanelScript.SetNull();
        uiBuildComponentCraftJobSelectPanelScript.ReInit(buildComponentCraft);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// UPGRADE is checked first, whatever the component type. Kitchen and animal-feed components
    /// share the cook panel. Unlike ButtonActionEditJob, no menus are closed first, and an
    /// unmatched component type opens nothing but still plays the click.
    /// </summary>
    public void ButtonActionJobSetMenu(CraftInfo.CraftItem craftItem)
    {
        if (craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            uiBuildComponentCraftJobSetUpgradePanelScript.ReInitUpgrade(buildComponentCraft, craftItem);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.CRAFT)
        {
            uiBuildComponentCraftJobSetPanelScript.ReInit(buildComponentCraft, craftItem);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            uiBuildComponentCraftJobSetButcherPanelScript.ReInitButcher(buildComponentCraft, craftItem);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN)
        {
            uiBuildComponentCraftJobSetCookPanelScript.ReInitCook(buildComponentCraft, craftItem);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            uiBuildComponentCraftJobSetCookPanelScript.ReInitCook(buildComponentCraft, craftItem);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Uses the same dispatch order as ButtonActionJobSetMenu, but closes all menus first and
    /// passes the existing job to the edit panels.
    /// </summary>
    public void ButtonActionEditJob(CraftInfo.CraftJob craftJob)
    {
        CloseAllMenus();

        if (craftJob.CraftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            uiBuildComponentCraftJobEditUpgradePanelScript.ReInitUpgrade(buildComponentCraft, craftJob);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.CRAFT)
        {
            uiBuildComponentCraftJobEditPanelScript.ReInit(buildComponentCraft, craftJob);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            uiBuildComponentCraftJobEditButcherPanelScript.ReInitButcher(buildComponentCraft, craftJob);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN)
        {
            uiBuildComponentCraftJobEditCookPanelScript.ReInitCook(buildComponentCraft, craftJob);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            uiBuildComponentCraftJobEditCookPanelScript.ReInitCook(buildComponentCraft, craftJob);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// True when any of the eight set or edit panels has focus. The two selection panels are not
    /// checked.
    /// </summary>
    public bool IsFocused()
    {
        return uiBuildComponentCraftJobSetPanelScript.IsFocused() || uiBuildComponentCraftJobEditPanelScript.IsFocused()
            || uiBuildComponentCraftJobSetUpgradePanelScript.IsFocused() || uiBuildComponentCraftJobEditUpgradePanelScript.IsFocused()
            || uiBuildComponentCraftJobSetCookPanelScript.IsFocused() || uiBuildComponentCraftJobEditCookPanelScript.IsFocused()
            || uiBuildComponentCraftJobSetButcherPanelScript.IsFocused() || uiBuildComponentCraftJobEditButcherPanelScript.IsFocused();
    }

    /// <summary>
    /// Groups a slot's back image, icon and count text, so Unity can serialize them as one
    /// inspector field.
    /// </summary>
    [Serializable]
    class UICraftItemSlot
    {
        [SerializeField]
        public Image ImageItemBack;
        [SerializeField]
        public Image ImageItem;
        [SerializeField]
        public TextMeshProUGUI TextCount;
    }
}
