/*
 * Represents one sleeping place on a bed and ties it to an Npc in two separate ways. ReferencedNpc
 * holds the assignment the bed owns, and ProgressLockNpc is a lock held by the Npc that has taken
 * the slot as its current one. The bed calls Init for each slot with its list position, and
 * Destroy removes the UI panel Init created. Save and Load turn a slot into the bed's network
 * identity plus slot index and back. The static TryLink methods set or clear the lock, either from
 * the Npc's side or from the bed's side.
 */
using UnityEngine;

[System.Serializable]
public class BedNpcSlot {

    [SerializeField]
    public Transform TransformSleepPosition;

    public BuildComponentBed BuildComponent;

    public Npc ReferencedNpc;

    /// <summary>
    /// Position of this slot in the owning bed's BedSlots list, set by Init; Save and Load rely on
    /// it matching that list.
    /// </summary>
    public int Index;
    public UIIconNpcAssignedPanelScript UINpcAssignPanel;

    public TProgressLock ProgressLockNpc = new TProgressLock();


    public void Init(BuildComponentBed buildComponent, int index) {
        this.BuildComponent = buildComponent;
        this.Index = index;
        this.UINpcAssignPanel = MainManager.UIManager.UIIconsOverviewPanel.CreateUINpcAssignedPanel();
        UINpcAssignPanel.ReInit(this);
    }

    public void Destroy() {
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUINpcAssignedPanel(UINpcAssignPanel);
    }

    public bool IsLinked() {
        return ReferencedNpc != null;
    }


    /// <summary>
    /// Resolves the bed by its network identity and returns the existing slot object at the saved
    /// index instead of creating one; an unresolved bed yields null.
    /// </summary>
    public static BedNpcSlot Load(SaveBedNpcSlot save) {
        BuildComponentBed bed = NTIdentityManager.GetObjectAs<BuildComponentBed>(save.NTIdentiyIDBed);
        if (bed == null) {
            return null;
        }
        return bed.BedSlots[save.Index];
    }

    /// <summary>
    /// A null slot, or a slot without a bed, is written with bed ID -1 and Index left at its
    /// default.
    /// </summary>
    public static SaveBedNpcSlot Save(BedNpcSlot slot) {
        if (slot == null || slot.BuildComponent == null) {
            return new SaveBedNpcSlot {
                NTIdentiyIDBed = -1
            };
        }        
        return new SaveBedNpcSlot { NTIdentiyIDBed = slot.BuildComponent.NTIdentity.ID, Index = slot.Index };
    }

    /// <summary>
    /// Updates the Npc's current slot from the Npc's side. A null bed only clears BedNpcSlotCurrent
    /// and touches no lock. Linking sets the slot at slotIndex as current and locks it only if no
    /// one holds it yet, so an occupied slot keeps its existing holder.
    /// </summary>
    public static void TryLinkToBedDirect(Npc npc, BuildComponentBed BuildComponentBed,  bool isLinked, int slotIndex) {
        if (npc == null) {
            return;
        }

        if (BuildComponentBed == null) {
            npc.NpcStatusController.BedNpcSlotCurrent = null;
            return;
        }

        if (isLinked && BuildComponentBed != null) {
            
            Log.Writeln(Creature.TryGetNemeOfCreature(npc) + "SET LINKED");

            npc.NpcStatusController.BedNpcSlotCurrent = BuildComponentBed.BedSlots[slotIndex];
            if (!npc.NpcStatusController.BedNpcSlotCurrent.ProgressLockNpc.IsLocked()) {
                npc.NpcStatusController.BedNpcSlotCurrent.ProgressLockNpc.SetLockedNT(npc, true, npc.NTIdentity.OwnerID);
            }
        }
        else if(!isLinked) {
            // Unlinking with no current slot does nothing. Otherwise the lock is released, whoever
            // holds it, only while the slot's bed is not destroyed, and the current slot is
            // cleared either way.
            if (npc.NpcStatusController.BedNpcSlotCurrent == null) {
                return;
            }
            if (!BMF.IsBCDestroyed(npc.NpcStatusController.BedNpcSlotCurrent.BuildComponent)) {
                if (npc.NpcStatusController.BedNpcSlotCurrent.ProgressLockNpc.IsLocked()) {
                    npc.NpcStatusController.BedNpcSlotCurrent.ProgressLockNpc.SetLockedNT(npc, false, npc.NTIdentity.OwnerID);
                }
            }
            Log.Writeln(Creature.TryGetNemeOfCreature(npc) + "SET TO NULL");
            npc.NpcStatusController.BedNpcSlotCurrent = null;
        }
    }

    /// <summary>
    /// Sets or clears the lock from the bed's side without changing the Npc's current slot. An
    /// index past the end falls back to slot 0, so index 2 on a two-slot bed uses slot 0. Linking
    /// always locks, while unlinking releases only if this Npc holds the lock.
    /// </summary>
    public static void TryLinkToBedOutside(Npc npc, BuildComponentBed buildComponentBed, bool isLinked, int slotIndex) {
        if (npc == null || buildComponentBed == null) {
            return;
        }

        if (slotIndex >= buildComponentBed.BedSlots.Count) {
            slotIndex = 0;
        }

        if (isLinked) {
            buildComponentBed.BedSlots[slotIndex].ProgressLockNpc.SetLockedNT(npc, true, npc.NTIdentity.OwnerID);
        } else if (!isLinked && buildComponentBed.BedSlots[slotIndex].ProgressLockNpc.GetReferencedObject() == npc) {
            buildComponentBed.BedSlots[slotIndex].ProgressLockNpc.SetLockedNT(npc, false, npc.NTIdentity.OwnerID);
        }        
    }

}
