/*
 * Serializable trigger option: the trigger type and its conditions, a trigger probability, a
 * cooldown timer and the list of actions it can fire.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAICEventTriggerOption
{
    public AICEventTriggerController.TRIGGER_TYPE TriggerType;
    public bool IsTriggeredByImprisonedMemeber;
    public float TriggerWhenUnder;
    public bool IsTriggerOnAIPlayerKill;
    /// <summary>
    /// Defaults to 1 for a new record, while TriggerWhenUnder starts at 0.
    /// </summary>
    public float ProbabilityTrigger = 1f;
    public SaveNTTimerCoolDown NTTimerTrigger = new SaveNTTimerCoolDown();
    public List<SaveAICEventTriggerInfo> AICEventTriggerInfos = new List<SaveAICEventTriggerInfo>();
}
