/*
 * Builds the resource burner window: a list of job rows, the output slot and progress bar of the
 * current job, and the Add, Cancel and Auto Switch controls. Opening the select, set and edit
 * sub-panels always goes through this panel, and CloseAllMenus hides all three. UIReActiver reuses
 * row objects between redraws and changes their active state only when the number of jobs changes.
 * ReInit must be called with a component before any button is used, because the handlers read
 * buildComponentRecourseBurn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Reuses pooled UI elements across redraws. CheckActive must run before the CreateElement calls of
/// each pass, because it decides whether they switch elements back on.
/// </summary>
public class UIReActiver
{
    /// <summary>
    /// Starts at 0, so a first pass with zero elements hides nothing.
    /// </summary>
    public int lastCount;
    public bool setActive = false;

    /// <summary>
    /// Hides every pooled element only when the count differs from the previous pass. For example,
    /// going from 5 to 3 hides all five, and CreateElement then shows indices 0 to 2; repeating 3
    /// touches nothing.
    /// </summary>
    public void CheckActive<T>(List<T> list, int count) where T : MonoBehaviour
    {
        setActive = false;
        if (lastCount != count)
        {
            setActive = true;
        }
        lastCount = count;

        if (setActive)
        {
            foreach (var item in list)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Returns the pooled element at index, creating one from the prefab when the pool is too
    /// short, and shows it only in a pass where CheckActive hid the pool.
    /// </summary>
    public T CreateElement<T>(int index, GameObject prefab, Transform parent, List<T> uiSlots) where T : MonoBehaviour
    {
        T element = index < uiSlots.Count ? uiSlots[index] : UITools.CreateAndLinkPanelPrefab<T>(prefab, parent, uiSlots);

        if (setActive)
        {
            element.gameObject.SetActive(true);
        }

        return element;
    }
}
public class UIBCResourceBurnerPanelScript : MonoBehaviour
{
    #region InspectorFields;
    [SerializeField]
    UIBCResourceBurnJobSelectPanelScript uiBCResourceBurnJobSelectPanelScript;
    [SerializeField]
    UIBCResourceBurnJobSetPanelScript uiBCResourceBurnJobSetPanelScript;
    [SerializeField]
    UIBCResourceBurnJobEditPanelScript uiBCResourceBurnJobEditPanelScript;

    [SerializeField]
    GameObject prefabResourceBurnJobPanel;
    [SerializeField]
    RectTransform parentResourceBurnJobs;
    [SerializeField]
    RectTransform contentResourceBurnJobPanels;

    [SerializeField]
    List<UIItemSlotPanelScript> uiItemSlotPanelScriptsIn = new List<UIItemSlotPanelScript>();
    [SerializeField]
    UIItemSlotPanelScript uiItemSlotPanelScriptOut;

    [SerializeField]
    Image imageProgressBarBack;
    [SerializeField]
    Image imageProgressBar;
    [SerializeField]
    TextMeshProUGUI textProgress;

    [SerializeField]
    Image imageArrow;

    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonCancel;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonCraft;
    [SerializeField]
    UIButtonCheckMark uiCheckMarkAutoSwitch;
    #endregion
    #region Fields
    /// <summary>
    /// Set by ReInit; the Cancel and Auto Switch handlers check it for null, but the other handlers
    /// use it unchecked.
    /// </summary>
    BuildComponentResourceBurner buildComponentRecourseBurn;
    List<UIBCResourceBurnJobPanelScript> uiBCResourceBurnJobPanelScripts = new List<UIBCResourceBurnJobPanelScript>();
    UIReActiver uiReActiver = new UIReActiver();

    #endregion

    /// <summary>
    /// The three sub-panels are initialized and their GameObjects activated, then CloseAllMenus
    /// hides them through each panel's own SetNull.
    /// </summary>
    public void Init()
    {
        prefabResourceBurnJobPanel.gameObject.SetActive(false);

        uiBCResourceBurnJobSelectPanelScript.Init();
        uiBCResourceBurnJobSelectPanelScript.gameObject.SetActive(true);

        uiBCResourceBurnJobSetPanelScript.Init();
        uiBCResourceBurnJobSetPanelScript.gameObject.SetActive(true);

        uiBCResourceBurnJobEditPanelScript.Init();
        uiBCResourceBurnJobEditPanelScript.gameObject.SetActive(true);

        uiCheckMarkAutoSwitch.SetActionDown(ButtonActionAutoSwitch);

        CloseAllMenus();
    }

    #region PanelReInit
    public void ReInit(BuildComponentResourceBurner buildComponent)
    {
        this.buildComponentRecourseBurn = buildComponent;

        ReInitResouceBurnSlots();
    }

    /// <summary>
    /// Redraws every job row, then the output slot, the progress, and the control states. Rows,
    /// buttons and the checkbox are enabled only for the main owner, and Cancel also needs
    /// IsCancelValid.
    /// </summary>
    public void ReInitResouceBurnSlots()
    {
        uiReActiver.CheckActive(uiBCResourceBurnJobPanelScripts, buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs.Count);
        for (int i = 0; i < buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs.Count; i++)
        {
            var uiRecourceBurnJobPanel = uiReActiver.CreateElement(i, prefabResourceBurnJobPanel, parentResourceBurnJobs, uiBCResourceBurnJobPanelScripts);
            uiRecourceBurnJobPanel.ReInit(buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs[i]);
            uiRecourceBurnJobPanel.SetSelected(buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs[i] == buildComponentRecourseBurn.ResourceBurnInfo.CurrentRecourceBurnJob);
            uiRecourceBurnJobPanel.SetEnabled(buildComponentRecourseBurn.NTIdentity.IsMainOwner());
        }

        // The layout is rebuilt at once, not at the end of the frame, before the row widths are
        // changed below.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentResourceBurnJobPanels);

        for (int i = 0; i < buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs.Count; i++)
        {
            // Every index here was filled by CreateElement in the first loop, so the pool is long
            // enough.
            uiBCResourceBurnJobPanelScripts[i].Resize(buildComponentRecourseBurn.ResourceBurnInfo.RecourceBurnJobs.Count > 4); // alles über 4 benutzen scrollbar
        }

        ReInitSlots(buildComponentRecourseBurn.ResourceBurnInfo.CurrentRecourceBurnJob);
        ReInitProgress(buildComponentRecourseBurn);

        uiCheckMarkAutoSwitch.SetOn(buildComponentRecourseBurn.IsAutoSwitch);
        uiSelectButtonCancel.SetEnabled(buildComponentRecourseBurn.NTIdentity.IsMainOwner() && buildComponentRecourseBurn.IsCancelValid());
        uiSelectButtonCraft.SetEnabled(buildComponentRecourseBurn.NTIdentity.IsMainOwner());
        uiCheckMarkAutoSwitch.SetEnabled(buildComponentRecourseBurn.NTIdentity.IsMainOwner());
    }

    /// <summary>
    /// Clears the input slots and the output slot; only the output slot is refilled, from the
    /// component's first item slot. A null job leaves everything cleared with the null arrow color.
    /// </summary>
    public void ReInitSlots(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        foreach (var uiItemSlotScriptIn in uiItemSlotPanelScriptsIn)
        {
            uiItemSlotScriptIn.SetNull();
        }
        uiItemSlotPanelScriptOut.SetNull();
        imageProgressBarBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
        imageArrow.color = MainManager.Constants.COLOR_CRAFTING_ARROW_NULL;


        if (rbJob != null)
        {
            imageProgressBarBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;

            // An empty first slot shows the placeholder for the NULL resource type. A weapon shows
            // its item with count and quality, and any other item shows its item and count.
            if (buildComponentRecourseBurn.BCI.BCItemSlots[0].IsNull())
            {
                uiItemSlotPanelScriptOut.ReInitBack(ItemFunctions.GetBackItemTypes(ItemFunctions.ITEM_RESOURCE_TYPE.NULL));
            }
            else if (rbJob.RecourceBurnItem.ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON)
            {
                uiItemSlotPanelScriptOut.ReInitQualityWithCountColored(ItemUnitResource.NewItemUnitResource(buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Item, buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Count), 1, 1, buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Status.Quality);
            }
            else
            {
                uiItemSlotPanelScriptOut.ReInit(ItemUnitResource.NewItemUnitResource(buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Item, buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Count), buildComponentRecourseBurn.BCI.BCItemSlots[0].ItemUnit.Count);
            }
        }
    }

    /// <summary>
    /// Shows no progress ("-" and an empty bar) when there is no current job or NPCIsCraftValid is
    /// false. Otherwise the bar uses the 0–1 value, and the text is that value times 100,
    /// truncated, so 0.456 shows "45%".
    /// </summary>
    public void ReInitProgress(BuildComponentResourceBurner buildComponentRB)
    {
        if (buildComponentRB.ResourceBurnInfo.CurrentRecourceBurnJob == null || !buildComponentRB.NPCIsCraftValid())
        {
            imageProgressBar.fillAmount = 0f;
            textProgress.text = "-";
        }
        else
        {
            imageProgressBar.fillAmount = buildComponentRB.NTProgressController.GetProgressValue01();
            textProgress.text = (int)(buildComponentRB.NTProgressController.GetProgressValue01() * 100f) + "%";
        }
    }
    #endregion

    public void CloseAllMenus()
    {
        uiBCResourceBurnJobSelectPanelScript.SetNull();
        uiBCResourceBurnJobSetPanelScript.SetNull();
        uiBCResourceBurnJobEditPanelScript.SetNull();
    }

    /// <summary>
    /// Hides the same three sub-panels as CloseAllMenus.
    /// </summary>
    public void CloseMenusJobSelectClose()
    {
        uiBCResourceBurnJobSelectPanelScript.SetNull();
        uiBCResourceBurnJobSetPanelScript.SetNull();
        uiBCResourceBurnJobEditPanelScript.SetNull();
    }

    public void SetNull()
    {
        CloseAllMenus();
    }



    #region Buttons
    /// <summary>
    /// Other menus are closed first, so only the job select panel is open afterwards.
    /// </summary>
    public void ButtonActionAdd()
    {
        CloseAllMenus();
        uiBCResourceBurnJobSelectPanelScript.ReInit(buildComponentRecourseBurn);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Opens the set panel without closing the select panel.
    /// </summary>
    public void ButtonActionSelectJob(ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType, bool isSpecial)
    {
        uiBCResourceBurnJobSetPanelScript.ReInit(buildComponentRecourseBurn, itemResourceType, isSpecial);
    }

    /// <summary>
    /// The checkbox is set from the component's IsAutoSwitch after the change, not from the box's
    /// own state.
    /// </summary>
    void ButtonActionAutoSwitch(UIButtonCheckMark u)
    {
        if (buildComponentRecourseBurn != null)
        {
            buildComponentRecourseBurn.ChangeAutoSwitchClient();
            u.SetOn(buildComponentRecourseBurn.IsAutoSwitch);
            AudioKeys.Play("aui_ui_checkbox00");
        }
    }

    public void ButtonActionCancel()
    {
        if (buildComponentRecourseBurn != null)
        {
            buildComponentRecourseBurn.SendCancelRecourceJob();
            AudioKeys.Play("aui_ui_click00");
        }
    }

    /// <summary>
    /// Opens the editor for the job passed in; job rows call this from their edit button.
    /// </summary>
    public void ButtonActionEditJob(ResourceBurnInfo.RecourceBurnJob rbJob)
    {
        CloseAllMenus();
        uiBCResourceBurnJobEditPanelScript.ReInit(buildComponentRecourseBurn, rbJob);
        AudioKeys.Play("aui_ui_click00");
    }
    #endregion
    /// <summary>
    /// True while a count field in the set or edit panel has focus.
    /// </summary>
    public bool IsFocused()
    {
        return uiBCResourceBurnJobSetPanelScript.IsFocused() || uiBCResourceBurnJobEditPanelScript.IsFocused();
    }
}
