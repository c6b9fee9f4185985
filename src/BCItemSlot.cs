/*
 * Extends an item slot with a transform where the item's object is created and an optional object
 * shown or hidden with the slot. Adding fills an empty slot or sums counts, and removing subtracts
 * counts and clears at zero.
 */
using UnityEngine;
using System;

[Serializable]
public class BCItemSlot: ItemSlot
{
    [SerializeField]
    public Transform Transform;
    [SerializeField]
    public GameObject GoReplace;

    public BuildComponent BuildComponent;

    public BCItemSlot()
    {
    }

    public void Init(BuildComponent buildComponent)
    {
        BuildComponent = buildComponent;
        SetNull();
    }

    public override void SetVisible(bool isVisible)
    {
        //called when change of bc stuff or of grid
        base.SetVisible(isVisible);
        if(GoReplace != null)
        {
            GoReplace.gameObject.SetActive(isVisible);
        }
    }

    //does not work for uniqe items. for that it needs a different bcit system
    public void AddAndSet(ItemUnitResource itemUnit, bool isVisible)
    {
        // On an occupied slot the incoming item is not compared; only its count is added.
        if (ItemUnit.IsNull())
        {
            ItemUnit = itemUnit;
            CreateItemAtParent();
            SetVisible(isVisible);
        }
        else
        {
            ItemUnit.Count += itemUnit.Count;
            SetVisible(isVisible);
        }
    }

    public void CreateItemAtParent()
    {
        CreateItemGoOnBuildComponent(Transform, BuildComponent);
    }

    public void RemoveAndSet(ItemUnitResource itemUnit)
    {
        ItemUnit.Count -= itemUnit.Count;
        if (ItemUnit.IsZero())
        {
            SetNull();
        }
    }
}
