/*
 * Holds the saved state of one animal: an item id, an identity record and one save object per
 * controller the animal carries, on top of the UI and AI ids inherited from SaveCreature. Every
 * field from SaveCreatureControlInfo on is created with the object, so none of those is null on a
 * new record. SaveNTIdentity and SaveCreatureContainer have no initializer and start null.
 */
using System;

[Serializable]
public class SaveAnimal : SaveCreature
{
	public int ItemID;
	public SaveNTIdentity SaveNTIdentity;
	public SaveCreatureJobContainer SaveCreatureContainer;
	public SaveCreatureControlInfo SaveCreatureControlInfo = new SaveCreatureControlInfo();
	public SaveAnimalStatusController SaveAnimalStatusController = new SaveAnimalStatusController();
	public SaveMoveController SaveNpcMoveController = new SaveMoveController();
	public SaveNpcCombatController SaveAnimalCombatController = new SaveNpcCombatController();
	public SaveAnimalLookController SaveAnimalLookController = new SaveAnimalLookController();
	public SaveAnimalAttributeController SaveAnimalAttributeController = new SaveAnimalAttributeController();
	public SaveAnimalAnimationController SaveAnimalAnimationController = new SaveAnimalAnimationController();
	public SaveAnimalRangeAttackController SaveAnimalRangeAttackController = new SaveAnimalRangeAttackController();
	public SaveAnimalEffectController SaveAnimalEffectController = new SaveAnimalEffectController();
	public SaveAnimalInteractController SaveAnimalInteractController = new SaveAnimalInteractController();
	public SaveCreatureStaticPositionController SaveCreatureStaticPositionController = new SaveCreatureStaticPositionController();
}
