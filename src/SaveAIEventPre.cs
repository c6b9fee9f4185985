/*
 * Save records for pending AI events. The base keeps the event ID, the item event ID and the owner
 * IDs. The colonist request adds a state, a controller ID and a wait timer that is created with
 * the record.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAIPreEvent
{
    public int EventID;
    public int ItemAIEventID;
    public List <int> OwnerIds;
}

[Serializable]
public class SaveAIPreEventColonistRequest : SaveAIPreEvent
{
    public AIPreEventColonistRequest.STATE State;
    public int AIControllerID;
    public SaveNTTimerExpire NTTimerWait = new SaveNTTimerExpire();
}
