/*
 * Base component for the effects of a BCM. It holds the shared in-use flag and defines virtual
 * hooks that the effects override; every default body is empty except SetInUse, which stores the
 * flag. Derived effects call the non-virtual Load and Save with their own save object cast to the
 * base type, so that IsInUse is carried.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectBase : MonoBehaviour
{
    [SerializeField]
    public int LinkedID;
    public bool IsInUse;

    [SerializeField]
    public List<USE_TYPE> UseTypes = new List<USE_TYPE>();
    /// <summary>
    /// Defaults to -1; BCMEffectRenderers compares it with the ID of the item in the slot.
    /// </summary>
    [SerializeField]
    public int FindID = -1;

    public enum USE_TYPE
    {
        FUEL_CONSUMER,
        POWER_GENERATOR,
        POWER_CONSUMER,
        COLONIST_IN_USE,
        COLONIST_IN_USE_ITEMSLOT,
        COLONIST_TRIGGER,
        COMPONENT_IN_USE,
        TOOL_MESH,
        PCV_IF_FV,
        IGNORE,
        COLONIST_IN_USE_CRAFTJOB_ITEMID,
        LINKED_ID
    }

    #region Init
    public virtual void Init(BCM bcm)
    {
        
    }

    #endregion Init
    #region Load and Save

    public void Load(SaveBCMEffectBase save)
    {
        this.IsInUse = save.IsInUse;
    }

    public void Save(SaveBCMEffectBase save)
    {
        save.IsInUse = this.IsInUse;
    }

    #endregion Load and Save
    #region Update

    public virtual void SetInUse(bool isInUse)
    {
        IsInUse = isInUse;
    }
    public virtual void SetOnBCIItemChange(ItemUnitResource itemUnit)
    {

    }
    public virtual void Trigger()
    {

    }

    public virtual void SetVisible(bool isVisible)
    {
    }

    public virtual void SetSpeed(float speed)
    {
    }
    #endregion Update
    #region Destroy

    public virtual void DestroyAll()
    {
        
    }

    #endregion Destroy
}
