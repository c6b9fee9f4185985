/*
 * ItemFR subtype with an expire time of 600 by default, a reset-on-trigger flag and a stack cap
 * that is unlimited by default.
 */
using UnityEngine;

[System.Serializable]
public class ItemFRExpire : ItemFR
{
    public bool IsResetOnTrigger = false;
    public float TimeExpire = 600f;
    public int MaxStackCount = int.MaxValue;
    public ItemFRExpire() { }
}
