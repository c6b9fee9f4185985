/*
 * ItemSE subtype carrying a list of NpcAttributeInfo entries, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSESpecial : ItemSE {

    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();

    public ItemSESpecial() {
    }
}
