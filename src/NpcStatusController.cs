/*
 * Tracks an NPC's status on top of the creature status controller: its links to bed, grave and
 * space-program slots, a cannibal craving timer and a guest-bed flag. Init stores the Npc, which
 * nearly every other method reads, so it has to run first. UpdateStatusController compares health
 * and the count of unmet expectations with cached values, and asks the NPC's top panel to recheck
 * only when one of them changes. Save stores each slot link as an NTIdentity ID plus a slot index.
 * Load resolves those back and writes the Npc into each slot it finds, so the link points both
 * ways, and LoadAfter restores the tame controller in a separate step.
 */
using UnityEngine;

public class NpcStatusController : CreatureStatusController
{
    public Npc Npc;
    public GraveNpcSlot GraveNpcSlot { get; set; }
    public BuildComponentSpaceProgram.SPNpcSlot SPNpcSlot { get; set; }
    /// <summary>
    /// Countdown behind all the cannibal queries below; its time left decides when the NPC wants,
    /// and then must act on, the craving.
    /// </summary>
    public NTTimerExpire NTTimerExpireCannibal = new NTTimerExpire();
    public float RadiationAlphaIntensity, LastMoodForCheck = -1;
    public bool LastSMStateCannibal, IsCannibalActive, isSleptInGuestBed;
    public int LastTotalMood = -2147483647;
    /// <summary>
    /// Both caches start at -1, so the first update triggers a recheck unless the current value is
    /// itself -1.
    /// </summary>
    private float lastHealthUICheck = -1;
    private int lastOpenExpectation = -1;

    public override void Init(object referencedObject, long timeStamp)
    {
        base.Init(referencedObject, timeStamp);

        // The cast fails at once if the referenced object is not an Npc.
        Npc = (Npc)referencedObject;
    }

    public override void UpdateStatusController()
    {
        base.UpdateStatusController();

        // Health is compared as an exact float, so any change, however small, causes one panel
        // recheck, and an unchanged value causes none.
        if (lastHealthUICheck != CurrentHealth)
        {
            lastHealthUICheck = CurrentHealth;

            if (Npc.UITopNpcSectionMainPanelScript != null)
            {
                Npc.UITopNpcSectionMainPanelScript.RecheckHealthOPT();
            }
        }

        // The count is queried on every update, but the panel is told only when it differs from
        // the cached count.
        var newOpenExpectation = NpcExpectationManager.GetNotMetExpectationsOfNpc(Npc);
        if(lastOpenExpectation != newOpenExpectation)
        {
            lastOpenExpectation = newOpenExpectation;

            if (Npc.UITopNpcSectionMainPanelScript != null)
            {
                Npc.UITopNpcSectionMainPanelScript.RecheckExpectationsOPT();
            }
        }
    }

    public void Load(SaveNpcStatusController save)
    {
        base.Load(save);

        // Both bed slots are rebuilt from their own save records, but only the linked slot gets
        // the Npc written back into it below.
        BedNpcSlotLinked = BedNpcSlot.Load(save.SaveBedNpcSlotLinked);
        BedNpcSlotCurrent = BedNpcSlot.Load(save.SaveBedNpcSlotCurrent);

        if (BedNpcSlotLinked != null)
        {
            BedNpcSlotLinked.ReferencedNpc = Npc;
        }

        if (Npc.UIIconNpcNamePanelScript != null)
        {
            Npc.UIIconNpcNamePanelScript.ReInitSigns();
        }

        // If the grave can't be resolved, GraveNpcSlot keeps whatever it held; if it is found, the
        // saved slot index must be within the grave's slot list.
        BuildComponentGrave bcLinkedGrave = NTIdentityManager.GetObjectAs<BuildComponentGrave>(save.NTIdentityLinkedGrave);
        if (bcLinkedGrave != null)
        {
            bcLinkedGrave.GraveNpcSlots[save.LinkedGraveSlotIndex].ReferencedNpc = Npc;
            GraveNpcSlot = bcLinkedGrave.GraveNpcSlots[save.LinkedGraveSlotIndex];
        }

        // Same two-way relinking as for the grave, through the space program's slot list.
        BuildComponentSpaceProgram linkedSP = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(save.NTIdentityLinkedSP);
        if (linkedSP != null)
        {
            linkedSP.SPNpcsInfoAll.SPNpcSlots[save.LinkedSPSlotIndex].ReferencedNpc = Npc;
            SPNpcSlot = linkedSP.SPNpcsInfoAll.SPNpcSlots[save.LinkedSPSlotIndex];
        }

        IsCannibalActive = save.IsCannibalActive;
        LastSMStateCannibal = save.LastSMStateCannibal;
        NTTimerExpireCannibal.Load(save.NTTimerExpireCannibal);
        isSleptInGuestBed = save.IsSleptInGuestBed;
    }

    public void LoadAfter(SaveNpcStatusController save) {
        StatusTameController.LoadAfter(save.SaveStatusTameController);
    }

