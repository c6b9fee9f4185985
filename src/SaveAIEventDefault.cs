/*
 * Serializable default event: type, NPC identity ID and a list of build component IDs, empty by
 * default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAIEventDefault : SaveAIEvent
{
    public AIEventDefault.TYPE Type;
    public int NTIdentityNpc;
    public List<int> BuildComponents = new List<int>();
}
