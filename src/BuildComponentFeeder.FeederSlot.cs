/*
 * Holds one feeding position: its slot index, block and facing filled by GetValidFeederSlot,
 * reserved units and a lock; only UnitsInUse persists.
 */
using System;
using UnityEngine;

[Serializable]
public class FeederSlot
{
    public int SlotIndex;

    public TerrainBlock TerrainBlock;

    public float EndRotation;

    public int UnitsInUse;

    public TProgressLock TProgressLock = new TProgressLock();

    public void Load(SaveFeederSlot save)
    {
        UnitsInUse = save.UnitsInUse;
    }

    public SaveFeederSlot Save()
    {
        var s = new SaveFeederSlot()
        {
            UnitsInUse = UnitsInUse
        };

        return s;
    }
}
