/*
 * Save record for an animal attack event, storing one AI controller ID.
 */
using System;

[Serializable]
public class SaveAIEventAnimalAttackk : SaveAIEvent
{
    public int SaveAIControllerID;
}
