/*
 * Serializable state of an NPC group controller: create-info string, NPC and animal identity IDs
 * with their maximum counts, NPC item, seed, trader count, type, state and attack type, info and
 * event IDs, and nested trigger, creature state, location, faction and info records.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerNpcGroup : SaveAIController
{
    public string AINpcGroupCreateInfoContainer;

    public int[] NTIdentityIdsCreatures;

    public int NpcsMaxCount;

    public int AnimalsMaxCount;

    public int ItemIDNpc;

    public int CurrentSeed;

    public int CountTraders;

    public AIControllerNpcGroup.TYPE Type;

    public AIControllerNpcGroup.STATE State;

    public AIControllerNpcGroup.ATTACK_TYPE AttackType;

    public int AIInfoIndex = -1;

    /// <summary>
    /// Both player IDs start at -2, apart from the -1 used by AIInfoIndex and EventID, so a new
    /// record's player IDs differ from both 0 and -1.
    /// </summary>
    public int AIPlayerThisID = -2;

    public int AIPlayerTargetID = -2;

    /// <summary>
    /// Starts as an empty array, whereas NTIdentityIdsCreatures above is left null.
    /// </summary>
    public int[] NTIdentityIdsAnimals = new int[0];

    public int EventID = -1;

    public SaveAICEventTriggerController AICEventTriggerController = new SaveAICEventTriggerController();

    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();

    public SaveAICLocationController AICLocationController = new SaveAICLocationController();

    public SaveAICFactionController AICFactionController = new SaveAICFactionController();

    public SaveAICInfoController AICInfoController = new SaveAICInfoController();
}
