/*
 * ItemSE subtype for bleeding, with a recover factor that defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEBleeding : ItemSE {

    [SerializeField]
    public float RecoverFactor = 1;

    public ItemSEBleeding() {
    }
}
