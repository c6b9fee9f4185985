/*
 * Top-level container for all saved NPCs and animals. Both arrays start null.
 */
using System;

[Serializable]
public class SaveCreatures
{
	public SaveNpc[] SaveNpcs;
	public SaveAnimal[] SaveAnimals;
}
