/*
 * ItemSM subtype that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemSMExpectation : ItemSM {
    public ItemSMExpectation() {

    }
}
