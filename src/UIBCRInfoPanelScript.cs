/*
 * Shows the repair state of a build component: repair progress, whether repair is currently
 * allowed, the items repair requires and the effects repair carries. ReInit stores the BCR and
 * opens the panel. From then on, Update refreshes everything every frame while the shift hider is
 * active. Effect rows are pooled in uiEffectSlots and created from a prefab when the pool is too
 * short. Item slots are a fixed serialized list that is filled up to its length. ButtonActionClose
 * and SetNull hide the panel but keep the stored BCR.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCRInfoPanelScript : MonoBehaviour
{

    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private TextMeshProUGUI textStatus;
    [SerializeField]
    private TextMeshProUGUI textRepairAllowed;
    [SerializeField]
    private GameObject prefabEffectSlot;
    [SerializeField]
    private Transform parentEffectSlot;
    [SerializeField]
    private CanvasGroup canvasGroupNotRepairable;

    private BCR bcr;
    [SerializeField]
    private List<UIItemSlotPanelScript> uiItemSlots = new List<UIItemSlotPanelScript>();
    [SerializeField]
    private List<UIBCRInfoEffectPanelScript> uiEffectSlots = new List<UIBCRInfoEffectPanelScript>();
    /// <summary>
    /// This is the effect count seen on the previous refresh. A change in it makes
    /// UpdateEffectSlots hide and then re-show the pooled rows.
    /// </summary>
    private int lastCount;

    //#################################################################################

    public void ReInit(BCR bcr)
    {
        uiShiftHider.SetActive(true);

        this.bcr = bcr;
        // The not-repairable overlay is set only here and not in the per-frame refresh, so it
        // reflects the state at the moment the panel was opened.
        canvasGroupNotRepairable.alpha = (bcr.IsRepairBlocked() ? 1 : 0);

        TryUpdateValues();
        UpdateStuff();
    }

    private void Update()
    {
        if (!uiShiftHider.IS_ACTIVE) { return; }
        UpdateStuff();
    }

    private void UpdateStuff()
    {
        // This guard stops a refresh before ReInit has supplied a BCR.
        if (bcr == null) { return; }

        textStatus.text = ((int)(bcr.NTProgressControllerRepair.GetProgressValue01() * 100f)) + "%";

        // There are three states. While the expiry timer runs, the remaining time is shown in the
        // invalid color. After it finishes, the answer is no until the BCIB is full, and then it
        // is yes.
        if (!bcr.NTTimerExpireRepairInvalid.IsFinished())
        {
            textRepairAllowed.text = NTTimeManager.ConvertToCoolMappedValue(bcr.NTTimerExpireRepairInvalid.GetTimeLeft());
            textRepairAllowed.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }
        else if (!bcr.BCIB.IsFull)
        {
            textRepairAllowed.text = LanguageManager.GetEntry("ui_general_no_title");
            textRepairAllowed.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            textRepairAllowed.text = LanguageManager.GetEntry("ui_general_yes_title");
            textRepairAllowed.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }

        UpdateRequiredItems();
        UpdateEffectSlots();
    }
    
    private void UpdateRequiredItems()
    {
        // Every slot is cleared first, so slots beyond the current requirement count show nothing.
        foreach (UIItemSlotPanelScript ui in uiItemSlots)
        {
            ui.SetNull();
        }

        // The loop stops at whichever list is shorter, so requirements beyond the number of slots
        // aren't shown.
        for (int i = 0; i < bcr.BCIB.BCIBSlots.Count && i < uiItemSlots.Count; i++)
        {
            uiItemSlots[i].ReInitWithCount(bcr.BCIB.BCIBSlots[i].ItemUnitResource, bcr.BCIB.BCIBSlots[i].RequiredCount);
        }
    }
    
    private void UpdateEffectSlots()
    {
        if (bcr == null) { return; }

        bool rebuilding = false;
        // For example, going from 3 effects to 2 hides all rows, then re-activates rows 0 and 1,
        // which leaves row 2 hidden.
        if (lastCount != bcr.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosRepair.Count)
        {
            rebuilding = true;
        }
        lastCount = bcr.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosRepair.Count;

        if (rebuilding)
        {
            foreach (UIBCRInfoEffectPanelScript ui in uiEffectSlots) { ui.gameObject.SetActive(false); }
        }

        for (int i = 0; i < bcr.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosRepair.Count; i++)
        {
            // Rows past the end of the pool come from the prefab helper, which is given
            // uiEffectSlots. A larger count always sets rebuilding, so newly created rows are also
            // activated below.
            UIBCRInfoEffectPanelScript ui = (i < uiEffectSlots.Count ? uiEffectSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabEffectSlot, parentEffectSlot, uiEffectSlots));
            if (rebuilding) { ui.gameObject.SetActive(true); }
            ui.ReInit(bcr.buildComponent, bcr.buildComponent.BCM.BCMEffectTypeController.BCMEffectTypeInfosRepair[i]);
        }
    }
    
    //#################################################################################

    public void TryUpdateValues()
    {
        if (bcr == null) { return; }
    }
    
    //#################################################################################
    //#################################################################################

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    //#################################################################################
    //#################################################################################
    //#################################################################################

    public void ButtonActionClose()
    {
        // Clears the selection in the main build component panel, then hides this panel.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    //#################################################################################

}
