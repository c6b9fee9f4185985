/*
 * Serializable description of one trigger action: its kind, probability, timing, numeric value and
 * an ID argument.
 */
using System;

[Serializable]
public class SaveAICEventTriggerInfo
{
    public AICEventTriggerController.TRIGGER_ACTION TriggerAction;
    public float Probability;
    public float TimeAction;
    public float ValueAction;
    public int IDAction;
}
