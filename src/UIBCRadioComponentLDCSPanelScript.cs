/*
 * Lists one slot for each spaceship in AIEndEventManager.AIEndEventSpaceShipInfos for a radio
 * component. The slots are filled only when the component has valid power and its effect type
 * controller reports it as functional; otherwise every slot is hidden. Slots are pooled in uiSlots
 * and reused by index. Update refreshes every pooled slot each frame, hidden slots included, while
 * this panel is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBCRadioComponentLDCSPanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private Transform parentSlot;

    private List<UIBCRadioComponentLDCSSlotPanelScript> uiSlots = new List<UIBCRadioComponentLDCSSlotPanelScript>();

    public void Init()
    {
        prefabSlot.gameObject.SetActive(value: false);
    }

    public void ReInit(BuildComponentRadioComponent buildComponent)
    {
        // A null component leaves the slots as they were.
        if (!(buildComponent == null))
        {
            if (!buildComponent.BCM.IsPowerValid() || !buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
            {
                ReInitSlotsNull();
            }
            else
            {
                ReInitSlots();
            }
        }
    }

    public void UpdatePanel()
    {
    }

    public void ReInitSlots()
    {
        foreach (UIBCRadioComponentLDCSSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(value: false);
        }
        for (int i = 0; i < AIEndEventManager.AIEndEventSpaceShipInfos.Count; i++)
        {
            // Reuses the pooled slot at this index, or creates one from the prefab and adds it to
            // uiSlots when the pool is too short.
            UIBCRadioComponentLDCSSlotPanelScript uIBCRadioComponentLDCSSlotPanelScript = (i < uiSlots.Count) ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
            uIBCRadioComponentLDCSSlotPanelScript.gameObject.SetActive(value: true);
            uIBCRadioComponentLDCSSlotPanelScript.ReInit(AIEndEventManager.AIEndEventSpaceShipInfos[i]);
        }
    }

    public void ReInitSlotsNull()
    {
        foreach (UIBCRadioComponentLDCSSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(value: false);
        }
    }

    private void Update()
    {
        // Runs on every pooled slot, hidden ones too, so each slot must have received a spaceship
        // info through ReInit.
        foreach (UIBCRadioComponentLDCSSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.UpdateValues();
        }
    }

    public void SetNull()
    {
    }
}