    public SaveNpcStatusController Save()
    {
        SaveNpcStatusController statusController = new SaveNpcStatusController();

        // Base status fields go in first, then the NPC-specific ones.
        Save(statusController);

        statusController.SaveBedNpcSlotLinked = BedNpcSlot.Save(BedNpcSlotLinked);
        statusController.SaveBedNpcSlotCurrent = BedNpcSlot.Save(BedNpcSlotCurrent);

        // With no linked grave or space program, the identity and index fields stay as the new
        // record had them.
        if (GraveNpcSlot != null)
        {
            statusController.NTIdentityLinkedGrave = GraveNpcSlot.BuildComponent.NTIdentity.ID;
            statusController.LinkedGraveSlotIndex = GraveNpcSlot.Index;
        }

        if (SPNpcSlot != null)
        {
            statusController.NTIdentityLinkedSP = SPNpcSlot.BuildComponent.NTIdentity.ID;
            statusController.LinkedSPSlotIndex = SPNpcSlot.Index;
        }

        statusController.IsCannibalActive = IsCannibalActive;
        statusController.LastSMStateCannibal = LastSMStateCannibal;
        statusController.NTTimerExpireCannibal = NTTimerExpireCannibal.Save();
        statusController.IsSleptInGuestBed = isSleptInGuestBed;

        return statusController;
    }

    public bool IsInSpaceShip() {
        // A slot link alone is not enough; the slot must also report IsLinkedDirect.
        return SPNpcSlot != null && SPNpcSlot.IsLinkedDirect;
    }

    public override TerrainBlock GetTerrainBlockOfStatusController()
    {
        return Npc.NpcMoveController.GetCurrentTerrainBlock();
    }

    #region UI

    public void UpdateRadiationAlphaIntensity(float value)
    {
        RadiationAlphaIntensity = value;

        if (Npc.UIIconNpcNamePanelScript != null)
        {
            Npc.UIIconNpcNamePanelScript.ReInitRadiationImage(value);
        }

        // The look controller is reset even when the NPC has no name panel.
        Npc.NpcLookController.ResetUI();
    }
    #endregion

    #region CANNIBAL

    protected override CreatureAnimationController.SLEEP_STATE GetSleepState() {
        // Only beds with more than one slot choose a side: slot 0 sleeps on the right, slot 1 on
        // the left. Any other index, or a single bed, uses the base sleep state.
        if (BedNpcSlotCurrent != null && BedNpcSlotCurrent.BuildComponent != null && BedNpcSlotCurrent.BuildComponent.BedSlots.Count > 1) {
            if (BedNpcSlotCurrent.Index == 0) {
                return CreatureAnimationController.SLEEP_STATE.DB_RIGHT_0;
            } else if (BedNpcSlotCurrent.Index == 1) {
                return CreatureAnimationController.SLEEP_STATE.DB_LEFT_0;
            }
        }
        return base.GetSleepState();
    }

    protected override Npc IsPartnerInBed() {
        // A single-slot bed, or no bed at all, can't hold a partner.
        if (BedNpcSlotCurrent == null || BedNpcSlotCurrent.BuildComponent == null || BedNpcSlotCurrent.BuildComponent.BedSlots.Count <= 1) {
            return null;
        }

        if (!Npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip()) {
            return null;
        }

        Npc otherNpc = Npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc;
        // Returns the love partner only if the partner's current slot is one of this same bed's
        // slots.
        foreach (BedNpcSlot bedNpcSlot in BedNpcSlotCurrent.BuildComponent.BedSlots) {
            if (otherNpc.NpcStatusController.BedNpcSlotCurrent == bedNpcSlot)
            {
                return otherNpc;
            }
        }

        return null;
    }

    public void InitFromTraitCannibal(long timeStamp)
    {
        // TimeWantsHumanMeat is scaled by 1000 into the timer's long duration; for example, 600
        // becomes 600000.
        NTTimerExpireCannibal.ReInit(timeStamp, (long)(NpcTraitManager.TRAIT_CANNIBAL.NpcTraitCannibalInfo.TimeWantsHumanMeat * 1000.0f));

        // Unlike ReInitCannibalTimer, this also switches the cannibal state on.
        IsCannibalActive = true;
    }

    public void ReInitCannibalTimer(long timeStamp)
    {
        NTTimerExpireCannibal.ReInit(timeStamp, (long)(NpcTraitManager.TRAIT_CANNIBAL.NpcTraitCannibalInfo.TimeWantsHumanMeat * 1000.0f));
    }

    public override bool IsCannibal()
    {
        return IsCannibalActive;
    }

    public override bool IsWantCannibal()
    {
        // The craving starts once the time left drops to TimeLeftTrigger, which comes before the 0
        // that IsWantTriggerSMCannibal waits for whenever the trigger is positive.
        return NTTimerExpireCannibal.GetTimeLeftFloat() <= NpcTraitManager.TRAIT_CANNIBAL.NpcTraitCannibalInfo.TimeLeftTrigger;
    }

    public override bool IsWantTriggerSMCannibal()
    {
        return NTTimerExpireCannibal.GetTimeLeftFloat() <= 0;
    }

    public override float GetTimeLeftCannibal()
    {
        return NTTimerExpireCannibal.GetTimeLeftFloat();
    }
    #endregion

    public void SetSleptInGuestBed(bool value) {
        isSleptInGuestBed = value;
    }

    public bool IsSleptInGuestBed() {
        return isSleptInGuestBed;
    }
}
