/*
 * Serializable state of an animal quest controller: state and type, alpha and member identity IDs,
 * animal item, this and target AI players, equipment points, seed, create-info string and index,
 * attack outcome flags, two terrain targets and the owning quest controller ID. Nested records
 * hold creature states, items, nest defend event data and attack targets, followed by an attack
 * event ID.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalQuest : SaveAIController
{
    public AIControllerAnimalQuest.STATE State;
    public AIControllerAnimalQuest.TYPE Type;
    public int NTIdentityIDAlpha;
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public int EquipmentPoints;
    public int CurrentSeed;
    public string AIAnimalQuestCreateInfoContainer;
    public int AIInfoIndex;
    public bool IsAttackEventFailed;
    public bool IsAttackEventSuccess;
    /// <summary>
    /// TerrainBlockTarget, TerrainBlockTargetAttack, AIQuestControllerID and AIEventIDAttack all
    /// start at -1, while AIInfoIndex starts at 0.
    /// </summary>
    public int TerrainBlockTarget = -1;
    public int TerrainBlockTargetAttack = -1;
    public int AIQuestControllerID = -1;
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICItemsController AICItemsController = new SaveAICItemsController();
    public SaveAICAnimalNestDefendEventController AICAnimalNestDefendEventController = new SaveAICAnimalNestDefendEventController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
    public int AIEventIDAttack = -1;
}
