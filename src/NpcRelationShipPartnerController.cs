/*
 * Tracks one NPC's romantic partner and marriage: which relationship entry is the partner, when
 * the partnership and marriage began, and seven timers that pace asks, breakups and player
 * commands. Init starts six of the timers with random lengths from their ranges. Load and Save
 * round-trip the timers, flags and stamps, and store the partner as an NPC identity ID or -1. The
 * relationship queries answer from NpcRelationShipInfoPartner, so a null partner means no
 * relationship. The setters write -1 to the matching timestamp when the partner or marriage is
 * cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class NpcRelationShipPartnerController
{
    public Npc Npc;
    /// <summary>
    /// Points into this NPC's own relationship table, at the entry describing the partner, as Load
    /// resolves it through this NPC's controller.
    /// </summary>
    public NpcRelationShipInfo NpcRelationShipInfoPartner;
    private bool isMarried;

    public NTTimerExpire NTTimerPartnerShipAskPlayerCommand = new NTTimerExpire();
    public NTTimerExpire NTTimerPartnerShipAsk = new NTTimerExpire();
    public NTTimerExpire NTTimerPartnerShipAskAgain = new NTTimerExpire();
    public NTTimerExpire NTTimerPartnerShipQuitPlayerCommand = new NTTimerExpire();
    public NTTimerExpire NTTimerPartnerShipQuit = new NTTimerExpire();
    public NTTimerExpire NTTimerPartnerShipQuitAgain = new NTTimerExpire();
    public NTTimerExpire NTTimerBreakUpWait = new NTTimerExpire();

    public int LinkedAIEventID = -1;

    public long TimeStampPartner = -1;
    public long TimeStampMarried = -1;

    public void Init(Npc npc, long timeStamp)
    {
        Npc = npc;
        NTTimerPartnerShipAskPlayerCommand.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_PARTNER_TIMER_ASK_PC) * 1000f));
        NTTimerPartnerShipAsk.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_PARTNER_TIMER_ASK) * 1000f));
        NTTimerPartnerShipAskAgain.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_PARTNER_TIMER_ASK_AGAIN) * 1000f));
        NTTimerPartnerShipQuitPlayerCommand.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_BREAKUP_TIMER_ASK_PC) * 1000f));
        NTTimerPartnerShipQuit.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_BREAKUP_TIMER_ASK) * 1000f));
        NTTimerPartnerShipQuitAgain.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_BREAKUP_TIMER_ASK_AGAIN) * 1000f));
        // The break-up wait timer starts at 0 with 1 as its second argument rather than a random
        // range.
        NTTimerBreakUpWait.ReInit(0, 1);
    }

    public void Load(Npc npc, SaveNpcRelationShipPartnerController save)
    {
        Npc = npc;
        NTTimerPartnerShipAskPlayerCommand.Load(save.NTTimerPartnerShipAskPlayerCommand);
        NTTimerPartnerShipAsk.Load(save.NTTimerPartnerShipAsk);
        NTTimerPartnerShipAskAgain.Load(save.NTTimerPartnerShipAskAgain);
        NTTimerPartnerShipQuitPlayerCommand.Load(save.NTTimerPartnerShipQuitPlayerCommand);
        NTTimerPartnerShipQuit.Load(save.NTTimerPartnerShipQuit);
        NTTimerPartnerShipQuitAgain.Load(save.NTTimerPartnerShipQuitAgain);
        NTTimerBreakUpWait.Load(save.NTTimerBreakUpWait);

        // Resolves the saved ID to an NPC and looks up this NPC's entry about it. Npc must already
        // be set for this, which the assignment at the top of Load ensures.
        NpcRelationShipInfoPartner = (Npc.NpcRelationShipController.GetNpcReleationShipInfo(NTIdentityManager.GetObjectAs<Npc>(save.NpcRelationShipInfoPartner)));
        LinkedAIEventID = save.LinkedAIEventID;

        isMarried = save.IsMarried;
        TimeStampPartner = save.TimeStampPartner;
        TimeStampMarried = save.TimeStampMarried;
    }

    public SaveNpcRelationShipPartnerController Save()
    {
        SaveNpcRelationShipPartnerController save = new SaveNpcRelationShipPartnerController()
        {
            NTTimerPartnerShipAskPlayerCommand = NTTimerPartnerShipAskPlayerCommand.Save(),
            NTTimerPartnerShipAsk = NTTimerPartnerShipAsk.Save(),
            NTTimerPartnerShipAskAgain = NTTimerPartnerShipAskAgain.Save(),
            NTTimerPartnerShipQuitPlayerCommand = NTTimerPartnerShipQuitPlayerCommand.Save(),
            NTTimerPartnerShipQuit = NTTimerPartnerShipQuit.Save(),
            NTTimerPartnerShipQuitAgain = NTTimerPartnerShipQuitAgain.Save(),
            NTTimerBreakUpWait = NTTimerBreakUpWait.Save(),
            LinkedAIEventID = LinkedAIEventID,

            IsMarried = isMarried,
            TimeStampPartner = TimeStampPartner,
            TimeStampMarried = TimeStampMarried
        };

        // A missing partner, or one whose Npc is gone, is saved as -1.
        if (NpcRelationShipInfoPartner == null || NpcRelationShipInfoPartner.Npc == null)
        {
            save.NpcRelationShipInfoPartner = -1;
        }
        else
        {
            save.NpcRelationShipInfoPartner = NpcRelationShipInfoPartner.Npc.NTIdentity.ID;
        }
        return save;
    }

    public NpcRelationShipInfo GetLoveReleationShipInfo()
    {
        return NpcRelationShipInfoPartner;
    }

    public bool IsInLoveReleationShip()
    {
        // A relationship exists exactly when a partner entry is held, whatever the married flag
        // says.
        return !(NpcRelationShipInfoPartner == null);
    }

    public bool IsInLoveRelationShipWith(Npc npc)
    {
        // A null npc returns false here, unlike IsNpcLoveRelationPartner, which compares it
        // directly with the partner's Npc.
        if (!IsInLoveReleationShip() || npc == null)
        {
            return false;
        }

        return NpcRelationShipInfoPartner.Npc == npc;
    }


    public bool IsInLoveRelationShipWithOwner(int ownerID)
    {
        if (!IsInLoveReleationShip())
        {
            return false;
        }

        return NpcRelationShipInfoPartner.Npc.NTIdentity.OwnerID == ownerID;
    }

    public void SetLoveReleationShipInfo(NpcRelationShipInfo n, long timeStamp)
    {
        NpcRelationShipInfoPartner = n;
        // Clearing the partner with null resets TimeStampPartner to -1. Otherwise it records when
        // the partnership began, which IsMarriageAfterPartnerAllowed measures from.
        TimeStampPartner = (n == null) ? -1 : timeStamp;
    }

    public void SetMarried(bool isMarried, long timeStamp)
    {
        this.isMarried = isMarried;
        TimeStampMarried = !isMarried ? -1 : timeStamp;
    }

    public bool IsMarried()
    {
        return this.isMarried;
    }

    public bool IsMarriageAfterPartnerAllowed()
    {
        // The waiting setting is scaled by 1000 into timestamp units. A partner stamp of 10000 and
        // a setting of 60 give 70000, so marriage is allowed once game time passes 70000. With no
        // partner the stamp is -1, and the check starts from -1.
        long allowedMarriageStamp = TimeStampPartner + (long)((AIRelationShipManager.RS_MARRIAGE_AFTER_PARTNER_ALLOWED * 1000f));
        return allowedMarriageStamp < NTTimeManager.NTTimeGame;
    }

    public string GetLoveRelationShipName()
    {
        if (!IsInLoveReleationShip())
        {
            return Settings.UNKNOWN;
        }

        return NpcRelationShipInfoPartner.Npc.CreatureControlInfo.FirstName;
    }

    public bool IsNpcLoveRelationPartner(Npc npc)
    {
        if (!IsInLoveReleationShip())
        {
            return false;
        }

        return NpcRelationShipInfoPartner.Npc == npc;
    }

    public bool IsShareBedWithLoveReleationShipPartner()
    {
        if (!IsInLoveReleationShip())
        {
            return false;
        }

        // Without a linked bed slot whose build component is set, there is no bed to compare
        // against.
        if (Npc.NpcStatusController.BedNpcSlotLinked == null || Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
        {
            return false;
        }

        // True when any slot of the same bed references the partner NPC.
        foreach (BedNpcSlot bedNpcSlot in Npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.BedSlots)
        {
            if (bedNpcSlot.ReferencedNpc == NpcRelationShipInfoPartner.Npc)
            {
                return true;
            }
        }

        return false;
    }
}
