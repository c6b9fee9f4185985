/*
 * A bed build component that holds its sleeping slots and a bed type, and syncs slot assignments
 * and type changes between client and server. A client request sets the isWFSV flag, and further
 * sends are refused until a server handler, a client handler or the invalid notice clears it. The
 * server validates a request, applies it through the same private routine the client handlers run,
 * and then broadcasts it. Linking keeps each Npc's BedNpcSlotLinked and the slot's ReferencedNpc
 * pointing at each other. Changes recheck Npc expectations and re-initialize the component through
 * PlayerBuildComponentController.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuildComponentBed : BuildComponent {

    public enum BED_TYPE {
        NORMAL = 0,
        GUEST = 1,
        HOSPITAL = 2,
        PRISON = 3
    }

    public enum COMFORT_TYPE {
        CHEAP = 0,
        NORMAL = 1
    }

    public enum AUTO_ASSIGN_TYPE {
        NULL = 0,
        SELF = 1,
        OTHER = 2,
        MOVE = 3
    }

    /// <summary>
    /// Set while a request sent from this instance awaits an answer; SendLinkNpc and
    /// NT_SendChangeTypeClient return early while it is true.
    /// </summary>
    private bool isWFSV;

    /// <summary>
    /// One entry per sleeping place. Network messages address slots by their index in this list,
    /// and IsDoubleBed treats exactly two entries as a double bed.
    /// </summary>
    [SerializeField]
    public List<BedNpcSlot> BedSlots = new List<BedNpcSlot>();
    public BuildBedTypeController BuildBedTypeController = new BuildBedTypeController();
    public BED_TYPE Type;
    public COMFORT_TYPE ComfortType = COMFORT_TYPE.NORMAL;

    public BuildComponentBed() {
        
    }
    /// <summary>
    /// Upper-cases the key before parsing, so "prison" gives PRISON. Any key that fails to parse,
    /// including null, which throws inside the try, falls back to NORMAL.
    /// </summary>
    public static BuildComponentBed.BED_TYPE GetBedTypeSectionByKey(string key) {
        try {
            return (BuildComponentBed.BED_TYPE)Enum.Parse(typeof(BuildComponentBed.BED_TYPE), key.ToUpperInvariant());

        }
        catch {
            return BED_TYPE.NORMAL;
        }
        
    }
    /// <summary>
    /// Gives each slot this bed and its list index and creates the slot UI panels, then applies the
    /// material for the current Type and burn state. Load calls this after restoring Type so the
    /// material matches it.
    /// </summary>
    public void InitBuildComponentBed()
    {
        for (int i = 0; i < BedSlots.Count; i++)
        {
            BedSlots[i].Init(this, i);
        }
        BuildBedTypeController.SetMaterialbyType(ItemBuildComponent as ItemBuildComponentBed, Type, BCM.BCMBurnController.IsBurned());
    }


    /// <summary>
    /// Only the bed type is written here.
    /// </summary>
    public SaveBuildComponentBed Save()
    {
        return new SaveBuildComponentBed { Type = Type };
    }
    public void Load(SaveBuildComponentBed save)
    {
        Type = save.Type;
        InitBuildComponentBed();
    }

    public void SetIsWFSV(bool isWaiting) {
        isWFSV = isWaiting;
    }
    public bool IsWFSV() {
        return isWFSV;
    }
    #region Linking to bed Client -> Server
    /// <summary>
    /// Sends a request to assign npc, or to clear the slot when npc is null, which is sent as ID
    /// -1. Local links stay unchanged here; this only sets the wait flag and re-initializes the
    /// component.
    /// </summary>
    public void SendLinkNpc(Npc npc, int slotIndex) {
        if (IsWFSV()) {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentLinkNpc nts = new NTS_BuildComponentLinkNpc();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.SlotIndex = slotIndex;
        nts.NTIdentityIDNpc = npc == null ? -1 : npc.NTIdentity.ID;
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcClient(nts);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    #endregion


    #region GLOBAL LINKING
    /// <summary>
    /// Always uses slot 0 and skips the checks in LinkNpcServer, including its refusal of prison
    /// beds.
    /// </summary>
    public void LinkAIPrisoner(Npc npc, long timeStamp ) {
        LinkNpc(npc, 0, AUTO_ASSIGN_TYPE.NULL, timeStamp);
    }

    /// <summary>
    /// Clears the prisoner's linked slot from both sides without rechecking expectations. The old
    /// bed, which is null if there was no link, is still passed to the re-init.
    /// </summary>
    public static void UnlinkAIPrisoner(Npc npc, long timeStamp)
    {
        BuildComponentBed oldBed = null;
        if (npc.NpcStatusController.BedNpcSlotLinked != null) {
            oldBed = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent;
            npc.NpcStatusController.BedNpcSlotLinked.ReferencedNpc = null;
            npc.NpcStatusController.BedNpcSlotLinked = null;
        }
        PlayerBuildComponentController.TryReInitBuildComponent(oldBed);
    }

    /// <summary>
    /// Only prison beds with at least one assigned Npc block destruction; other types never do.
    /// </summary>
    public override bool IsDestroyJobControllerBlocked() {
        if (Type == BED_TYPE.PRISON) {
            for (int i = 0; i < BedSlots.Count; i++) {
                if (BedSlots[i].ReferencedNpc != null) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same rule as for destruction: a prison bed with any assigned Npc cannot be moved.
    /// </summary>
    public override bool IsMoveComponentBlocked() {
        if (Type == BED_TYPE.PRISON) {
            for (int i = 0; i < BedSlots.Count; i++) {
                if (BedSlots[i].ReferencedNpc != null) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Server-side check of a client request. The wait flag is cleared first, so a rejected request
    /// does not leave it set. The slot index must lie within BedSlots. ID -1 clears the slot and
    /// skips the Npc checks. Otherwise the Npc must exist and not be dead, and must belong to the
    /// bed's owner, be in a love relationship with that owner or be that owner's captive; prison
    /// beds are refused. Rejection returns false with nothing changed; only success applies and
    /// broadcasts.
    /// </summary>
    public bool LinkNpcServer(NTS_BuildComponentLinkNpc nts) {
        SetIsWFSV(false);

        Npc npc = null;
        // The message is stamped with the server's game time before it is applied and broadcast.
        nts.TimeStamp = NTTimeManager.NTTimeGame;

        if (nts.SlotIndex < 0 || nts.SlotIndex >= BedSlots.Count) {
            return false;
        }

        if (nts.NTIdentityIDNpc != -1) {
            npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);

            if (npc == null) {
                return false;
            }

            if (npc.NTIdentity.OwnerID != NTIdentity.OwnerID && !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWithOwner(NTIdentity.OwnerID)
                && !AIPrisonManager.IsNpcCaptiveOf(npc, NTIdentity.OwnerID)) {
                return false;
            }

            if (npc.NpcStatusController.IsDead()) {
                return false;
            }

            if (Type == BED_TYPE.PRISON) {
                return false;
            }
        }

        LinkNpc(npc, nts.SlotIndex, AUTO_ASSIGN_TYPE.NULL, nts.TimeStamp);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcServer(nts);
        return true;
    }

    /// <summary>
    /// Server-only assignment with no validation. The auto-assign type is carried in the message,
    /// so LinkNpcClient passes the same value to LinkNpc.
    /// </summary>
    public void LinkNpcAutoServer(Npc npc, int slotIndex, AUTO_ASSIGN_TYPE autoAssign)
    {
        NTS_BuildComponentLinkNpc nts = new NTS_BuildComponentLinkNpc();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.SlotIndex = slotIndex;
        nts.NTIdentityIDNpc = npc.NTIdentity.ID;
        nts.AutoAssignType = (byte)autoAssign;
        nts.TimeStamp = NTTimeManager.NTTimeGame;

        LinkNpc(npc, slotIndex, (AUTO_ASSIGN_TYPE)nts.AutoAssignType, nts.TimeStamp);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcServer(nts);
    }

    /// <summary>
    /// Applies a server message; ID -1 clears the slot.
    /// </summary>
    public void LinkNpcClient(NTS_BuildComponentLinkNpc nts)
    {
        SetIsWFSV(false);
        Npc npc = nts.NTIdentityIDNpc == -1 ? null : NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        LinkNpc(npc, nts.SlotIndex, (AUTO_ASSIGN_TYPE)nts.AutoAssignType, nts.TimeStamp);
    }

    public void LinkNpcMove(Npc npc, int slotIndex, long timeStamp) {

        LinkNpc(npc, slotIndex, AUTO_ASSIGN_TYPE.MOVE, timeStamp);
    }

    /// <summary>
    /// Core of every link change, run by both the server and client handlers. First the slot's
    /// previous Npc, if any, loses its link and has its bed expectations rechecked. Then the new
    /// Npc's old slot, possibly on another bed, drops its reference before both sides of the new
    /// link are set. The recheck for the whole bed runs after either step.
    /// </summary>
    private void LinkNpc(Npc npc, int slotIndex, AUTO_ASSIGN_TYPE autoAssign, long timeStamp) {
        if (BedSlots[slotIndex].ReferencedNpc != null) {
            BedSlots[slotIndex].ReferencedNpc.NpcStatusController.BedNpcSlotLinked = null;
            
            NpcExpectationManager.ReCheckNpcExpectationsBed(BedSlots[slotIndex].ReferencedNpc, timeStamp);
            BedSlots[slotIndex].ReferencedNpc = null;
        }

        if (npc != null) {
            if (npc.NpcStatusController.BedNpcSlotLinked != null) {
                npc.NpcStatusController.BedNpcSlotLinked.ReferencedNpc = null;
            }
            npc.NpcStatusController.BedNpcSlotLinked = BedSlots[slotIndex];
            BedSlots[slotIndex].ReferencedNpc = npc;
            NpcExpectationManager.ReCheckNpcExpectationsBed(npc, timeStamp);
        }
        NpcExpectationManager.ReCheckNpcExpectationsFromBed(this, timeStamp);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        // Log messages appear only for the main owner and only for SELF, OTHER and MOVE; NULL logs
        // nothing.
        if (npc != null) {
            if (npc.NTIdentity.IsMainOwner()) {
                if (autoAssign == AUTO_ASSIGN_TYPE.SELF) {//self
                    LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_autoassign_bed", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW) }), this);
                }
                else if (autoAssign == AUTO_ASSIGN_TYPE.OTHER) {
                    LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_autoassign_bed2", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW) }), this);
                }
                if (autoAssign == AUTO_ASSIGN_TYPE.MOVE) {
                    LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_autoassign_move", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW) }), this);
                }
            }
        }
    }

    /// <summary>
    /// Drops every assignment on this bed and rechecks each removed Npc at the current game time.
    /// </summary>
    public void UnlinkFromModeChange(long timeStamp) {
        for (int i = 0; i < BedSlots.Count; i++) {
            if (BedSlots[i].ReferencedNpc != null) {
                BedSlots[i].ReferencedNpc.NpcStatusController.BedNpcSlotLinked = null;
                NpcExpectationManager.ReCheckNpcExpectationsBed(BedSlots[i].ReferencedNpc, NTTimeManager.NTTimeGame);
                BedSlots[i].ReferencedNpc = null;
            }
        }
    }

    /// <summary>
    /// Runs the base destruction first. For each slot whose lock is held by a creature, that
    /// creature's TerrainBlockAfterBedDestroyed is set to this bed's block, and then the assignment
    /// is cleared from both sides. UI panels are destroyed in a second pass after all slots are
    /// unlinked, and the recheck for the whole bed comes last.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp) {
        base.DestroyBuildComponent(timeStamp);

        for (int i = 0; i < BedSlots.Count; i++) {



            if (BedSlots[i].ProgressLockNpc.IsLocked() && BedSlots[i].ProgressLockNpc.GetReferencedObject() is Creature) {

                Creature.TryGetStatusControllerOfCreature((Creature)BedSlots[i].ProgressLockNpc.GetReferencedObject()).StatusStayController.TerrainBlockAfterBedDestroyed = this.TerrainBlock;
            }


            if (BedSlots[i].ReferencedNpc != null) {
                BedSlots[i].ReferencedNpc.NpcStatusController.BedNpcSlotLinked = null;
                NpcExpectationManager.ReCheckNpcExpectationsBed(BedSlots[i].ReferencedNpc, NTTimeManager.NTTimeGame);
                BedSlots[i].ReferencedNpc = null;
            }
        }
        for (int i = 0; i < BedSlots.Count; i++) {
            BedSlots[i].Destroy();
        }
        NpcExpectationManager.ReCheckNpcExpectationsFromBed(this, timeStamp);
    }


    #endregion
    #region OnEvents

    /// <summary>
    /// Both material events ignore the passed material and reapply the type material, so the burn
    /// controller's state picks the burned or normal variant.
    /// </summary>
    public override void SetMaterialBurned(Material mB) {
        this.BuildBedTypeController.SetMaterialbyType(this.ItemBuildComponent as ItemBuildComponentBed, Type, BCM.BCMBurnController.IsBurned());
    }

    public override void SetMaterialNormal() {
        this.BuildBedTypeController.SetMaterialbyType(this.ItemBuildComponent as ItemBuildComponentBed, Type, BCM.BCMBurnController.IsBurned());
    }

    /// <summary>
    /// Like UnlinkAIPrisoner, but also rechecks the old bed's expectations when the Npc had a
    /// linked slot.
    /// </summary>
    public static void UnlinkOnDie(Npc npc, long timeStamp) {
        BuildComponentBed oldBed = null;
        if (npc.NpcStatusController.BedNpcSlotLinked != null) {
            oldBed = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent;
            npc.NpcStatusController.BedNpcSlotLinked.ReferencedNpc = null;
            npc.NpcStatusController.BedNpcSlotLinked = null;
            NpcExpectationManager.ReCheckNpcExpectationsFromBed(oldBed, timeStamp);
        }
        
        PlayerBuildComponentController.TryReInitBuildComponent(oldBed);
    }
    #endregion

    #region Networking

    /// <summary>
    /// The server refused this instance's request. Sending changed no links, so only the wait flag
    /// is cleared and the component re-initialized.
    /// </summary>
    public void InValidFromNTS(NTS_BuildComponentBedLinkNpcInvalid nts) {
        SetIsWFSV(false);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        Log.Writeln(Log.NTERR, "BuildComponentBed - JobAction Invalid");
    }
    #endregion
    #region Other
    /// <summary>
    /// Returns the first job-action block that has a nav level; if none has one, it falls back to
    /// the first block.
    /// </summary>
    public TerrainBlock GetTerrainBlockAroundBed()
    {
        foreach (TerrainBlocKNpcJobAction tbjn in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (tbjn.TerrainBlock.TerrainNavLevel == null){
                continue;
            }
            return tbjn.TerrainBlock;
        }
        return TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[0].TerrainBlock;
    }
    #endregion

    #region BedType
    /// <summary>
    /// Maps a type to its position in the item's bed type list. With the list [NORMAL, PRISON],
    /// PRISON gives 1; a type missing from the list also gives 0.
    /// </summary>
    public int GetIndexOfBedType(BED_TYPE bedType) {
        for (int i = 0; i < ((ItemBuildComponentBed)ItemBuildComponent).PSIBuildBedInfo.PSIBedTypeInfos.Count; i++) {
            if(((ItemBuildComponentBed)ItemBuildComponent).PSIBuildBedInfo.PSIBedTypeInfos[i].BedType == bedType) {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Inverse of GetIndexOfBedType; index must lie within the item's type list.
    /// </summary>
    public BED_TYPE GetBedTypeOfindex(int index) {
        return ((ItemBuildComponentBed)ItemBuildComponent).PSIBuildBedInfo.PSIBedTypeInfos[index].BedType;
    }

    /// <summary>
    /// Requests a switch to the type at list position index; picking the current type's position
    /// sends nothing.
    /// </summary>
    public void NT_SendChangeTypeClient(int index) {
        if (IsWFSV()) {
            return;
        }

        if (index == GetIndexOfBedType(Type)) {
            return;
        }

        SetIsWFSV(true);
        NTS_BuildComponentBedChangeType nts = new NTS_BuildComponentBedChangeType {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            Type = (byte)GetBedTypeOfindex(index)
        };
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBedChangeTypeClient(nts);
        PlayerBuildComponentController.TryReInitBuildComponent(this);

    }

    /// <summary>
    /// The server always applies and broadcasts the message; a failed check only marks it invalid,
    /// which NT_ChangeType skips both here and in NT_ChangeTypeClient. The wait flag is still
    /// cleared. Prisoner jobs are broken up only after valid changes.
    /// </summary>
    public void NT_ChangeTypeServer(NTS_BuildComponentBedChangeType nts) {
        SetIsWFSV(false);
        if (!NT_ChangeTypeServerCheckValid()) {
            nts.IsInvalid = true;
        }

        NT_ChangeType(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBedChangeTypeServer(nts);
        if (!nts.IsInvalid) {
            AIPrisonManager.TryBreakUpNpcJobFromBedTypeSwitch(this);
        }
    }

    /// <summary>
    /// A bed that a prisoner holds cannot change type.
    /// </summary>
    private bool NT_ChangeTypeServerCheckValid() {
        if (AIPrisonManager.IsBedLockedByPrisoner(this)) {
            return false;
        }
        
        return true;
    }

    public void NT_ChangeTypeClient(NTS_BuildComponentBedChangeType nts) {
        SetIsWFSV(false);
        NT_ChangeType(nts);
    }

    /// <summary>
    /// Sets the new type and material, then drops all assignments. Switching into or out of
    /// HOSPITAL rechecks hospital room expectations, and switching into or out of PRISON
    /// recalculates the room. For example, PRISON to NORMAL triggers only the room recalculation,
    /// while HOSPITAL to PRISON triggers both.
    /// </summary>
    private void NT_ChangeType(NTS_BuildComponentBedChangeType nts) {
        if (nts.IsInvalid) {
            Log.Writeln(Log.ERROR, "switching bed type invalid");
            return;
        }

        BED_TYPE prevType = Type;

        Type = (BED_TYPE)nts.Type;
        BuildBedTypeController.SetMaterialbyType(this.ItemBuildComponent as ItemBuildComponentBed, Type, BCM.BCMBurnController.IsBurned());
        UnlinkFromModeChange(nts.TimeStamp);

        if(prevType == BED_TYPE.HOSPITAL || Type == BED_TYPE.HOSPITAL) {
            NpcExpectationManager.RecheckAllExpectationsHospitalRoomFromBuildRoomManager(NTTimeManager.NTTimeGame);
        }
        if (prevType == BED_TYPE.PRISON || Type == BED_TYPE.PRISON) {
            MainManager.BuildingManager.BuildRoomManager.RecalculateRoomOnBuildComponent(this, nts.TimeStamp);
        }

        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    #endregion
    #region UnlinkNpcOnSlot (used for prisoners)


    /// <summary>
    /// The server releases this Npc's lock on the slot and broadcasts the change; ReferencedNpc
    /// assignments are not touched.
    /// </summary>
    public void NT_UnlinkNpcOnSlotServer(Npc npc, int slotindex) {        
        NTS_BuildComponentBedUnlinkNpcOnSlot nts = new NTS_BuildComponentBedUnlinkNpcOnSlot {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            SlotIndex = slotindex
        };
        NT_UnlinkNpcOnSlot(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBedUnlinkNpcOnSlotServer(nts);
    }
    public void NT_UnlinkNpcOnSlotClient(NTS_BuildComponentBedUnlinkNpcOnSlot nts) {
        NT_UnlinkNpcOnSlot(nts);
    }
    /// <summary>
    /// Releases the lock only if this Npc holds it, following the rules of
    /// BedNpcSlot.TryLinkToBedOutside.
    /// </summary>
    public void NT_UnlinkNpcOnSlot(NTS_BuildComponentBedUnlinkNpcOnSlot nts) {
        Npc linkedNpc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        BedNpcSlot.TryLinkToBedOutside(linkedNpc, this, false, nts.SlotIndex);
    }

    #endregion

    #region DoubleBed

    /// <summary>
    /// Counts slots only, so a bed with three slots is not a double bed.
    /// </summary>
    public bool IsDoubleBed() {
        return BedSlots.Count == 2;
    }

    /// <summary>
    /// Free means no slot lock is held; assignments through ReferencedNpc are not considered. A bed
    /// with no slots counts as free.
    /// </summary>
    public bool IsDoubleBedFree() {
        foreach (BedNpcSlot bedNpcSlot in BedSlots) {
            if (bedNpcSlot.ProgressLockNpc.IsLocked()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Looks at the first slot whose lock is held and returns its holder, or null when that holder
    /// is not an Npc or when no lock is held.
    /// </summary>
    public Npc GetFirstAssignedNpc() {
        foreach (BedNpcSlot bedNpcSlot in BedSlots) {
            if (bedNpcSlot.ProgressLockNpc.IsLocked()) {
                return bedNpcSlot.ProgressLockNpc.GetReferencedObject() as Npc;
            }
        }
        return null;
    }



    #endregion

}
