/*
 * ItemSR subtype with an expire time of 360 by default, a reset-on-trigger flag and an unlimited
 * default stack cap.
 */
using UnityEngine;

[System.Serializable]
public class ItemSRExpire : ItemSR {
    public bool IsResetOnTrigger = false; 
    public float TimeExpire = 360f;
    public int MaxStackCount = int.MaxValue;

    public ItemSRExpire() { }
}
