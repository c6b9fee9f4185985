/*
 * Sets up, saves and restores four per-NPC countdown timers that pace conversations and fights.
 * Init gives each timer a random length from its configured range, starting at the given
 * timestamp. Load copies saved timer state instead, and Save writes the same four timers back into
 * a save object. Each of the three ReInit methods restarts one conversation timer from the current
 * game time.
 */
using System;

public class NpcRelationShipConversationController
{
    public Npc Npc;

    public NTTimerExpire NTTimerHasTalkedSelf = new NTTimerExpire();
    public NTTimerExpire NTTimerHasTalkedSelfAgain = new NTTimerExpire();
    public NTTimerExpire NTTimerHasTalkedWithOther = new NTTimerExpire();
    public NTTimerExpire NTTimerFight = new NTTimerExpire();

    public void Init(Npc npc, long timeStamp)
    {
        Npc = npc;
        // The three conversation timers start at a tenth of the scaled random value. A pick of 30
        // gives 3000 here, against 30000 when the matching ReInit method restarts it later. The
        // fight timer below has no such division.
        NTTimerHasTalkedSelf.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_SELF) * 1000f / 10f));
        NTTimerHasTalkedSelfAgain.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_SELF_AGAIN) * 1000f / 10f));
        NTTimerHasTalkedWithOther.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_BY_OTHER) * 1000f / 10f));
        NTTimerFight.ReInit(timeStamp, (long)(TRandom.Range(AIRelationShipManager.RS_FIGHT_TIMER) * 1000f));
    }

    public void Load(Npc npc, SaveNpcRelationShipConversationController save)
    {
        Npc = npc;
        NTTimerHasTalkedSelf.Load(save.NTTimerHasTalkedSelf);
        NTTimerHasTalkedSelfAgain.Load(save.NTTimerHasTalkedSelfAgain);
        NTTimerHasTalkedWithOther.Load(save.NTTimerHasTalkedWithOther);
        NTTimerFight.Load(save.NTTimerFight);
    }

    public SaveNpcRelationShipConversationController Save()
    {
        SaveNpcRelationShipConversationController save = new SaveNpcRelationShipConversationController()
        {
            NTTimerHasTalkedSelf = NTTimerHasTalkedSelf.Save(),
            NTTimerHasTalkedSelfAgain = NTTimerHasTalkedSelfAgain.Save(),
            NTTimerHasTalkedWithOther = NTTimerHasTalkedWithOther.Save(),
            NTTimerFight = NTTimerFight.Save()
        };

        return save;
    }

    public void ReInitNTTimerTalkSelf()
    {
        NTTimerHasTalkedSelf.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_SELF) * 1000f));
    }

    public void ReInitNTTimerTalkSelfAgain()
    {
        NTTimerHasTalkedSelfAgain.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_SELF_AGAIN) * 1000f));
    }

    public void ReInitNTTimerHasTalkedWithOther()
    {
        NTTimerHasTalkedWithOther.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(AIRelationShipManager.CONV_TIMER_TALKED_BY_OTHER) * 1000f));
    }
}
