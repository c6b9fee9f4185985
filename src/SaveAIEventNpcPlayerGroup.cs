/*
 * Save record for an NPC player group event, holding one AI controller ID.
 */
using System;

[Serializable]
public class SaveAIEventNpcPlayerGroup : SaveAIEvent
{
    public int SaveAIControllerID;
}
