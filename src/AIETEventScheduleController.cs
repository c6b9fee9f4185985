/*
 * Keeps a weighted pool of wanderer, enemy-attack and trader events and picks the next event of a
 * requested type for an AI player. Init fills the pool from AIEventManager.ItemAIEvents, while
 * Load rebuilds it from saved event IDs and their current weights. Save writes those weights back
 * out. GetNextAIETEventScheduleInfo feeds the matching entries to the shared static TChance
 * helper, takes its result, resets the chosen entry's weight to the event's base Probability, and
 * raises the weight of every other matching entry so that events passed over grow more likely on
 * later draws.
 */
using System.Collections.Generic;

public class AIETEventScheduleController
{
    /// <summary>
    /// One entry per schedulable event; Probability here is the live, adjusted weight, not the
    /// event's configured base value.
    /// </summary>
    public List<AIETEventScheduleController.AIETEventScheduleInfo> AIETEventScheduleInfos = new List<AIETEventScheduleController.AIETEventScheduleInfo>();

    /// <summary>
    /// Appends to the list without clearing it, so it is meant to run once on a fresh controller
    /// rather than after Load.
    /// </summary>
    public void Init()
    {
        foreach (KeyValuePair<int, ItemAIEvent> keyValuePair in AIEventManager.ItemAIEvents)
        {
            ItemAIEvent value = keyValuePair.Value;
            // Events with a zero base probability never enter the pool, so they can never be
            // drawn.
            if (value.AIEventTriggerInfo.Probability != 0f)
            {
                // In demo mode, events flagged IsLockedByDemo are skipped; outside demo mode every
                // event passes this check.
                if (!Settings.IS_DEMOMODE || !value.AIEventTriggerInfo.IsLockedByDemo)
                {
                    // Only these three event types are scheduled; events of any other EVENT_TYPE
                    // are ignored here.
                    if (value.AIEventTriggerInfo.EventType == AIETAIPlayerController.EVENT_TYPE.WANDERER)
                    {
                        AIETEventScheduleController.AIETEventScheduleInfo wandererInfo = new AIETEventScheduleController.AIETEventScheduleInfo
                        {
                            EventType = AIETAIPlayerController.EVENT_TYPE.WANDERER,
                            ItemAIEvent = value,
                            Probability = value.AIEventTriggerInfo.Probability
                        };
                        this.AIETEventScheduleInfos.Add(wandererInfo);
                    }
                    else if (value.AIEventTriggerInfo.EventType == AIETAIPlayerController.EVENT_TYPE.ENEMY_ATTACK)
                    {
                        AIETEventScheduleController.AIETEventScheduleInfo enemyAttackInfo = new AIETEventScheduleController.AIETEventScheduleInfo
                        {
                            EventType = AIETAIPlayerController.EVENT_TYPE.ENEMY_ATTACK,
                            ItemAIEvent = value,
                            Probability = value.AIEventTriggerInfo.Probability
                        };
                        this.AIETEventScheduleInfos.Add(enemyAttackInfo);
                    }
                    else if (value.AIEventTriggerInfo.EventType == AIETAIPlayerController.EVENT_TYPE.TRADER)
                    {
                        AIETEventScheduleController.AIETEventScheduleInfo traderInfo = new AIETEventScheduleController.AIETEventScheduleInfo
                        {
                            EventType = AIETAIPlayerController.EVENT_TYPE.TRADER,
                            ItemAIEvent = value,
                            Probability = value.AIEventTriggerInfo.Probability
                        };
                        this.AIETEventScheduleInfos.Add(traderInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like Init, this appends, so it should not be combined with Init on the same instance.
    /// </summary>
    public void Load(SaveAIETEventScheduleController save)
    {
        foreach (SaveAIETEventScheduleController.SaveAIETEventScheduleInfo saveInfo in save.SaveAIETEventScheduleInfos)
        {
            AIETEventScheduleController.AIETEventScheduleInfo item = new AIETEventScheduleController.AIETEventScheduleInfo
            {
                EventType = saveInfo.EventType,
                ItemAIEvent = AIEventManager.GetItemAIEventByID(saveInfo.AIEventItemID),
                Probability = saveInfo.Probability
            };
            this.AIETEventScheduleInfos.Add(item);
        }
    }

    public SaveAIETEventScheduleController Save()
    {
        SaveAIETEventScheduleController saveAIETEventScheduleController = new SaveAIETEventScheduleController();
        foreach (AIETEventScheduleController.AIETEventScheduleInfo aietEventScheduleInfo in this.AIETEventScheduleInfos)
        {
            SaveAIETEventScheduleController.SaveAIETEventScheduleInfo saveAIETEventScheduleInfo = new SaveAIETEventScheduleController.SaveAIETEventScheduleInfo();
            saveAIETEventScheduleInfo.EventType = aietEventScheduleInfo.EventType;
            // Only the event's ID is stored, and Load resolves it back to the definition.
            saveAIETEventScheduleInfo.AIEventItemID = aietEventScheduleInfo.ItemAIEvent.ID;
            saveAIETEventScheduleInfo.Probability = aietEventScheduleInfo.Probability;
            saveAIETEventScheduleController.SaveAIETEventScheduleInfos.Add(saveAIETEventScheduleInfo);
        }
        return saveAIETEventScheduleController;
    }

    /// <summary>
    /// Example: base Probability 1 and ProbabilityMultiplier 0.5: an entry that loses two draws
    /// rises 1 → 1.5 → 2, and once it is picked it drops back to 1.
    /// </summary>
    public AIETEventScheduleController.AIETEventScheduleInfo GetNextAIETEventScheduleInfo(AIETAIPlayerController.EVENT_TYPE eventType, AIPlayer aiPlayer)
    {
        // TChance is shared static state, so it is cleared before use and again before returning,
        // keeping candidates from leaking between calls.
        TChance.Clear();
        foreach (AIETEventScheduleController.AIETEventScheduleInfo aietEventScheduleInfo in this.AIETEventScheduleInfos)
        {
            if (this.IsEventValidForSchedule(aietEventScheduleInfo, eventType, aiPlayer))
            {
                TChance.AddTProbability(aietEventScheduleInfo, aietEventScheduleInfo.Probability);
            }
        }
        TChance.Calculate();
        AIETEventScheduleController.AIETEventScheduleInfo selectedInfo = (AIETEventScheduleController.AIETEventScheduleInfo)TChance.GetWithProbability();
        // The winner restarts from its configured base weight, not from its boosted weight.
        selectedInfo.Probability = selectedInfo.ItemAIEvent.AIEventTriggerInfo.Probability;
        foreach (AIETEventScheduleController.AIETEventScheduleInfo otherInfo in this.AIETEventScheduleInfos)
        {
            // Only entries that were candidates in this draw, meaning the same type and a valid
            // tech key, get boosted; entries of other types keep their weights.
            if (otherInfo != selectedInfo && this.IsEventValidForSchedule(otherInfo, eventType, aiPlayer))
            {
                otherInfo.Probability += otherInfo.ItemAIEvent.AIEventTriggerInfo.ProbabilityMultiplier;
            }
        }
        TChance.Clear();
        return selectedInfo;
    }

    private bool IsEventValidForSchedule(AIETEventScheduleController.AIETEventScheduleInfo scheduleInfo, AIETAIPlayerController.EVENT_TYPE eventType, AIPlayer aiPlayer)
    {
        // An entry qualifies only when its type matches the request and AIPlayerManager accepts
        // the event's AITechKey for this player.
        return scheduleInfo.EventType == eventType && AIPlayerManager.IsAITechKeyValid(aiPlayer, scheduleInfo.ItemAIEvent.AIEventTriggerInfo.AITechKey);
    }

    public class AIETEventScheduleInfo
    {
        public AIETAIPlayerController.EVENT_TYPE EventType;

        public ItemAIEvent ItemAIEvent;

        public float Probability;
    }
}
