/*
 * Manages the seats of a table. Each slot lists indices into its component's NPC job actions, of
 * which the first four are read, and a progress lock marks a slot as taken. TryGetValidTableSlot
 * picks the nearest free, reachable seat for a mover; other methods count slots whose blocks are
 * navigable, report which creatures hold slots, and toggle per-slot food objects. Init must bind
 * the owning BuildComponent before any lookup, because indices are resolved through its build
 * result info.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TableSlotController
{
    public BuildComponent BuildComponent;
    [SerializeField]
    public List<TableNpcSlot> TableNpcSlots = new List<TableNpcSlot>();

    public void Init(BuildComponent buildComponent)
    {
        this.BuildComponent = buildComponent;
    }

    [System.Serializable]
    public class TableNpcSlot
    {
        [SerializeField]
        public Transform TransformWorkPoint;
        [SerializeField]
        public List<int> NpcJobActionDoIndices;

        public TProgressLock ProgressLockInNpcProgress = new TProgressLock();
        public int LinkedObject = -1;

        public GameObject goFood;

        public void SetVisible(bool isVisisble)
        {
            if (goFood == null)
            {
                return;
            }
            goFood.gameObject.SetActive(isVisisble);
        }
    }

    

    /// <summary>
    /// Builds a TableSlotInfo whose IsValid stays false when no free seat is reachable.
    /// AllSeatsUsed is true only when every slot is locked, and also for a table with no slots.
    /// </summary>
    public TableSlotInfo TryGetValidTableSlot(MoveController moveController)
    {

        bool allSeatsUsed = true;
        for (int i = 0; i < TableNpcSlots.Count; i++)
        {
            if (!TableNpcSlots[i].ProgressLockInNpcProgress.IsLocked())
            {
                allSeatsUsed = false;
            }
        }



        TableSlotInfo tableSlotInfo = new TableSlotInfo();
        tableSlotInfo.AllSeatsUsed = allSeatsUsed;
        // Pass i considers the i-th job action of each free slot that has one: with slots holding
        // [3,7] and [5], pass 0 ranks actions 3 and 5 and pass 1 ranks only 7.
        for (int i = 0; i < 4; i++)
        {
            // The search list is shared, so it is cleared before each pass and once more before
            // returning.
            TDistanceSearch.Clear();
            for (int j = 0; j < TableNpcSlots.Count; j++)
            {
                if (TableNpcSlots[j].NpcJobActionDoIndices.Count <= i)
                {
                    continue;
                }
                if (TableNpcSlots[j].ProgressLockInNpcProgress.IsLocked())
                {
                    continue;
                }
                TerrainBlocKNpcJobAction tbnja = BuildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[TableNpcSlots[j].NpcJobActionDoIndices[i]];
                // CheckIndex records the slot index on the job action so the sorted result can be
                // mapped back to its slot.
                tbnja.CheckIndex = j;
                TDistanceSearch.Add(tbnja, TF.GetTerrainBlockGlobalPosition(tbnja.TerrainBlock), 0);
            }
            // Sorted by 3D distance from the mover; in each pass, the first candidate with a valid
            // terrain path is taken.
            TDistanceSearch.SearchSL(moveController.transform.position, TDistanceSearch.MODE.SEARCH_3D, false);
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlocKNpcJobAction tbnja = (TDistanceSearch.TDistanceMembers[j].ReferencedObject as TerrainBlocKNpcJobAction);
                if (tbnja != null && TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), tbnja.TerrainBlock, moveController.TPNL))
                {
                    tableSlotInfo.SlotIndex = tbnja.CheckIndex;
                    tableSlotInfo.TerrainBlock = tbnja.TerrainBlock;
                    // The stored value is the yaw in degrees of looking along the job action's end
                    // direction.
                    tableSlotInfo.EndRotation = Quaternion.LookRotation(tbnja.EndRotation, Vector3.up).eulerAngles.y;
                    tableSlotInfo.IsValid = true;
                    tableSlotInfo.BuildComponent = this.BuildComponent;
                    break;
                }
            }

        }
        TDistanceSearch.Clear();
        return tableSlotInfo;
    }

    public int GetValidTableSlotCount()
    {
        int amount = 0;
        for (int i = 0; i < TableNpcSlots.Count; i++)
        {
            if (CheckTableSlotValid(TableNpcSlots[i]))
            {
                amount++;
            }
        }
        return amount;
    }

    /// <summary>
    /// A slot is valid if any of its first four job-action blocks has a nav level; a slot with no
    /// indices is invalid.
    /// </summary>
    public bool CheckTableSlotValid(TableNpcSlot tableNpcSlot)
    {
        for (int i = 0; i < 4; i++)
        {
            if (tableNpcSlot.NpcJobActionDoIndices.Count <= i)
            {
                continue;
            }
            TerrainBlocKNpcJobAction tbnja = BuildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[tableNpcSlot.NpcJobActionDoIndices[i]];
            if (tbnja.TerrainBlock.TerrainNavLevel != null)
            {
                return true;
            }
        }
        return false;
    }

    public void ResetTransparency(BuildComponent b)
    {
        foreach (TableNpcSlot tns in TableNpcSlots)
        {
            tns.SetVisible(b.BuildComponentTransparentConroller.IsVisible);
        }
    }

    public struct TableSlotInfo
    {
        public bool IsValid;
        public int SlotIndex;
        public TerrainBlock TerrainBlock;
        public float EndRotation;
        public BuildComponent BuildComponent;
        public bool AllSeatsUsed;
    }

    /// <summary>
    /// Only locks held by a Creature count; other referenced objects are ignored.
    /// </summary>
    public bool CheckIfAIPlayerInUse(int aiPlayerID)
    {
        foreach(TableNpcSlot tableNpcSlot in TableNpcSlots)
        {
            if (tableNpcSlot.ProgressLockInNpcProgress.IsLocked())
            {
                if (tableNpcSlot.ProgressLockInNpcProgress.GetReferencedObject() is Creature)
                {
                    if ((tableNpcSlot.ProgressLockInNpcProgress.GetReferencedObject() as Creature).NTIdentity.OwnerID == aiPlayerID)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool CheckIfInUseAnyone()
    {
        foreach (TableNpcSlot tableNpcSlot in TableNpcSlots)
        {
            if (tableNpcSlot.ProgressLockInNpcProgress.IsLocked())
            {
                if (tableNpcSlot.ProgressLockInNpcProgress.GetReferencedObject() is Creature)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// One static list is reused by every table, and each call clears it, so a caller that keeps
    /// the result must copy it before the next call.
    /// </summary>
    static List<Creature> creaturesLinked = new List<Creature>();
    public List<Creature> GetLinkedCreaturesSL()
    {
        creaturesLinked.Clear();
        foreach (TableNpcSlot tableNpcSlot in TableNpcSlots)
        {
            if (tableNpcSlot.ProgressLockInNpcProgress.IsLocked())
            {
                if (tableNpcSlot.ProgressLockInNpcProgress.GetReferencedObject() is Creature)
                {
                    creaturesLinked.Add((tableNpcSlot.ProgressLockInNpcProgress.GetReferencedObject() as Creature));
                }
            }
        }
        return creaturesLinked;
    }
}
