/*
 * Serializable state of an NPC attack controller: create-info string, creature identity IDs, NPC
 * item, state, prepare type, attack type and ATTACK_IMMO_TYPE, this and target AI players, event
 * outcome flags, a referenced ID and an info index starting at -1. Nested records hold creature
 * states, an event trigger, attack targets, items and faction hostility.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerNpcAttack : SaveAIController
{
    public string AINpcGroupCreateInfoContainer;
    /// <summary>
    /// Left null for a new record, while every nested record below is created with the instance.
    /// </summary>
    public int[] NTIdentityIdsCreatures;
    public int ItemIDNpc;
    public AIControllerNpcAttack.STATE State;
    public AIControllerNpcAttack.PREPARE_TYPE PrepareType;
    public AIControllerNpcAttack.ATTACK_TYPE AttackType;
    public AIControllerNpcAttack.ATTACK_IMMO_TYPE AttackImmoType;
    public int AIPlayerThisID;
    public int AIPlayerTargetID;
    public bool IsEventOverFailed;
    public bool IsEventOverSuccess;
    public bool IsEventTriggered;
    public int ReferencedID0;
    public int AIInfoIndex = -1;
    public SaveAICCreatureStateController AICCreatureStateController = new SaveAICCreatureStateController();
    public SaveAICEventTriggerController AICEventTriggerController = new SaveAICEventTriggerController();
    public SaveAICAttackTargetsController AICAttackTargetsController = new SaveAICAttackTargetsController();
    public SaveAICItemsController AICItemsController = new SaveAICItemsController();
    public SaveAICFactionController AICFactionController = new SaveAICFactionController();
}
