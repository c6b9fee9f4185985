/*
 * Wraps one plant slot of a planting zone as an NPC job target, so it can be checked, locked,
 * turned into a short path and round-tripped through network messages and save data. Only the
 * terrain block's network ID is stored: ConvertToNTS and Save write it, while the network
 * constructor and Load resolve it back to a TerrainBlock and ask the terrain zone manager for the
 * plant slot on that block. Every validity check here treats a missing or destroyed slot as the
 * failing case.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlantTerrainZoneTarget
{
    public TerrainZonePlantSlot TerrainZonePlantSlot;

    /// <summary>
    /// Reused buffer returned by GetPathPointsWithPreTarget; each call clears it, so a list a
    /// caller kept from an earlier call changes too.
    /// </summary>
    private List<TerrainBlock> terrainBlocksPathPoints = new List<TerrainBlock>(16);

    public PlantTerrainZoneTarget()
    {

    }

    public PlantTerrainZoneTarget(TerrainZonePlantSlot terrainZonePlantSlot)
    {
        this.TerrainZonePlantSlot = terrainZonePlantSlot;
    }

    public PlantTerrainZoneTarget(NTS_PlantTerrainZoneTarget nts)
    {
        this.TerrainZonePlantSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
    }

    /// <summary>
    /// Forwards the lock to the slot's NPC progress lock; with no slot set the call does nothing.
    /// </summary>
    public void SetLockedNT(Npc npc, bool isLocked, int ownerID)
    {
        if (TerrainZonePlantSlot != null)
        {
            TerrainZonePlantSlot.SetLockedNT(npc, isLocked, ownerID);
        }
    }

    /// <summary>
    /// Returns true when the slot is missing or destroyed, the same test as CheckClientInvalid and
    /// CheckServerInvalid.
    /// </summary>
    public bool NPC_CheckAlreadyValidServer()
    {
        if ((TerrainZonePlantSlot == null) || (TerrainZonePlantSlot.IsDestroyed))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True only when the slot and its zone exist and the zone has no allowed plant item, which is
    /// the state NTClearPlant leaves behind.
    /// </summary>
    public bool NPC_CheckAlreadyValidItemNullServer()
    {
        if ((TerrainZonePlantSlot != null) && (TerrainZonePlantSlot.TerrainZonePlants != null) && (TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed == null))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckClientInvalid()
    {
        if ((TerrainZonePlantSlot == null) || (TerrainZonePlantSlot.IsDestroyed))
        {
            return true;
        }
        return false;
    }

    public bool CheckServerInvalid()
    {
        if ((TerrainZonePlantSlot == null) || (TerrainZonePlantSlot.IsDestroyed))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns [target block, slot block], e.g. the NPC's pre-target followed by the plant slot's
    /// block. The slot must be set: a null TerrainZonePlantSlot throws here.
    /// </summary>
    public List<TerrainBlock> GetPathPointsWithPreTarget(TerrainBlock terrainBlockTarget)
    {
        terrainBlocksPathPoints.Clear();
        terrainBlocksPathPoints.Add(terrainBlockTarget);
        terrainBlocksPathPoints.Add(TerrainZonePlantSlot.TerrainBlock);
        return terrainBlocksPathPoints;
    }

    /// <summary>
    /// Sends only the slot block's network ID; the NTS constructor above resolves it back to a slot
    /// on the receiving side.
    /// </summary>
    public NTS_PlantTerrainZoneTarget ConvertToNTS()
    {
        NTS_PlantTerrainZoneTarget nts = new NTS_PlantTerrainZoneTarget()
        {
            NTIdentityTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainZonePlantSlot.TerrainBlock)
        };
        return nts;
    }

    /// <summary>
    /// Reverse of Save: resolves the saved block ID to a block, then to the zone plant slot on it.
    /// </summary>
    public void Load(SavePlantTerrainZoneTarget save)
    {
        TerrainZonePlantSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlock));
    }

    public SavePlantTerrainZoneTarget Save()
    {
        SavePlantTerrainZoneTarget save = new SavePlantTerrainZoneTarget()
        {
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainZonePlantSlot.TerrainBlock)
        };
        return save;
    }
}
