/*
 * Shows a nest build component as a slot panel for each nest unit slot, plus member counts from
 * the linked AI controller. ReInit binds the component, rebuilds the pooled slots and hides the
 * info block when the nest is abandoned. Each frame, Update refreshes every slot and the counts.
 * Init hides the slot template, so copies made from it start inactive until the slot loop enables
 * them.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;

public class UIBCNestPanelScript : MonoBehaviour
{
    public BuildComponentNest BuildComponent;
    [SerializeField] private GameObject prefabUISlot;
    [SerializeField] private Transform parentUISlot;
    [SerializeField] private TextMeshProUGUI textMembersTotal;
    [SerializeField] private TextMeshProUGUI textMembersCombatReady;
    [SerializeField] private GameObject goInfos;
    [SerializeField] private TextMeshProUGUI textAbandoned;

    /// <summary>
    /// Pool of slot panels, reused by index across ReInitSlots calls.
    /// </summary>
    private List<UIBCNestUnitSlotPanelScript> uiSlots = new List<UIBCNestUnitSlotPanelScript>();

    public void Init()
    {
        prefabUISlot.gameObject.SetActive(false);
    }
    public void ReInit(BuildComponentNest buildComponent)
    {
        BuildComponent = buildComponent;
        ReInitSlots();

        if(BuildComponent == null)
        {
            return;
        }

        // Abandoned nests hide the info block, and auto sizing of textAbandoned follows the same
        // flag.
        goInfos.SetActive(!BuildComponent.IsAbandoned);
        textAbandoned.enableAutoSizing = BuildComponent.IsAbandoned;
    }
    public void ReInitSlots()
    {
        if (BuildComponent == null)
        {
            return;
        }
        foreach (var s in uiSlots)
        {
            s.gameObject.SetActive(false);
        }
        // Reuses pooled slots by index and creates new ones past the pool. Slots beyond the unit
        // slot count stay hidden.
        for (int i = 0; i < BuildComponent.NestUnitSlots.Count; i++)
        {
            var slot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCNestUnitSlotPanelScript>(prefabUISlot, parentUISlot, uiSlots);
            slot.gameObject.SetActive(true);
            slot.ReInit(BuildComponent.NestUnitSlots[i]);
        }
        UpdatePanel();
    }
    void Update()
    {
        if (BuildComponent == null)
        {
            return;
        }
        // Refreshes every pooled slot, hidden ones included.
        foreach (var slot in uiSlots)
        {
            slot.UpdateSlot();
        }

        UpdatePanel();
    }

    private void UpdatePanel()
    {
        if (BuildComponent == null)
        {
            return;
        }

        // Three controller kinds are handled, each shown as total and ready over the nest maximum.
        // For example, 5 creatures with 3 not immobilized and a maximum of 6 give "5/6" and "3/6".
        // Any other controller leaves the texts as they were.
        if (BuildComponent.LinkedAIController is AIControllerAnimalNest)
        {
            AIControllerAnimalNest aiController = (AIControllerAnimalNest)BuildComponent.LinkedAIController;
            int maxCreatures = BuildComponent.GetMaxMembersCount();
            // Nest controllers count ready creatures with GetNotImmobilizedCreaturesAll, while
            // herd and quest controllers use GetNotImmobilizedCreatures.
            int readyCreatures = aiController.GetNotImmobilizedCreaturesAll().Count;
            
            textMembersTotal.text = aiController.Creatures.Count + "/" + maxCreatures;
            textMembersCombatReady.text = readyCreatures + "/" + maxCreatures;
        }
        else if (BuildComponent.LinkedAIController is AIControllerAnimalHerd)
        {
            AIControllerAnimalHerd aiController = (AIControllerAnimalHerd)BuildComponent.LinkedAIController;
            int maxCreatures = BuildComponent.GetMaxMembersCount();
            int readyCreatures = aiController.GetNotImmobilizedCreatures().Count;
                
            textMembersTotal.text = aiController.Creatures.Count + "/" + maxCreatures;
            textMembersCombatReady.text = readyCreatures + "/" + maxCreatures;
        }
        else if (BuildComponent.LinkedAIController is AIControllerAnimalQuest)
        {
            AIControllerAnimalQuest aiController = (AIControllerAnimalQuest)BuildComponent.LinkedAIController;
                int maxCreatures = BuildComponent.GetMaxMembersCount();
            int readyCreatures = aiController.GetNotImmobilizedCreatures().Count;
                
            textMembersTotal.text = aiController.Creatures.Count + "/" + maxCreatures;
            textMembersCombatReady.text = readyCreatures + "/" + maxCreatures;
        }
    }
}
