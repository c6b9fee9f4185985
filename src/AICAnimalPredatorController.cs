/*
 * Runs a predator's attack cycle on timestamp-based timers. UpdateAIC returns true when the
 * next-attack timer has expired and rearms it: the first expiry uses PredatorAttackTime, later
 * ones use PredatorAttackRetryTime until SetAICInMode or ResetAIC. SetAICInMode records the target
 * creature's ID and starts the in-mode timer; ResetAIC clears the target and returns to the normal
 * attack delay. The flags, timers, target and linked event ID are saved and loaded as they are.
 */
using System;
using UnityEngine;

public class AICAnimalPredatorController
{
    /// <summary>
    /// True after the first expired attack attempt, until a target is set or the cycle is reset.
    /// </summary>
    public bool IsInTry = false;
    public bool IsInMode = false;

    public NTTimerExpire NTTimerNextAttack = new NTTimerExpire(20000);
    public NTTimerExpire NTTimerInMode = new NTTimerExpire(20000);

    /// <summary>
    /// -1 means no target; it is kept as an identity ID so it can be saved.
    /// </summary>
    public int CreatureTargetID = -1;

    public int LinkedAIEventID = -1;
	
    public void Init(AIHerdSpawnInfoPredator aiInfo, long timeStamp)
    {
        IsInTry = false;
        IsInMode = false;
        ReInitNextAttackTimer(aiInfo, timeStamp, false);
    }

    public void Load(SaveAICAnimalPredatorController save)
    {
        IsInTry = save.IsInTry;
        IsInMode = save.IsInMode;

        NTTimerNextAttack.Load(save.NTTimerNextAttack);
        NTTimerInMode.Load(save.NTTimerInMode);

        CreatureTargetID = save.CreatureTargetID;

        LinkedAIEventID = save.LinkedAIEventID;
    }

    public SaveAICAnimalPredatorController Save()
    {
        SaveAICAnimalPredatorController save = new SaveAICAnimalPredatorController();

        save.IsInTry = IsInTry;
        save.IsInMode = IsInMode;

        save.NTTimerNextAttack = NTTimerNextAttack.Save();
        save.NTTimerInMode = NTTimerInMode.Save();

        save.CreatureTargetID = CreatureTargetID;

        save.LinkedAIEventID = LinkedAIEventID;

        return save;
    }

    public bool UpdateAIC(AIHerdSpawnInfoPredator aiInfo, long timeStamp)
    {
        bool isExpired = NTTimerNextAttack.IsFinished();
        if (!isExpired) return false;

        // IsInTry is read before it is set, so the first expiry after a reset rolls
        // PredatorAttackTime and later expiries roll the retry range.
        ReInitNextAttackTimer(aiInfo, timeStamp, IsInTry);
        IsInTry = true;

        return true;
    }

    public void SetAICInMode(Creature creature, AIHerdSpawnInfoPredator aiInfo, long timeStamp)
    {
        CreatureTargetID = creature.NTIdentity.ID;
        IsInTry = false;
        IsInMode = true;
        ReInitInModeTimer(aiInfo, timeStamp);
    }

    public void ResetAIC(AIHerdSpawnInfoPredator aiInfo, long timeStamp)
    {
        CreatureTargetID = -1;
        IsInTry = false;
        IsInMode = false;
        ReInitNextAttackTimer(aiInfo, timeStamp, false);
    }

    private void ReInitNextAttackTimer(AIHerdSpawnInfoPredator aiInfo, long timeStamp, bool isInTry)
    {
        // Ranges are in seconds; the draw is converted to thousandths from the given timestamp, so
        // 4.2 becomes 4200.
        if (isInTry) NTTimerNextAttack.ReInit(timeStamp, (long)(TRandom.Range(aiInfo.PredatorAttackRetryTime) * 1000.0f));
        else NTTimerNextAttack.ReInit(timeStamp, (long)(TRandom.Range(aiInfo.PredatorAttackTime) * 1000.0f));
    }

    private void ReInitInModeTimer(AIHerdSpawnInfoPredator aiInfo, long timeStamp)
    {
        NTTimerInMode.ReInit(timeStamp, (long)(TRandom.Range(aiInfo.PredatorInModeTime) * 1000.0f));
    }
}
