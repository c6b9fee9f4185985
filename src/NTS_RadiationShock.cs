/*
 * Radiation shock payload, plus the splitting that keeps each network message small. GetSplitList
 * cuts the single-info array into packs of at most SPLIT_COUNT entries. Every pack repeats the
 * timestamp and type and gets its own GetCopy of the power-state changes, and only the final pack
 * is flagged IsLast. The returned list is one static instance that is cleared on every call, so
 * callers must finish with it before splitting again.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_RadiationShock
{
    public long TimeStamp;
    public byte Type;
    public NTS_RadiationShockSingleInfo[] NTS_RadiationShockSingleInfos;
    public bool IsLast;
    public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
    const int SPLIT_COUNT = 50;



    public static List<NTS_RadiationShock> GetSplitList(NTS_RadiationShock nts)
    {
        ntsTerrainPlantIDs.Clear();
        // Ceiling division. With 120 infos, 119/50+1 = 3 packs of 50, 50 and 20. An empty array
        // gives -1/50+1 = 1, so one empty pack is still produced and marked IsLast.
        int AmountPacks = (nts.NTS_RadiationShockSingleInfos.Length - 1) / SPLIT_COUNT + 1;
        int index = 0;
        for (int i = 0; i < AmountPacks; i++)
        {
            NTS_RadiationShock ntsx = new NTS_RadiationShock();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_RadiationShockSingleInfos.Length - index);
            ntsx.TimeStamp = nts.TimeStamp;
            ntsx.Type = nts.Type;
            ntsx.NTS_RadiationShockSingleInfos = new NTS_RadiationShockSingleInfo[count];
            ntsx.NTS_PowerSystemStateChanges = nts.NTS_PowerSystemStateChanges.GetCopy();
            for (int o = 0; o < count; o++)
            {
                ntsx.NTS_RadiationShockSingleInfos[o] = nts.NTS_RadiationShockSingleInfos[index];
                index++;
            }
            if (i == AmountPacks - 1)
            {
                ntsx.IsLast = true;
            }
            ntsTerrainPlantIDs.Add(ntsx);
        }
        return ntsTerrainPlantIDs;
    }

    public static bool IsToSplit(NTS_DestroyByNTIdentidyIDs nts)
    {
        return nts.NTIdentidyIDs.Length - 1 > SPLIT_COUNT;
    }
    static List<NTS_RadiationShock> ntsTerrainPlantIDs = new List<NTS_RadiationShock>();
}
