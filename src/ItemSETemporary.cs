/*
 * ItemSE subtype for temporary entries that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemSETemporary : ItemSE {
    public ItemSETemporary() {
    }
}
