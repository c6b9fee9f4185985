/*
 * Carries an item's info blocks and hands them to an ItemBuildComponent. Convert assigns this
 * instance's blocks to the item unchanged. CombineAndConvert builds new build info, status and
 * room info whose numbers are the sums of this instance and psi. It also merges both required-item
 * lists by IDItem. The fail, defence, fire and burn infos come from this instance only.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;


public class PSIMatInfos
{
    // BuildComponentItem infos
    public PSIBuildInfo PSIBuildInfo;
    public PSIBuildFailInfo PSIBuildFailInfo;
    public PSIBuildStatus PSIBuildStatus;
    public PSIBuildRoomInfo PSIBuildRoomInfo;
    public PSIItemDefenceInfo PSIItemDefenceInfo;
    public PSIFireBurnInfo PSIFireBurnInfo;
    public PSIBCMBurnInfo PSIBCMBurnInfo;

    public PSIMatInfos()
    {
        
    }

    public void Convert(ItemBuildComponent iNew)
    {
        iNew.PSIBuildInfo = PSIBuildInfo;
        iNew.PSIBuildFailInfo = PSIBuildFailInfo;
        iNew.PSIBuildStatus = PSIBuildStatus;
        iNew.PSIBuildRoomInfo = PSIBuildRoomInfo;
        iNew.PSIItemDefenceInfo = PSIItemDefenceInfo;
        iNew.PSIFireBurnInfo = PSIFireBurnInfo;
        iNew.PSIBCMBurnInfo = PSIBCMBurnInfo;
      }

    public void CombineAndConvert(ItemBuildComponent iNew, PSIMatInfos psi)
    {
        iNew.PSIBuildInfo = new PSIBuildInfo{BuildTime = PSIBuildInfo.BuildTime + psi.PSIBuildInfo.BuildTime,
                                             SkillValue = PSIBuildInfo.SkillValue + psi.PSIBuildInfo.SkillValue,
                                             RequiredItemUnits = new List<PSIItemUnit>()};
        // This side's units are copied with GetCopy first, so the counts added below change only
        // the new list's entries.
        for (int i = 0; i < PSIBuildInfo.RequiredItemUnits.Count; i++)
        {
            iNew.PSIBuildInfo.RequiredItemUnits.Add(PSIBuildInfo.RequiredItemUnits[i].GetCopy());
        }
        // Merge example: this side needs 3 of item A and psi needs 2 of A and 1 of B, giving A:5
        // and B:1. Only the first entry with a matching IDItem is increased, so duplicate IDs
        // already on this side stay separate.
        for (int i = 0; i < psi.PSIBuildInfo.RequiredItemUnits.Count; i++)
        {
            bool found = false;
            for (int j = 0; j < iNew.PSIBuildInfo.RequiredItemUnits.Count; j++)
            {
                if (iNew.PSIBuildInfo.RequiredItemUnits[j].IDItem == psi.PSIBuildInfo.RequiredItemUnits[i].IDItem)
                {
                    iNew.PSIBuildInfo.RequiredItemUnits[j].Count += psi.PSIBuildInfo.RequiredItemUnits[i].Count;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                iNew.PSIBuildInfo.RequiredItemUnits.Add(psi.PSIBuildInfo.RequiredItemUnits[i].GetCopy());
            }
        }

        // psi's fail, defence, fire and burn infos are ignored; only this instance's are used.
        iNew.PSIBuildFailInfo = PSIBuildFailInfo;
        iNew.PSIBuildStatus = new PSIBuildStatus
        {
            Health = PSIBuildStatus.Health + psi.PSIBuildStatus.Health,
            AimPosition = PSIBuildStatus.AimPosition
        };
        iNew.PSIBuildRoomInfo = new PSIBuildRoomInfo
        {
            BeautyFactor = PSIBuildRoomInfo.BeautyFactor + psi.PSIBuildRoomInfo.BeautyFactor
        };
        iNew.PSIItemDefenceInfo = PSIItemDefenceInfo;
        iNew.PSIFireBurnInfo = PSIFireBurnInfo;
        iNew.PSIBCMBurnInfo = PSIBCMBurnInfo;
    }

   
}
