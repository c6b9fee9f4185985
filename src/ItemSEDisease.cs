/*
 * ItemSE subtype for disease that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEDisease : ItemSE  {
    public ItemSEDisease() {
    }
}
