/*
 * One block-sized cell of a planting zone, linking the owning zone, its terrain block and any
 * plant growing there, and carrying an NPC work lock plus a network-synced progress controller.
 * Lock state comes from two sources: this slot's own lock and the plant's zone-slot request lock.
 * IsLocked tests the slot lock first, while GetLockedObject prefers the plant's lock object when
 * both are held. Owner checks are answered by the owning zone's network identity.
 */
using UnityEngine;

public class TerrainZonePlantSlot : TerrainZoneSlot
{
    public TerrainZonePlants TerrainZonePlants;

    public TerrainBlock TerrainBlock;

    public TerrainPlant TerrainPlant;
    public TProgressLock ProgressLockInNpcProgress = new TProgressLock();

    public NTProgressController NTProgressController = new NTProgressController();

    /// <summary>
    /// A slot can only be prepared while no plant stands on its block.
    /// </summary>
    public bool IsPrepareValid()
    {
        if (TerrainPlant == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only raises the flag; unlinking the plant and removal from the zone's dictionary are done by
    /// TerrainZonePlants.DestroyTerrainZoneSlot.
    /// </summary>
    public void DestroyTerrainZonePlantSlot()
    {
        IsDestroyed = true;
    }

    public void SetLockedNT(object referencedObject, bool isLocked, int ownerID)
    {
        ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLocked, ownerID);
    }

    public bool IsLockedTerrainPlantRequest()
    {
        return ProgressLockInNpcProgress.IsLocked();
    }

    public object GetLockObjectTerrainPlantRequest()
    {
        return ProgressLockInNpcProgress.GetReferencedObject();
    }

    /// <summary>
    /// Plant lock wins over the slot lock; returns null when neither is held.
    /// </summary>
    public object GetLockedObject()
    {
        if ((TerrainPlant != null) && (TerrainPlant.IsLockedTerrainZoneSlotRequest()))
        {
            return TerrainPlant.GetLockObjectTerrainZoneSlotRequest();
        }
        else if (ProgressLockInNpcProgress.IsLocked())
        {
            return ProgressLockInNpcProgress.GetReferencedObject();
        }
        else
        {
            return null;
        }
    }

    public bool IsLocked()
    {
        if (ProgressLockInNpcProgress.IsLocked())
        {
            return true;
        }
        else if ((TerrainPlant != null) && (TerrainPlant.IsLockedTerrainZoneSlotRequest()))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A slot with no zone accepts any owner ID.
    /// </summary>
    public bool CheckOwnerIDValid(int ownerID)
    {
        if (TerrainZonePlants == null)
        {
            return true;
        }

        return (TerrainZonePlants.NTIdentity.OwnerID == ownerID);
    }

    /// <summary>
    /// Returns -1 when the slot has no zone.
    /// </summary>
    public int GetTerrainZoneOwnerID()
    {
        if (TerrainZonePlants == null)
        {
            return -1;
        }

        return TerrainZonePlants.NTIdentity.OwnerID;
    }
}
