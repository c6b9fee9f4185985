/*
 * Save record for a prisoner event: its TYPE with controller, NPC and prison event IDs.
 */
using System;

[Serializable]
public class SaveAIEventPrisoner : SaveAIEvent
{
    public AIEventPrisoner.TYPE Type;
    public int SaveAIControllerID;
    public int SaveNpcID;
    public int SaveAIPrisonEventID;
}
