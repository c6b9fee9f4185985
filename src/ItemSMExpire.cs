/*
 * ItemSM subtype with an expire time of 600 by default, a reset-on-trigger flag and an unlimited
 * default stack cap.
 */
using UnityEngine;

[System.Serializable]
public class ItemSMExpire : ItemSM {

    public bool IsResetOnTrigger = false;
    public float TimeExpire = 600f;
    public int MaxStackCount = int.MaxValue;
    public ItemSMExpire() { }
}
