/*
 * Pairs a list of SMIDs with a Vector2 range that defaults to 0..1; the constructor allocates the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class ItemSEMoodInfluenceInfo  {
    public List<int> SMIDs ;
    public Vector2 Range;

    public ItemSEMoodInfluenceInfo()
    {
        Range = new Vector2(0, 1f);
        SMIDs = new List<int>();
    }
}
