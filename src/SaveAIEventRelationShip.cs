using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

/// <summary>
/// Relationship event covering the listed NPC IDs.
/// </summary>
[Serializable]
public class SaveAIEventRelationShip : SaveAIEvent
{
    public AIEventRelationShip.TYPE Type;
    public List<int> NTIdentitiesNpcs = new List<int>();
}
