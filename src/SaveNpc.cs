/*
 * Holds the saved state of one NPC: item id, identity, initial appearance data, and one record per
 * controller. These run from status and combat through jobs, trade, quests and relationships to
 * prisoner state. It extends SaveCreature. Unlike SaveAnimal, the identity, init info, job
 * container, status, combat, move and item-use records have no initializer and start null. Every
 * record from SaveNpcOverviewInfo on is created with the object.
 */
using System;

[Serializable]
public class SaveNpc : SaveCreature
{
	public int ItemID;
	public SaveNTIdentity SaveNTIdentity;
	public SaveNpcInitInfo SaveNpcInitInfo;
	public SaveCreatureJobContainer SaveCreatureContainer;
	public SaveNpcStatusController SaveNpcStatusController;
	public SaveNpcCombatController SaveNpcCombatController;
	public SaveMoveController SaveNpcMoveController;
	public SaveNpcItemUseController SaveNpcItemUseController;
	public SaveNpcOverviewInfo SaveNpcOverviewInfo = new SaveNpcOverviewInfo();
	public SaveCreatureControlInfo SaveCreatureControlInfo = new SaveCreatureControlInfo();
	public SaveNpcJobController SaveNpcJobController = new SaveNpcJobController();
	public SaveNpcLookController SaveNpcLookController = new SaveNpcLookController();
	public SaveNpcAttributeController SaveNpcAttributeController = new SaveNpcAttributeController();
	public SaveNpcAnimationController SaveNpcAnimationController = new SaveNpcAnimationController();
	public SaveNpcEffectController SaveNpcEffectController = new SaveNpcEffectController();
	public SaveNpcInteractController SaveNpcInteractController = new SaveNpcInteractController();
	public SaveNpcTradeController SaveNpcTradeController = new SaveNpcTradeController();
	public SaveNpcQuestController SaveNpcQuestController = new SaveNpcQuestController();
	public SaveNpcRelationShipController SaveNpcRelationShipController = new SaveNpcRelationShipController();
	public SaveNpcPrisonerController SaveNpcPrisonerController = new SaveNpcPrisonerController();
}
