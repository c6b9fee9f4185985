/*
 * Tracks a timed over-powered state of one of four types and saves it together with its timer.
 * ReInit sets the type and restarts the timer, converting seconds to milliseconds (1.5 becomes
 * 1500), but leaves IsActive unchanged. IsStillActive needs both the flag and an unfinished timer.
 */
using System;

public class BCMOverPoweredController
{
    public bool IsActive;

    public BCMOverPoweredController.TYPE Type;

    public NTTimerExpire NTTimerExpireOverPowered = new NTTimerExpire();

    public void Load(SaveBCMOverPoweredController save)
    {
        this.IsActive = save.IsActive;
        this.NTTimerExpireOverPowered.Load(save.NTTimerExpireOverPowered);
        this.Type = save.Type;
    }

    public SaveBCMOverPoweredController Save()
    {
        return new SaveBCMOverPoweredController
        {
            IsActive = this.IsActive,
            NTTimerExpireOverPowered = this.NTTimerExpireOverPowered.Save(),
            Type = this.Type
        };
    }

    public void ReInit(long timeStamp, float time, BCMOverPoweredController.TYPE type)
    {
        this.Type = type;
        this.NTTimerExpireOverPowered.ReInit(timeStamp, (long)(time * 1000f));
    }

    public bool IsStillActive(long timeStamp)
    {
        return this.IsActive && !this.NTTimerExpireOverPowered.IsFinished();
    }

    public enum TYPE
    {
        LS,
        SC,
        RS,
        CA
    }
}
