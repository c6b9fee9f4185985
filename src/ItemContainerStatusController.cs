/*
 * Tracks health, combat layering and burn visuals for an item container. Init stores the container
 * as ReferencedObject and, when its slot holds an item unit that is not null or zero, copies that
 * item's max health and, for active combat targets, moves the object and its hit listener onto the
 * combat layer. Save and Load carry CurrentHealth through SaveItemContainer, and Init should run
 * before Load so MaxHealth is set. The overrides take their terrain block, aim point and defence
 * info from the referenced container.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ItemContainerStatusController : StatusController
{
    public object LinkedAttackObject;
    public bool IsCombatObject = false;
    public bool IsExploded = false;

    public ItemContainerStatusController()
    {

    }

    public void Init(ItemContainer itemContainer)
    {
        // ReferencedObject is stored before the combat setup, so the overrides that cast it can
        // rely on it afterwards.
        ReferencedObject = itemContainer;

        TrySetupCombatLayer(itemContainer);
    }

    public override TerrainBlock GetTerrainBlockOfStatusController()
    {
        return ((ItemContainer)ReferencedObject).TerrainBlock;
    }

    private void TrySetupCombatLayer(ItemContainer itemContainer)
    {
        // An empty slot or missing item unit leaves the health values and layer unchanged.
        if (itemContainer == null || itemContainer.ItemSlot == null || itemContainer.ItemSlot.ItemUnit.IsNullOrZero())
        {
            return;
        }

        MaxHealth = itemContainer.ItemSlot.ItemUnit.Item.PSIResourceStatus.MaxHealth;
        CurrentHealth = itemContainer.ItemContainerStatusController.MaxHealth;

        // Setup Combat System 
        if (itemContainer.ItemSlot.ItemUnit.Item.PSIResourceStatus.IsActiveCombatTarget)
        {
            // Place Into Layer For Combat
            gameObject.layer = Settings.LAYER_ITEMS_COMBAT;
            IsCombatObject = true;

            // If ItemHitListener Present, Set It Up, Too
            if (itemContainer.ItemHitListener != null
                && itemContainer.ItemContainerStatusController.StatusControllerHitListeners.Count == 0)
            {
                itemContainer.ItemHitListener.gameObject.layer = Settings.LAYER_ITEMS_COMBAT;
                itemContainer.ItemHitListener.IsCombatObject = true;

                StatusControllerHitListener statusControllerHitListener = itemContainer.ItemHitListener.gameObject.AddComponent<StatusControllerHitListener>();
                statusControllerHitListener.StatusController = itemContainer.ItemContainerStatusController;

                itemContainer.ItemContainerStatusController.StatusControllerHitListeners.Add(statusControllerHitListener);
            }
        }
    }

    public void Save(SaveItemContainer save)
    {
        save.CurrentHealth = CurrentHealth;
    }

    public void Load(SaveItemContainer save)
    {
        CurrentHealth = save.CurrentHealth;

        // A saved health of zero counts as unset and is restored to full, so a save with 0 loads
        // at MaxHealth rather than at zero.
        if (CurrentHealth == 0)
        {
            CurrentHealth = MaxHealth;
        }
    }

    public override Vector3 GetAimMiddlePosition()
    {
        if (IsCombatObject)
        {
            // Combat objects aim 0.2 units above the transform origin, not at the base position.
            return transform.position + new Vector3(0f, 0.2f, 0f);
        }

        return base.GetAimMiddlePosition();
    }

    public override PSIItemDefenceInfo GetItemDefenceInfo()
    {
        ItemContainer itemContainer = ReferencedObject as ItemContainer;

        if (itemContainer != null)
        {
            return itemContainer.ItemSlot.ItemUnit.Item.PSIItemDefenceInfo;
        }
        else
        {
            return base.GetItemDefenceInfo();
        }
    }

    public void BurnItemContainerStatusController(float burnValue)
    {
        ItemContainer itemContainer = ReferencedObject as ItemContainer;

        if (itemContainer == null || itemContainer.ItemHitListener == null)
        {
            return;
        }

        EnvironmentManager.EnvironmentItemContainerMaterialInfo buildingInfo = EnvironmentManager.GetEICMI(itemContainer.ItemSlot.ItemUnit.Item);

        if (buildingInfo == null)
        {
            return;
        }

        // A positive burnValue switches both materials to the burned set, and zero or below
        // restores the normal set; without a hit listener or material info nothing changes.
        if (burnValue > 0)
        {
            itemContainer.ItemHitListener.SetMaterialBurned(buildingInfo.MaterialB);
            itemContainer.ItemHitListener.SetMaterialBurned2(buildingInfo.MaterialB2);
        }
        else
        {
            itemContainer.ItemHitListener.SetMaterialNormal(buildingInfo.MaterialN);
            itemContainer.ItemHitListener.SetMaterialNormal2(buildingInfo.MaterialN2);
        }
    }
}
