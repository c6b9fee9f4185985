/*
 * Pooled holder for a group of relationship entries, their summed value and their largest expiry
 * time; Clear resets all of it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class SRInfoStruct : TPoolMember
{
    public ItemSR ItemSR;
    public List<SRBase> SRs = new List<SRBase>();
    public int TotalRSValue;
    public float MaxTimeExpire;
    public SRInfoStruct()
    { 
    }

    public string GetName()
    {
        // Needs a non-empty SRs; the indexer throws when IsNull is true.
        return SRs[0].GetName();
    }

    public int GetTotalMood()
    {
        return TotalRSValue;
    }

    public float GetMaxTimeExpire()
    {
        return MaxTimeExpire;
    }

    public override void Clear()
    {
        ItemSR = null;
        SRs.Clear();
        TotalRSValue = 0;
        MaxTimeExpire = 0;
    }

    public bool IsNull()
    {
        return SRs.Count == 0;
    }

    public float CaluclateAlphaByExpireTime()
    {
        if (ItemSR is ItemSRExpire)
        {        
            // Only expiring items are faded: a mapped value of 0 gives 0.5 and 1 gives full 1.
            // Other items stay at 1.
            float min = MathFunctions.Map0To1(MaxTimeExpire, MAP_TIMES);
            return 0.5f + min * 0.5f;
        }
        return 1;
    }

    static Vector2 MAP_TIMES = new Vector2(180, 12 * 60);
}
