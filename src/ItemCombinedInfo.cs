/*
 * Item subtype holding a list of integers for the items it combines.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemCombinedInfo : Item {

    public List<int> ItemsCombined = new List<int>();

    public ItemCombinedInfo() {

    }
}
