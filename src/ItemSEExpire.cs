/*
 * ItemSE subtype holding maximum recover time, value and damage.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEExpire : ItemSE {

    public float MaxTimeRecover;
    public float MaxValue;
    public float MaxDamage;

    public ItemSEExpire() { }
}
