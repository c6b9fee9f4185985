/*
 * Serializable turn-to state: an activity flag, the action to switch to, its cooldown and an event
 * item ID.
 */
using System;

[Serializable]
public class SaveAICEventTriggerTurnTo
{
    public bool IsActive;
    /// <summary>
    /// New records default to TO_NPC_ATTACK, with AIEventItemID at -1 rather than 0.
    /// </summary>
    public AICEventTriggerController.TURN_TO_ACTION TurnToAction = AICEventTriggerController.TURN_TO_ACTION.TO_NPC_ATTACK;
    public SaveNTTimerCoolDown NTTimerTurnTo = new SaveNTTimerCoolDown();
    public int AIEventItemID = -1;
}
