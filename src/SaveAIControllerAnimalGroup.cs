/*
 * Serializable state of an animal group controller: create-info string, creature identity IDs,
 * animal item, type and state, this and target AI players, a main event failure flag and an info
 * index starting at -1. Nested records hold herd attack event, creature state and attack target
 * data.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalGroup : SaveAIController
{
    public string AIAnimalAttackCreateInfoContainer;
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public AIControllerAnimalGroup.TYPE Type;
    public AIControllerAnimalGroup.STATE State;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public bool IsMainEventFailed;
    public int AIInfoIndex = -1;
    public SaveAICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new SaveAICAnimalHerdAttackEventController();
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
}
