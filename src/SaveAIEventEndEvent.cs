/*
 * Serializable end event: SP and demo states from the end event manager plus an AI player ID.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventEndEvent : SaveAIEvent
{
    public AIEndEventManager.SP_STATE State;
    public AIEndEventManager.DEMO_STATE DemoState;
    public int AIPlayerID;
}
