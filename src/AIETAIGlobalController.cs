/*
 * Schedules and runs world-wide AI events from one list kept sorted by start time. Init or Load
 * puts in one entry per recurring type. UpdateServer, called each tick, runs at most one due entry
 * through ExecuteUpcomingEventServer, removes it, and has TryAddNewUpcomingEvent queue the next
 * entry of that type, passing on whether the run worked. AddUpcomingEvent creates every entry and
 * re-sorts the list on each add. The list round-trips through Save and Load, but the check timer
 * is not saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIETAIGlobalController
{
    /// <summary>
    /// Ascending by TimeStampStart, so UpdateServer reaches the earliest due entry first.
    /// </summary>
    public List<AIETUpcomingEventGlobalInfo> AIETUpcomingEventInfos = new List<AIETUpcomingEventGlobalInfo>();
    //do not save this one, its reinitialized every time
    private NTTimerCoolDown ntTimerCheck = new NTTimerCoolDown(1000);

    /// <summary>
    /// ANIMAL_ATTACK_PLANTS entries are one-shot: TryAddNewUpcomingEvent has no branch for them, so
    /// they are never queued again.
    /// </summary>
    public enum EVENT_TYPE
    {
        ANIMAL_ATTACK_PLANTS_TRIGGER,
        ANIMAL_ATTACK_PLANTS,
        ANIMAL_GROUP,
        SCAVENGER,
        ENVIRONMENT
    }

    /// <summary>
    /// INVALID makes scavenger and environment scheduling use their retry range instead of the
    /// normal one.
    /// </summary>
    public enum EXECUTE_RETURN
    {
        VALID,
        INVALID
    }

    /// <summary>
    /// In demo mode only the plant-attack trigger gets queued, because TryAddNewUpcomingEvent skips
    /// the other three types.
    /// </summary>
    public void Init()
    {
        TryAddNewUpcomingEvent(EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER, EXECUTE_RETURN.VALID);

        TryAddNewUpcomingEvent(EVENT_TYPE.ANIMAL_GROUP, EXECUTE_RETURN.VALID);

        TryAddNewUpcomingEvent(EVENT_TYPE.SCAVENGER, EXECUTE_RETURN.VALID);


        TryAddNewUpcomingEvent(EVENT_TYPE.ENVIRONMENT, EXECUTE_RETURN.VALID);
    }

    #region SAVELOAD
    /// <summary>
    /// Loaded entries are appended to the current list. Each recurring type missing from the save
    /// then gets a fresh entry timed from now, and only the first plant-attack trigger in list
    /// order is kept.
    /// </summary>
    public void Load(SaveAIETAIGlobalController save)
    {
        foreach (SaveAIETUpcomingEventGlobalInfo saveEventInfo in save.SaveAIETUpcomingEventInfos)
        {
            AIETUpcomingEventGlobalInfo eventInfo = new AIETUpcomingEventGlobalInfo();
            eventInfo.Load(saveEventInfo);
            AIETUpcomingEventInfos.Add(eventInfo);
        }

        //QUICKFIX FOR NEW TYPES
        if (!ContainsEventType(EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER))
        {
            // Each add here re-sorts the whole list, loaded entries included.
            TryAddNewUpcomingEvent(EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER, EXECUTE_RETURN.VALID);
        }
        if (!ContainsEventType(EVENT_TYPE.ANIMAL_GROUP))
        {
            TryAddNewUpcomingEvent(EVENT_TYPE.ANIMAL_GROUP, EXECUTE_RETURN.VALID);
        }
        if (!ContainsEventType(EVENT_TYPE.SCAVENGER))
        {
            TryAddNewUpcomingEvent(EVENT_TYPE.SCAVENGER, EXECUTE_RETURN.VALID);
        }
        if (!ContainsEventType(EVENT_TYPE.ENVIRONMENT))
        {
            TryAddNewUpcomingEvent(EVENT_TYPE.ENVIRONMENT, EXECUTE_RETURN.VALID);
        }

        //keep only the first animal attack trigger event
        bool foundEventScavenger = false;
        // RemoveAt(i--) steps back so the element that slides into slot i is still checked. With
        // triggers at 0, 2 and 3, index 2 is removed, i returns to 2, and the former index 3 is
        // removed next.
        for (int i = 0; i < AIETUpcomingEventInfos.Count; i++)
        {
            if (AIETUpcomingEventInfos[i].EventType == EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER)
            {
                if (!foundEventScavenger)
                {
                    foundEventScavenger = true;
                }
                else
                {
                    //remove 2nd event
                    AIETUpcomingEventInfos.RemoveAt(i--);
                }
            }
        }
    }

    public SaveAIETAIGlobalController Save()
    {
        SaveAIETAIGlobalController save = new SaveAIETAIGlobalController();

        foreach (AIETUpcomingEventGlobalInfo eventInfo in AIETUpcomingEventInfos)
        {
            save.SaveAIETUpcomingEventInfos.Add(eventInfo.Save());
        }

        return save;
    }

    private bool ContainsEventType(EVENT_TYPE eventType)
    {
        foreach (AIETUpcomingEventGlobalInfo eventInfo in AIETUpcomingEventInfos)
        {
            if (eventInfo.EventType == eventType)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    //called every tick
    public void UpdateServer()
    {
        ntTimerCheck.Update();

        // Check() is part of the loop condition, so no entry is looked at while the timer does not
        // pass. The first entry whose start is strictly before NTTimeGame runs.
        for(int i = 0; i < AIETUpcomingEventInfos.Count && ntTimerCheck.Check(); i++)
        {
            AIETUpcomingEventGlobalInfo currentEventInfo = AIETUpcomingEventInfos[i];

            if(currentEventInfo.TimeStampStart < NTTimeManager.NTTimeGame)
            {
                EXECUTE_RETURN result = ExecuteUpcomingEventServer(currentEventInfo);

                //remove current event and add another
                AIETUpcomingEventInfos.Remove(currentEventInfo);
                // The next entry is timed from now, so a late run pushes the next one back instead
                // of catching up.
                TryAddNewUpcomingEvent(currentEventInfo.EventType, result);

                ntTimerCheck.SetMin();
                // Only one execution happens per call. The list was just changed and re-sorted, so
                // the index is no longer valid, and other due entries wait for later ticks.
                break;
            }
        }
    }

    /// <summary>
    /// With DebugSettings.IS_TRIGGER_AIEVENT off, nothing runs but VALID is returned, so entries
    /// are still used up and queued again. Only scavenger and environment runs can report INVALID.
    /// </summary>
    private EXECUTE_RETURN ExecuteUpcomingEventServer(AIETUpcomingEventGlobalInfo aietUpcomingEventGlobalInfo)
    {
        EXECUTE_RETURN result = EXECUTE_RETURN.VALID;

        if (!DebugSettings.IS_TRIGGER_AIEVENT)
        {
            return result;
        }

        Log.Writeln("Execute event command " + aietUpcomingEventGlobalInfo.EventType.ToString() + " " + aietUpcomingEventGlobalInfo.TimeStampStart + " " + aietUpcomingEventGlobalInfo.TimeStampAdded);


        if (aietUpcomingEventGlobalInfo.EventType == EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER)
        {
            CheckEventMultiAnimalAttack();
        }
        else if (aietUpcomingEventGlobalInfo.EventType == EVENT_TYPE.ANIMAL_GROUP)
        {
            AIEventTriggerGlobalManager.AnimalGroupSpawnInfo spawnInfo = AIEventTriggerGlobalManager.GetAnimalGroupSpawnInfo();

            AIEventManager.TryAddAIEventAnimalGroup(spawnInfo.AIPlayerID, spawnInfo.AIEventID, 0, spawnInfo.AIGroupKey, spawnInfo.AIGroupIndex);
        }
        else if (aietUpcomingEventGlobalInfo.EventType == EVENT_TYPE.SCAVENGER)
        {
            AIEventTriggerGlobalManager.ScavengerSpawnInfo spawnInfo = AIEventTriggerGlobalManager.GetScavengerSpawnInfo();

            bool valid = AIEventManager.TryAddAIEventAnimalCarrion(spawnInfo.AIPlayerID, 0);

            if (!valid)
            {
                result = EXECUTE_RETURN.INVALID;
            }
        }
        else if (aietUpcomingEventGlobalInfo.EventType == EVENT_TYPE.ENVIRONMENT)
        {
            AIEventTriggerGlobalManager.EnvironmentSpawnInfo spawnInfo = AIEventTriggerGlobalManager.GetEnvironmentSpawnInfo();

            // Nothing to spawn counts as VALID, so the next environment entry uses the normal
            // range, not the retry one.
            if (spawnInfo == null || spawnInfo.AIEventID == -1)
            {
                return EXECUTE_RETURN.VALID; //no valid spawnInfo
            }

            bool valid = AIEventManager.TrySpawnAIEventEnvironmentServer(spawnInfo.AIEventID);

            if (!valid)
            {
                result = EXECUTE_RETURN.INVALID;
            }
        }

        if (aietUpcomingEventGlobalInfo.EventType == EVENT_TYPE.ANIMAL_ATTACK_PLANTS)
        {
            AIEventManager.TryAddAIEventAnimalAttackPlants();
        }

        return result;
    }

    /// <summary>
    /// Turns the combined equipment value into a count from 0 to 3, and each later threshold that
    /// passes overwrites the earlier one. Example: passing x and y but not z gives 2, so two
    /// ANIMAL_ATTACK_PLANTS entries are queued with time 3, each starting 3000 after now.
    /// </summary>
    private void CheckEventMultiAnimalAttack()
    {
        int eventMultiplier = 0;
        int cVal = AIF.CaluclateEquipValueOfAllAIPlayer();

        if (cVal > AIDifficultyManager.DIFF_MODIFIER_AAP_MULTIPLIER.x)
        {
            eventMultiplier = 1;
        }
        if (cVal > AIDifficultyManager.DIFF_MODIFIER_AAP_MULTIPLIER.y)
        {
            eventMultiplier = 2;
        }
        if (cVal > AIDifficultyManager.DIFF_MODIFIER_AAP_MULTIPLIER.z)
        {
            eventMultiplier = 3;
        }

        Log.Writeln("Multiplier " + eventMultiplier);

        for (int i = 0; i < eventMultiplier; i++)
        {
            AddUpcomingEvent(EVENT_TYPE.ANIMAL_ATTACK_PLANTS, NTTimeManager.NTTimeGame, 1 * (eventMultiplier + 1));
        }
    }

    /// <summary>
    /// The new entry is always timed from the current game time; executeReturn only affects
    /// scavenger and environment.
    /// </summary>
    private void TryAddNewUpcomingEvent(EVENT_TYPE eventType, EXECUTE_RETURN executeReturn)
    {
        if (eventType == EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER)
        {
            AddUpcomingEvent(EVENT_TYPE.ANIMAL_ATTACK_PLANTS_TRIGGER, NTTimeManager.NTTimeGame, TRandom.Range(AIDifficultyManager.SPAWNRATE_ANIMALPLANTATTACK) * AIDifficultyManager.DIFF_MODIFIER_ET_NEW_NPC_SPAWNRATE);
        }
        else if (eventType == EVENT_TYPE.ANIMAL_GROUP)
        {
            if (Settings.IS_DEMOMODE)
            {
                return;
            }

            float time = AIEventTriggerGlobalManager.CalculateAnimalGroupTime();

            AddUpcomingEvent(EVENT_TYPE.ANIMAL_GROUP, NTTimeManager.NTTimeGame, time * AIDifficultyManager.DIFF_MODIFIER_ET_GLOBAL_SPAWNRATE_ANIMALGROUP);
        }
        else if (eventType == EVENT_TYPE.SCAVENGER)
        {
            if (Settings.IS_DEMOMODE)
            {
                return;
            }

            float time = AIEventTriggerGlobalManager.CalculateScavengerTime(executeReturn);

            AddUpcomingEvent(EVENT_TYPE.SCAVENGER, NTTimeManager.NTTimeGame, time);
        }
        else if (eventType == EVENT_TYPE.ENVIRONMENT)
        {
            if (Settings.IS_DEMOMODE)
            {
                return;
            }

            float time = AIEventTriggerGlobalManager.CalculateEnvironmentTime(executeReturn);

            AddUpcomingEvent(EVENT_TYPE.ENVIRONMENT, NTTimeManager.NTTimeGame, time);
        }
    }

    /// <summary>
    /// Start equals timeStampAdd plus time × 1000, truncated to long: time 2.5 at game time 10000
    /// gives 12500. List.Sort is not stable, so entries with equal starts may change order.
    /// </summary>
    private void AddUpcomingEvent(EVENT_TYPE type, long timeStampAdd, float time)
    {
        Log.Writeln("Add upcoming event (global) " + type.ToString());

        AIETUpcomingEventGlobalInfo aietUpcomingEventGlobalInfo = new AIETUpcomingEventGlobalInfo
        {
            EventType = type,
            TimeStampAdded = timeStampAdd,
            TimeStampStart = timeStampAdd + (long)(time * 1000.0f),
        };

        AIETUpcomingEventInfos.Add(aietUpcomingEventGlobalInfo);

        AIETUpcomingEventInfos.Sort(delegate (AIETUpcomingEventGlobalInfo x, AIETUpcomingEventGlobalInfo y)
        {
            return x.TimeStampStart.CompareTo(y.TimeStampStart);
        });
    }

    //helper
    public void Clear()
    {
        AIETUpcomingEventInfos.Clear();
    }

    /// <summary>
    /// The remaining time is start minus NTTimeGame, which is negative once overdue, before
    /// ConvertToCoolMappedValue maps it.
    /// </summary>
    public void PrintUpcomingEvents()
    {
        Log.Writeln("Upcoming Events [Global]:");
        foreach (AIETUpcomingEventGlobalInfo info in AIETUpcomingEventInfos)
        {
            Log.Writeln(info.EventType.ToString() + ":");
            Log.Writeln("- " + info.TimeStampStart);
            Log.Writeln("- " + NTTimeManager.ConvertToCoolMappedValue(info.TimeStampStart - NTTimeManager.NTTimeGame));
        }
    }
}
