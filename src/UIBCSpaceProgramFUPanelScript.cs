/*
 * Shows refuel progress for a space program: the current units across the BCIB against its
 * maximum, with the fuel items split into two slot lists. ReInitSlots scans the same BCIB slots
 * twice. The first pass keeps items for which IsItemTruster holds, in uiSlotsT under
 * parentUiSlotT; the second keeps those for which IsItemSupply holds, in uiSlotsS under
 * parentUiSlotS. Init hides the template and the panel, and ReInit stores the component and info,
 * then refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UIBCSpaceProgramFUPanelScript : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI textProgessSteps;
    [SerializeField]
    public TextMeshProUGUI textProgessValue;
    [SerializeField]
    public Image imageProgress;

    /// <summary>
    /// Pools for the two lists; both take copies of the one template but are parented under
    /// different transforms.
    /// </summary>
    [SerializeField]
    List<UIItemSlotPanelScript> uiSlotsT = new List<UIItemSlotPanelScript>();
    [SerializeField]
    List<UIItemSlotPanelScript> uiSlotsS = new List<UIItemSlotPanelScript>();
    [SerializeField]
    GameObject prefabUISlot;
    [SerializeField]
    Transform parentUiSlotT;
    [SerializeField]
    Transform parentUiSlotS;

    public BuildComponentSpaceProgram BuildComponent;
    public BuildComponentSpaceProgram.SPRefuelInfo SPInfo;

    public void Init()
    {
        prefabUISlot.SetActive(false);
        SetNull();
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent, BuildComponentSpaceProgram.SPRefuelInfo spInfo)
    {
        gameObject.SetActive(true);

        this.BuildComponent = buildComponent;
        this.SPInfo = spInfo;

        ReInit();
    }

    void ReInit()
    {
        // Example: 30 of 120 units gives "30/120", a fill of 0.25 and "25%"; truncation makes 1 of
        // 3 show "33%".
        int total = SPInfo.BCIB.GetCurrentUnitsAll();
        int max = SPInfo.BCIB.GetMaxUnitsAll();
        textProgessSteps.text = total + "/" + max;
        imageProgress.fillAmount = (float)total / (float)max;
        textProgessValue.text = (int)(((float)total / (float)max) * 100) + "%";

        ReInitSlots();
    }

    void ReInitSlots()
    {
        // Both pools are hidden before refilling, so leftovers from a previous refresh don't
        // remain visible.
        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiSlotsS)
        {
            uiItemSlotPanelScript.gameObject.SetActive(false);
        }

        foreach (UIItemSlotPanelScript uiItemSlotPanelScript in uiSlotsT)
        {
            uiItemSlotPanelScript.gameObject.SetActive(false);
        }

        {
            // index counts only matching slots, so when BCIB slots 0 and 1 are skipped, slot 2
            // fills pool position 0.
            int index = 0;
            for (int i = 0; i < SPInfo.BCIB.BCIBSlots.Count; i++)
            {
                if (!SPInfo.IsItemTruster(SPInfo.BCIB.BCIBSlots[i].ItemUnitResource.Item)) continue;

                UIItemSlotPanelScript uiItemSlotPanelScript = (index < uiSlotsT.Count) ? uiSlotsT[index] : UITools.CreateAndLinkPanelPrefab<UIItemSlotPanelScript>(prefabUISlot, parentUiSlotT, uiSlotsT);
                uiItemSlotPanelScript.gameObject.SetActive(true);
                uiItemSlotPanelScript.ReInitWithCount(SPInfo.BCIB.BCIBSlots[i].ItemUnitResource, SPInfo.BCIB.BCIBSlots[i].RequiredCount);

                index++;
            }
        }

        {
            int index = 0;
            for (int i = 0; i < SPInfo.BCIB.BCIBSlots.Count; i++)
            {
                // The two passes are independent, so an item passing both checks appears in both
                // lists and one passing neither appears in none.
                if (!SPInfo.IsItemSupply(SPInfo.BCIB.BCIBSlots[i].ItemUnitResource.Item)) continue;

                UIItemSlotPanelScript uiItemSlotPanelScript = (index < uiSlotsS.Count) ? uiSlotsS[index] : UITools.CreateAndLinkPanelPrefab<UIItemSlotPanelScript>(prefabUISlot, parentUiSlotS, uiSlotsS);
                uiItemSlotPanelScript.gameObject.SetActive(true);
                uiItemSlotPanelScript.ReInitWithCount(SPInfo.BCIB.BCIBSlots[i].ItemUnitResource, SPInfo.BCIB.BCIBSlots[i].RequiredCount);

                index++;
            }

        }

    }




    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
