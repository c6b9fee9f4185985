/*
 * Serializable state of an animal defend controller: state and type, the alpha and member creature
 * identity IDs, animal item, this and target AI players, equipment points, seed, create-info
 * string and info index, defend and attack outcome flags, terrain targets and two event IDs, plus
 * creature state and attack target records.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalDefend : SaveAIController
{
    public AIControllerAnimalDefend.STATE State;
    public AIControllerAnimalDefend.TYPE Type;
    public int NTIdentityIDAlpha;
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public int EquipmentPoints;
    public int CurrentSeed;
    public string AIAnimalDefendCreateInfoContainer;
    public int AIInfoIndex;
    public bool IsDefendEventFailed;
    public bool IsAttackEventFailed;
    public bool IsAttackEventSuccess;
    /// <summary>
    /// These four IDs start at -1 rather than 0, while AIInfoIndex in this record starts at 0.
    /// </summary>
    public int TerrainBlockTarget = -1;
    public int TerrainBlockTargetAttack = -1;
    public int AIEventIDDefend = -1;
    public int AIEventIDAttack = -1;
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
}
