/*
 * Schedules attacks from a nest: a respawn timer, a wait after hatching and an attack-check timer
 * must all pass before UpdateAIC raises IS_CHECK_FOR_ATTACK. While an attack runs, a separate quit
 * timer raises IS_CHECK_QUIT_EVENT, and this does not depend on IsActive. The respawn duration is
 * drawn from a configured range with TRandom seeded from the given timestamp, so the same
 * timestamp always gives the same duration. StopEvent restores the default target and rerolls the
 * respawn time. The target player is saved by owner ID and resolved again on Load.
 */
using System;
using UnityEngine;

public class AICAnimalNestAttackEventController
{
    public bool IsActive;
    public int MaxUnits;
    public AIPlayer AIPlayerTarget;
    public bool IsAttacking;
    public bool IsEventFailed;
    public bool IsEventSuccess;
    public int LinkedEventID;

    public NTTimerCoolDown NTTimerRespawn = new NTTimerCoolDown(5000L);
    public NTTimerCoolDown NTTimerWaitAfterHatch = new NTTimerCoolDown(10000L);
    public NTTimerCoolDown NTTimerCheckAttack = new NTTimerCoolDown(20000L);
    public NTTimerCoolDown NTTimerCheckQuitEvent = new NTTimerCoolDown(20000L);
    /// <summary>
    /// Both flags last one update: UpdateAIC clears them at its start.
    /// </summary>
    public bool IS_CHECK_FOR_ATTACK = false;
    public bool IS_CHECK_QUIT_EVENT = false;
    public void InitFirst(AIPlayer aiPlayerTargetDefault, AIAnimalNestAttackEventInfo aiInfo, int maxUnits, long timeStamp)
    {
        AIPlayerTarget = aiPlayerTargetDefault;

        // ATTENTION, DON'T USE NORMAL RANDOM HERE. WILL DESYNC ON PLANET CACHE RELOAD
        TRandom.InitState(TRandom.MapULongToInt(timeStamp));
        // The seed comes from the timestamp and TRandom.RestoreState follows, so the roll repeats
        // for that timestamp and leaves the shared random sequence as it was.
        NTTimerRespawn.ReInit((long)(TRandom.Range(aiInfo.TimeRespawn) * 1000.0f));
        TRandom.RestoreState();
        

        // Starts the first respawn partly elapsed: MaxTime 10000 with FirstRespawnFactor 0.3 sets
        // CurrentTime to 7000.
        NTTimerRespawn.CurrentTime = (long)(NTTimerRespawn.MaxTime * (1.0f - aiInfo.FirstRespawnFactor));

        MaxUnits = maxUnits;
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;
    }

    public void ResetHatch()
    {
        // Restarts the post-hatch wait, which blocks the attack check in UpdateAIC until it runs
        // out again.
        NTTimerWaitAfterHatch.SetMin();
    }

    public void StartEvent(AIPlayer aiPlayerTarget, int linkedEventID)
    {
        AIPlayerTarget = aiPlayerTarget;
        LinkedEventID = linkedEventID;
        IsAttacking = true;
        // The quit countdown restarts so it measures from the start of this attack.
        NTTimerCheckQuitEvent.SetMin();
    }

    public void StopEvent(AIPlayer aiPlayerTargetDefault, AIAnimalNestAttackEventInfo aiInfo, long timeStamp)
    {
        AIPlayerTarget = aiPlayerTargetDefault;
        LinkedEventID = -1;
        IsAttacking = false;

        // ATTENTION, DON'T USE NORMAL RANDOM HERE. WILL DESYNC ON PLANET CACHE RELOAD
        TRandom.InitState(TRandom.MapULongToInt(timeStamp));
        // Rerolls the respawn duration with the same timestamp-seeded draw as InitFirst, so a
        // reload with the same stop time gives the same next respawn.
        NTTimerRespawn.ReInit((long)(TRandom.Range(aiInfo.TimeRespawn) * 1000.0f));
        TRandom.RestoreState();

        NTTimerWaitAfterHatch.SetMin();
        NTTimerCheckAttack.SetMin();
        NTTimerCheckQuitEvent.SetMin();
        IsEventFailed = false;
        IsEventSuccess = false;
    }

    public void Load(SaveAICAnimalNestAttackEventController save)
    {
        NTTimerRespawn.Load(save.NTTimerRespawn);
        NTTimerWaitAfterHatch.Load(save.NTTimerWaitAfterHatch);
        NTTimerCheckAttack.Load(save.NTTimerCheckAttack);
        NTTimerCheckQuitEvent.Load(save.NTTimerCheckQuitEvent);

        IsActive = save.IsActive;
        MaxUnits = save.MaxUnits;
        // The saved owner ID goes through the load mapping before the lookup, because owner IDs in
        // the save may not match the current ones.
        AIPlayerTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDTarget));
        IsAttacking = save.IsAttacking;
        IsEventFailed = save.IsEventFailed;
        IsEventSuccess = save.IsEventSuccess;
        LinkedEventID = save.LinkedEventID;
    }

    public SaveAICAnimalNestAttackEventController Save()
    {
        SaveAICAnimalNestAttackEventController save = new SaveAICAnimalNestAttackEventController();

        save.NTTimerRespawn = NTTimerRespawn.Save();
        save.NTTimerWaitAfterHatch = NTTimerWaitAfterHatch.Save();
        save.NTTimerCheckAttack = NTTimerCheckAttack.Save();
        save.NTTimerCheckQuitEvent = NTTimerCheckQuitEvent.Save();

        save.IsActive = IsActive;
        save.MaxUnits = MaxUnits;
        // -1 stands for no target.
        save.AIPlayerIDTarget = AIPlayerTarget == null ? -1 : AIPlayerTarget.OwnerID;
        save.IsAttacking = IsAttacking;
        save.IsEventFailed = IsEventFailed;
        save.IsEventSuccess = IsEventSuccess;
        save.LinkedEventID = LinkedEventID;

        return save;
    }

    public void UpdateAIC()
    {
        IS_CHECK_FOR_ATTACK = false;
        IS_CHECK_QUIT_EVENT = false;

        // The quit check runs before the IsActive test, so an attack can still be ended while the
        // controller is inactive.
        if (IsAttacking)
        {
            NTTimerCheckQuitEvent.Update();
            if (NTTimerCheckQuitEvent.CheckWithReset()) IS_CHECK_QUIT_EVENT = true;
        }

        if (!IsActive)
        {
            return;
        }

        
        NTTimerRespawn.Update();
        NTTimerWaitAfterHatch.Update();

        // The gates run in order and exit early, so the attack-check timer only advances once the
        // respawn and post-hatch timers have both passed.
        if (!NTTimerRespawn.Check()) return;

        if (!NTTimerWaitAfterHatch.Check()) return;

        NTTimerCheckAttack.Update();
        if (!NTTimerCheckAttack.Check()) return;

        IS_CHECK_FOR_ATTACK = true;
    }

    public void ResetCheckTimer()
    {
        // Called after an attack check, so the next IS_CHECK_FOR_ATTACK waits for a full check
        // period.
        NTTimerCheckAttack.SetMin();
    }
}
