/*
 * Abstract serializable base for item definitions, wrapping a PSIItem record with menu sort keys
 * and search fields.
 */
using UnityEngine;

[System.Serializable]
public abstract class Item
{
    [SerializeField]
    public PSIItem PSIItem;

    public bool SEARCH_IsPriority = false;
    [SerializeField]
    public PSISortInfo PSISortInfo = new PSISortInfo();

    /// <summary>
    /// Starts at float.MaxValue, which is larger than any finite distance.
    /// </summary>
    public float SEARCH_MinDist = float.MaxValue;

    protected Item() {
    }
    /// <summary>
    /// Returns "Unknown" for a null item instead of throwing.
    /// </summary>
    public static string GetNameOfItem(Item item) {
        return item != null ? item.PSIItem.Title : "Unknown";
    }

    public bool IsCurrency() {
        // True only when the item's ID equals Settings.ITEMID_CURRENCY.
        return PSIItem.ID == Settings.ITEMID_CURRENCY;
    }
}

[System.Serializable]
public class PSISortInfo {
    public float SortResourceOverview;
    public float SortBuildMenu;
    public float SortPriorityMenuBuild;
}
