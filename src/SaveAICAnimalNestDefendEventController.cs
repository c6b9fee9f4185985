/*
 * Serializable state of a nest defend event: the nest position, status flags, the linked event ID,
 * an event trigger record, a list of damage dealers each with its own removal timer, and three
 * cooldown timers for defend checks, quitting and the wait after the event. Every nested object
 * and list is created with the instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveAICAnimalNestDefendEventController
{
    public Vector3 NestPosition;
    public bool IsActive;
    public bool IsAttacking;
    public int LinkedEventID;
    public bool IsEventFailed;
    public SaveAIEventTrigger AIEventTrigger = new SaveAIEventTrigger();
    public List<SaveDamageDealerTarget> DamageDealerTargets = new List<SaveDamageDealerTarget>();
    public SaveNTTimerCoolDown NTTimerCheckDefend = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerQuitEvent = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerWaitAfterEvent = new SaveNTTimerCoolDown();

    /// <summary>
    /// One damage dealer entry; DamageDealer starts at -1, so an unassigned entry differs from one
    /// naming ID 0, and each entry keeps its own NTTimerRemove.
    /// </summary>
    [Serializable]
    public class SaveDamageDealerTarget
    {
        public int DamageDealer = -1;
        public SaveNTTimerCoolDown NTTimerRemove = new SaveNTTimerCoolDown();
    }

    /// <summary>
    /// Trigger parameters with non-zero defaults for a new record: Threshold 50, SpeedDown 2,
    /// TimeSave 60 and InfluenceRange 18, while CurrentValue starts at 0 and IsLoot at false.
    /// </summary>
    [Serializable]
    public class SaveAIEventTrigger
    {
        public float CurrentValue;
        public bool IsLoot;
        public float Threshold = 50f;
        public float SpeedDown = 2f;
        public float TimeSave = 60f;
        public float InfluenceRange = 18f;
    }
}
