/*
 * Serializable state of an animal attack controller: its create-info string, creature identity
 * IDs, the animal item, state, prepare and attack types, the attacking and target AI players, and
 * event outcome flags. Nested records carry creature states, an event trigger, attack targets and
 * items, all created with the instance.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalAttack : SaveAIController
{
    public string AIAnimalAttackCreateInfoContainer;
    /// <summary>
    /// Not initialized, so a new record holds null here until assigned, unlike the nested records
    /// below.
    /// </summary>
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public AIControllerAnimalAttack.STATE State;
    public AIControllerAnimalAttack.PREPARE_TYPE PrepareType;
    public AIControllerAnimalAttack.ATTACK_TYPE AttackType;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public bool IsEventOverFailed;
    public bool IsEventOverSuccess;
    public bool IsEventTriggered;
    /// <summary>
    /// Starts at -1, unlike the other int fields, which start at 0.
    /// </summary>
    public int AIInfoIndex = -1;
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICEventTriggerController AICEventTriggerController = new SaveAICEventTriggerController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
    public SaveAICItemsController AICItemsController = new SaveAICItemsController();
}
