/*
 * Shows one space-program build module in a panel: its item sprite and title, whether it is
 * researched, how many build steps are done, and one item slot per required resource. The owner
 * calls Init once, which hides the slot template and the panel. It then calls ReInit with a build
 * component and module info each time the panel must show or refresh. The private ReInit reads
 * everything from SPInfo, then ReInitSlots reuses pooled slot panels or creates new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UIBCSpaceProgramBMPanelScript : MonoBehaviour
{
    [SerializeField]
    Image imageItem;
    [SerializeField]
    public TextMeshProUGUI textItem;
    [SerializeField]
    public TextMeshProUGUI textItemResearched;
    [SerializeField]
    public TextMeshProUGUI textProgessSteps;
    [SerializeField]
    public TextMeshProUGUI textProgessValue;
    [SerializeField]
    public Image imageProgress;

    /// <summary>
    /// Pool of slot panels reused by position across refreshes; it is passed to
    /// UITools.CreateAndLinkPanelPrefab with the template whenever more slots are needed than it
    /// holds.
    /// </summary>
    [SerializeField]
    List<UIItemSlotPanelScript> uiSlots = new List<UIItemSlotPanelScript>();
    [SerializeField]
    GameObject prefabUISlot;
    [SerializeField]
    Transform parentUiSlot;

    public BuildComponentSpaceProgram BuildComponent;
    public BuildComponentSpaceProgram.SPBuildModuleInfo SPInfo;

    public void Init()
    {
        // The template stays inactive; the slots that show are copies made in ReInitSlots.
        prefabUISlot.SetActive(false);
        SetNull();
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent, BuildComponentSpaceProgram.SPBuildModuleInfo spInfo)
    {
        gameObject.SetActive(true);

        this.BuildComponent = buildComponent;
        this.SPInfo = spInfo;

        ReInit();
    }

    void ReInit()
    {
        imageItem.sprite = SPInfo.PSI.SpriteItem;
        textItem.text = SPInfo.PSI.Title;

        bool bResearched = SPInfo.IsResearched();
        textItemResearched.text = LanguageManager.GetEntry(bResearched ? "ui_ingame_bc_menu_spaceprogram_bmpanel_researched_yes" : "ui_ingame_bc_menu_spaceprogram_bmpanel_researched_no");
        textItemResearched.color = bResearched ? MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

        // Example: 3 of 4 steps gives "3/4", a fill of 0.75 and "75%"; the int cast truncates, so
        // 2 of 3 shows "66%".
        textProgessSteps.text = SPInfo.CurrentBuildSteps + "/" + SPInfo.MaxBuildSteps;
        imageProgress.fillAmount = (float)SPInfo.CurrentBuildSteps / (float)SPInfo.MaxBuildSteps;
        textProgessValue.text = (int)(((float)SPInfo.CurrentBuildSteps / (float)SPInfo.MaxBuildSteps) * 100) + "%";

        ReInitSlots();
    }

    void ReInitSlots()
    {
        // Every pooled slot is hidden first, so slots left from a module with more requirements
        // don't stay visible.
        foreach(UIItemSlotPanelScript uiItemSlotPanelScript in uiSlots)
        {
            uiItemSlotPanelScript.gameObject.SetActive(false);
        }

        for (int i=0;i<SPInfo.BCIB.BCIBSlots.Count;i++)
        {
            // Slot i reuses the pooled panel at that position and creates a copy under
            // parentUiSlot only once the pool runs out; five requirements with three pooled panels
            // create two.
            UIItemSlotPanelScript uiItemSlotPanelScript = (i<uiSlots.Count)?  uiSlots[i] :UITools.CreateAndLinkPanelPrefab<UIItemSlotPanelScript>(prefabUISlot, parentUiSlot, uiSlots);
            uiItemSlotPanelScript.gameObject.SetActive(true);
            uiItemSlotPanelScript.ReInitWithCount(SPInfo.BCIB.BCIBSlots[i].ItemUnitResource, SPInfo.BCIB.BCIBSlots[i].RequiredCount);
        }

    }




    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
