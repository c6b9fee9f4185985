/*
 * Serializable state of a carrion controller, laid out like the animal attack record but with a
 * terrain block target and without prepare or attack types. Nested records hold herd attack event
 * state, creature states, attack targets and leave-map timing.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalCarrion : SaveAIController
{
    public string AIAnimalAttackCreateInfoContainer;
    /// <summary>
    /// Left null for a new record, unlike the nested records below, which are created with the
    /// instance; AIInfoIndex starts at -1.
    /// </summary>
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public AIControllerAnimalCarrion.STATE State;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public bool IsEventOverFailed;
    public bool IsEventOverSuccess;
    public bool IsEventTriggered;
    public int TerrainBlockTarget;
    public int AIInfoIndex = -1;
    public SaveAICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new SaveAICAnimalHerdAttackEventController();
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
    public SaveAICAnimalLeaveMapController AICAnimalLeaveMapController = new SaveAICAnimalLeaveMapController();
}
