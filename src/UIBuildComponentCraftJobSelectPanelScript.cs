/*
 * Shows the list of items a craft building can take on as new jobs. The list is chosen by the
 * building's component type or, for other buildings, by the craft type currently selected on the
 * craft panel. Each ReInit variant sets the title and grows a pool of item panels from the prefab
 * until there is one per list entry. It then hides the whole pool, shows and fills the panels for
 * entries that are not science-locked, and finally rebuilds the layout. Panels are reused across
 * calls, so a shorter list just leaves the extra panels hidden. Close and Back both hide the
 * selector through the shift hider before handing control back to the craft panel.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIBuildComponentCraftJobSelectPanelScript : MonoBehaviour
{
    /// <summary>
    /// Shows and hides the whole selector: ReInit turns it on and SetNull turns it off.
    /// </summary>
    [SerializeField]
    private UIShiftHider uiShiftHider;

    /// <summary>
    /// Template for item panels, deactivated at the start of each ReInit.
    /// </summary>
    [SerializeField]
    private GameObject prefabCraftItemPanel;
    [SerializeField]
    private Transform contentCraftItemPanels;
    [SerializeField]
    private TMPro.TextMeshProUGUI textTitle;

    /// <summary>
    /// Layout holding the item panels; ResetContent copies its rebuilt size onto
    /// rectTransformContent.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransformSlots;

    [SerializeField]
    private RectTransform rectTransformContent;

    /// <summary>
    /// Pooled item panels in creation order, where panel i shows list entry i, so the pool must be
    /// at least as long as the list being shown.
    /// </summary>
    List<UIBuildComponentCraftItemPanelScript> uiSlots = new List<UIBuildComponentCraftItemPanelScript>();

    /// <summary>
    /// Kitchen, animal-feed and butcher buildings have a fixed list; any other building uses the
    /// static CRAFT_TYPE of the craft panel to choose between the craft, upgrade and dismantle
    /// lists. If nothing matches, the title and panels keep their previous state while the selector
    /// is still shown.
    /// </summary>
    public void ReInit(BuildComponentCraft buildComponentCraft)
    {
        this.prefabCraftItemPanel.gameObject.SetActive(false);
        this.uiShiftHider.SetActive(true);

        if(buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.KITCHEN)
        {
            ReInitCook(buildComponentCraft);
        }
        else if(buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.ANIMALFEED)
        {
            ReInitAnimalFeed(buildComponentCraft);
        }
        else if (buildComponentCraft.ComponentType == BuildComponentCraft.COMPONENT_TYPE.BUTCHER)
        {
            this.ReInitButcher(buildComponentCraft);
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.CRAFT)
        {
            ReInitCraft(buildComponentCraft);
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.UPGRADE)
        {
            ReInitUpgrade(buildComponentCraft);
        }
        else if (UIBuildComponentCraftPanelScript.CRAFT_TYPE == BuildComponentCraft.CRAFT_TYPE.DISMANTLE)
        {
            ReInitDismantle(buildComponentCraft);
        }
    }

    /// <summary>
    /// Reads CraftItemsCraft, the same list ReInitCraft uses, under a cooking title.
    /// </summary>
    void ReInitCook(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_COOK);

        // The loop relies on CreateAndLinkPanelPrefab adding the new panel to uiSlots; with 3
        // pooled panels and 5 entries it runs twice.
        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsCraft.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }

        // Hiding every panel first clears rows left over from a previous, possibly longer list.
        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsCraft.Count; i++)
        {
            // Locked entries are skipped but keep their index, so their panel stays hidden: with
            // entries 0 to 4 and entry 2 locked, panels 0, 1, 3 and 4 are shown.
            if (ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsCraft[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsCraft[i]);
        }

        // Rebuilds after activation so the content size matches the panels now visible.
        this.ResetContent();
    }

    /// <summary>
    /// Same steps as ReInitCook over CraftItemsCraft, titled for animal feed.
    /// </summary>
    void ReInitAnimalFeed(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_ANIMALFEED);

        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsCraft.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }

        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsCraft.Count; i++)
        {
            if (ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsCraft[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsCraft[i]);
        }

        this.ResetContent();
    }

    /// <summary>
    /// Plain crafting list taken from CraftItemsCraft.
    /// </summary>
    void ReInitCraft(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_CRAFT);

        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsCraft.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }
        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsCraft.Count; i++)
        {
            if(ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsCraft[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsCraft[i]);
        }

        this.ResetContent();
    }

    /// <summary>
    /// Sizes the pool and fills panels from CraftItemsUpgrade instead of the craft list.
    /// </summary>
    void ReInitUpgrade(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_UPGRADE);

        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsUpgrade.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }
        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsUpgrade.Count; i++)
        {
            if (ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsUpgrade[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsUpgrade[i]);
        }

        this.ResetContent();
    }

    /// <summary>
    /// Sizes the pool and fills panels from CraftItemsDismantle.
    /// </summary>
    void ReInitDismantle(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_DISMANTLE);

        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsDismantle.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }

        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsDismantle.Count; i++)
        {
            if (ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsDismantle[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsDismantle[i]);
        }

        this.ResetContent();
    }

    /// <summary>
    /// Reads CraftItemsDismantle, the same list as ReInitDismantle, under a butcher title.
    /// </summary>
    void ReInitButcher(BuildComponentCraft buildComponentCraft)
    {
        this.textTitle.text = LanguageManager.GetEntry(LKEY.UI_INGAME_BCCRAFTMENU_TITLE_BUTCHER);

        while (this.uiSlots.Count < buildComponentCraft.CraftInfo.CraftItemsDismantle.Count)
        {
            UIBuildComponentCraftItemPanelScript ui = UITools.CreateAndLinkPanelPrefab<UIBuildComponentCraftItemPanelScript>(this.prefabCraftItemPanel, this.contentCraftItemPanels
            , this.uiSlots);
        }

        foreach (UIBuildComponentCraftItemPanelScript ui in this.uiSlots)
            ui.gameObject.SetActive(false);

        for (int i = 0; i < buildComponentCraft.CraftInfo.CraftItemsDismantle.Count; i++)
        {
            if (ItemExplorationManager.IsItemScieneLocked(buildComponentCraft.CraftInfo.CraftItemsDismantle[i].ItemUnit.Item) == true)
            {
                continue;
            }

            UIBuildComponentCraftItemPanelScript ui = this.uiSlots[i];
            ui.gameObject.SetActive(true);
            ui.ReInit(buildComponentCraft.CraftInfo.CraftItemsDismantle[i]);
        }

        this.ResetContent();
    }

    /// <summary>
    /// Rebuilds the slots layout first so its sizeDelta is current, copies that size to the content
    /// rect, then rebuilds the content at its new size. Copying before the first rebuild would take
    /// a stale size.
    /// </summary>
    void ResetContent()
    {
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformSlots);

        this.rectTransformContent.sizeDelta = this.rectTransformSlots.sizeDelta;

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformContent);
    }

    /// <summary>
    /// Hides this selector, then lets the craft panel close the job-select menus; ButtonActionBack
    /// differs only in the craft panel method it calls.
    /// </summary>
    public void ButtonActionClose()
    {
        SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.CloseMenusJobSelectClose();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionBack()
    {
        SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.CloseMenusJobSelectBack();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Only hides the shift hider; the pooled panels stay in uiSlots for the next ReInit.
    /// </summary>
    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }
}
