/*
 * Serializable NPC player group state: NPC item, type, a general event-over flag and two NPC ID
 * lists, NpcsA and NpcsB, both empty by default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAIControllerNpcPlayerGroup : SaveAIController
{
    public int ItemIDNpc;
    public AIControllerNpcPlayerGroup.TYPE Type;
    public bool IsEventOverGeneral;
    public List<int> NpcsA = new List<int>();
    public List<int> NpcsB = new List<int>();
}
