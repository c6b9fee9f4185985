/*
 * ItemSR subtype with flags for showing the action 0 and action 1 traits.
 */
using UnityEngine;

[System.Serializable]
public class ItemSRSpecial : ItemSR
{
    public bool IsShowAction0Trait;
    public bool IsShowAction1Trait;

    public ItemSRSpecial() { }
}
