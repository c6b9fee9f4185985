/*
 * ItemFR subtype that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemFRSpecial : ItemFR
{

    public ItemFRSpecial() {
    }
}
