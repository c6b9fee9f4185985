/*
 * Adds an animal colour slot to the blood and burn effect records of the look base.
 */
using System;

[Serializable]
public class SaveAnimalLookController : SaveLookController
{
	public SaveAnimalColorSlot SaveAnimalColorSlot = new SaveAnimalColorSlot();
}
