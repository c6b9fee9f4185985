using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points a job at a terrain zone item slot, found from a terrain block's network identity when
/// built from a snapshot or loaded from a save. It forwards locking to the slot, reports the slot
/// as invalid when it is null or destroyed, builds a two-point path ending at the slot's block, and
/// gives the zone item's name for messages.
/// </summary>
public class ItemContainerTerrainZoneTarget {
    public TerrainZoneItemSlot TerrainZoneItemSlot;

    private List<TerrainBlock> terrainBlocksPathPoints = new List<TerrainBlock>(16);

    public ItemContainerTerrainZoneTarget() {
    }

    public ItemContainerTerrainZoneTarget(NTS_ItemContainerTerrainZoneTarget nts) {
        TerrainZoneItemSlot = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
    }

    public void SetLockedNT(Npc npc, bool isLocked, int ownerID) {
        if (TerrainZoneItemSlot != null) {
            TerrainZoneItemSlot.SetLockedNT(npc, isLocked, ownerID);
        }
    }

    /// <summary>
    /// This and the two checks below share one rule: true when the slot is missing or destroyed.
    /// </summary>
    public bool NPC_CheckAlreadyValidServer() {
        if (TerrainZoneItemSlot == null || TerrainZoneItemSlot.IsDestroyed)
            return true;

        return false;
    }

    public bool CheckClientInvalid() {
        if (TerrainZoneItemSlot == null || TerrainZoneItemSlot.IsDestroyed)
            return true;

        return false;
    }

    public bool CheckServerInvalid() {
        if (TerrainZoneItemSlot == null || TerrainZoneItemSlot.IsDestroyed)
            return true;

        return false;
    }

    /// <summary>
    /// Reuses one buffer, cleared on every call, with the given block first and the slot's block
    /// second; the slot must be set.
    /// </summary>
    public List<TerrainBlock> GetPathPointsWithPreTarget(TerrainBlock terrainBlockTarget) {
        terrainBlocksPathPoints.Clear();
        terrainBlocksPathPoints.Add(terrainBlockTarget);
        terrainBlocksPathPoints.Add(TerrainZoneItemSlot.TerrainBlock);

        return terrainBlocksPathPoints;
    }

    public NTS_ItemContainerTerrainZoneTarget ConvertToNTS() {
        var nts = new NTS_ItemContainerTerrainZoneTarget();
        nts.NTIdentityTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainZoneItemSlot.TerrainBlock);
        return nts;
    }

    public void Load(SaveItemContainerTerrainZoneTarget save) {
        TerrainZoneItemSlot = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlock));
    }

    public SaveItemContainerTerrainZoneTarget Save() {
        var save = new SaveItemContainerTerrainZoneTarget();
        // With no slot, TerrainBlock keeps its default value in the save.
        if (TerrainZoneItemSlot != null)
            save.TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainZoneItemSlot.TerrainBlock);

        return save;
    }

    /// <summary>
    /// Returns the literal "error" when no slot is set.
    /// </summary>
    public string GetMsgString() {
        if (TerrainZoneItemSlot == null)
            return "error";
        else
            return TerrainZoneItemSlot.TerrainZoneItem.Name;
    }
}
