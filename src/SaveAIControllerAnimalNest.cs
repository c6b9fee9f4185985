/*
 * Serializable state of an animal nest: state and mode, alpha and member identity IDs, animal
 * item, this and target AI players, equipment points, seed, create-info string and index, main and
 * final event outcome flags, two terrain targets and a linked main event ID. Nested records hold
 * creature states, items and the nest attack and defend events.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalNest : SaveAIController
{
    public AIControllerAnimalNest.STATE State;
    public AIControllerAnimalNest.MODE Mode;
    public int NTIdentityIDAlpha;
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public int EquipmentPoints;
    public int CurrentSeed;
    public string AIAnimalNestCreateInfoContainer;
    public int AIInfoIndex;
    public bool IsMainEventFailed;
    public bool IsFinalEventFailed;
    public bool IsFinalEventSuccess;
    /// <summary>
    /// The two terrain targets and LinkedMainEventID start at -1, while AIInfoIndex starts at 0.
    /// </summary>
    public int TerrainBlockTarget = -1;
    public int TerrainBlockTargetAttack = -1;
    public int LinkedMainEventID = -1;
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICItemsController AICItemsController = new SaveAICItemsController();
    public SaveAICAnimalNestAttackEventController AICAnimalNestAttackEventController = new SaveAICAnimalNestAttackEventController();
    public SaveAICAnimalNestDefendEventController AICAnimalNestDefendEventController = new SaveAICAnimalNestDefendEventController();
}
