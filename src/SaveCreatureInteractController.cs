/*
 * Base interaction state for creatures, extended by both the animal and the npc variants.
 */
using System;

[Serializable]
public class SaveCreatureInteractController
{
	public bool IsOnWayToInteraction;

	public bool IsInteracting;

	public CreatureInteractController.INTERACT_TYPE InteractType;
}
