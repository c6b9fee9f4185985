/*
 * Base look record shared by NPCs and animals. It holds their blood and burn effect state, and
 * both records are created with the object.
 */
using System;

[Serializable]
public class SaveLookController
{
	public SaveCreatureBloodEffectController SaveCreatureBloodEffectController = new SaveCreatureBloodEffectController();
	public SaveCreatureBurnEffectController SaveCreatureBurnEffectController = new SaveCreatureBurnEffectController();
}
